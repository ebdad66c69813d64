/*
 * Spawns an arrow that chases a target unit and hits it when it arrives. GetInstance loads and
 * instantiates the prefab, then calls Setup, which stores both units and the damage and places the
 * arrow on the source. Update then moves it toward the target's current position every frame. It
 * destroys itself as soon as either unit is gone. Within 0.1 of the target it applies an optional
 * burn, then the damage, and credits the source with a kill when TakeDamage returns true.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    private Unit target;
    private Unit source;
    private const float moveSpeed = 4f;

    private float damage;

    private Transform arrowTransform;
    private Transform targetTransform;
    private Transform sourceTransform;

    public static void GetInstance(Unit source, Unit enemy, float f)
    {
        var arrow = (Resources.Load($"Prefabs/Effects/Arrow") as GameObject);
        arrow = Instantiate(arrow);
        arrow.GetComponent<Arrow>().Setup(source, enemy, f);
    }

    void Update()
    {
        if (!target || !source)
        {
            Destroy(gameObject);
            return;
        }

        arrowTransform.position = Vector3.MoveTowards(arrowTransform.position, targetTransform.position, moveSpeed * Time.deltaTime);
        // The angle comes from the source-to-target line, not the arrow's own position, and 45
        // degrees is added to its z value.
        float angle = Quaternion.FromToRotation(Vector3.up, targetTransform.position - sourceTransform.position).eulerAngles.z + 45;
        arrowTransform.eulerAngles = new Vector3(0, 0, angle);

        if (Vector3.Distance(arrowTransform.position, targetTransform.position) < 0.1f) {
            // A burn is spawned only when the source's fireDamage is positive, and it is spawned
            // before the hit is resolved.
            if(source.fireDamage > 0)
            {
                Burn.GetInstance(source.fireDamage, target.unitTransform, target);
            }
            if (target.TakeDamage(damage, false, source.team))
            {
                source?.IncreaseKill();
            }
            Destroy(gameObject);
        }
    }

    void Setup(Unit unit, Unit cosestEnemy, float f)
    {
        source = unit;
        target = cosestEnemy;
        damage = f;
        arrowTransform = transform;
        targetTransform = target.transform;
        sourceTransform = source.transform;
        arrowTransform.position = new Vector3(sourceTransform.position.x, sourceTransform.position.y, sourceTransform.position.z);
    }
}
