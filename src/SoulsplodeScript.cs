/*
 * Sends a soul projectile from the source unit toward a target unit and damages it on contact.
 * GetInstance calls Setup, which places the projectile on the source. Update then chases the
 * target's live position at speed 2 and applies the damage once within 0.1 in 3D distance.
 */
using UnityEngine;

public class SoulsplodeScript : MonoBehaviour
{
    private const float moveSpeed = 2f;

    private float damage;

    Unit source;
    Unit target;

    Transform soulsplodeTransform;

    public static void GetInstance(Unit source, Unit target, float damage)
    {
        var soulsplode = (Resources.Load($"Prefabs/Effects/Soulsplode") as GameObject);
        soulsplode = Instantiate(soulsplode);
        soulsplode.GetComponent<SoulsplodeScript>().Setup(source, target, damage);
    }

    void Update()
    {
        // Only the target is checked.
        if(!target)
        {
            Destroy(gameObject);
            return;
        }

        soulsplodeTransform.position = Vector3.MoveTowards(soulsplodeTransform.position, target.unitTransform.position, moveSpeed * Time.deltaTime);

        if (Vector3.Distance(soulsplodeTransform.position, target.unitTransform.position) < 0.1f)
        {
            // This hit reads source.team directly, while the kill credit uses a null-conditional
            // call.
            if (target.TakeDamage(damage, false, source.team))
            {
                source?.IncreaseKill();
            }
            Destroy(gameObject);
        }
    }

    void Setup(Unit unit, Unit enemy, float f)
    {
        source = unit;
        target = enemy;
        damage = f;
        soulsplodeTransform = transform;
        var u = source.unitTransform;
        // A new vector is built from the source position, so the projectile starts there and moves
        // on its own afterwards.
        soulsplodeTransform.position = new Vector3(u.position.x, u.position.y, u.position.z);
    }
}
