/*
 * Sends a whirlwind from the source unit toward a target unit and damages it on contact. Setup
 * places it on the source. Update chases the target's live position at speed 2, hits once within
 * 0.1 in 2D distance, and credits a kill when TakeDamage returns true.
 */
using UnityEngine;

public class WhirlwindScript : MonoBehaviour
{
    private const float moveSpeed = 2f;

    private float damage;

    Unit source;
    Unit target;

    Transform whirlwindTransform;

    public static void GetInstance(Unit source, Unit target, float d)
    {
        var whirlwind = (Resources.Load($"Prefabs/Effects/Whirlwind") as GameObject);
        whirlwind = Instantiate(whirlwind);
        whirlwind.GetComponent<WhirlwindScript>().Setup(source, target, d);
    }

    void Update()
    {
        // Only the target is checked.
        if(!target)
        {
            Destroy(gameObject);
            return;
        }

        whirlwindTransform.position = Vector3.MoveTowards(whirlwindTransform.position, target.unitTransform.position, moveSpeed * Time.deltaTime);

        if (Vector2.Distance(whirlwindTransform.position, target.unitTransform.position) < 0.1f)
        {
            // The hit reads source.team, so the source must still exist at contact.
            if (target.TakeDamage(damage, false, source.team))
            {
                source?.IncreaseKill();
            }
            Destroy(gameObject);
        }
    }

    void Setup(Unit unit, Unit t, float f)
    {
        source = unit;
        target = t;
        damage = f;
        whirlwindTransform = transform;
        var u = source.unitTransform;
        transform.position = new Vector3(u.position.x, u.position.y, u.position.z);
    }
}
