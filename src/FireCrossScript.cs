/*
 * Sends a cross-shaped attack from a given point toward a target unit, dealing damage on contact.
 * It destroys itself if either unit disappears, and credits a kill to the attacker when TakeDamage
 * returns true.
 */
using UnityEngine;

 public class FireCrossScript : MonoBehaviour
{
    private const float moveSpeed = 2f;

    private float damage;

    Unit fighter;
    Unit target;

    public static void GetInstance(Unit figther, Unit target, float d, Vector3 vector3)
    {
        var instanced = (Resources.Load($"Prefabs/Effects/CrossAttack") as GameObject);
        instanced = Instantiate(instanced);
        instanced.GetComponent<FireCrossScript>().Setup(figther, target, d);
        // The start position is set after Setup and is taken from the caller, not from the
        // attacker's position.
        instanced.transform.position = vector3;
    }

    void Update()
    {
        if (!target || !fighter)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, target.unitTransform.position, moveSpeed * Time.deltaTime);

        // Contact is a 2D distance under 0.1, measured against the target's live position.
        if (Vector2.Distance(transform.position, target.unitTransform.position) < 0.1f)
        {
            if (target.TakeDamage(damage, false, fighter.team))
            {
                fighter?.IncreaseKill();
            }
            Destroy(gameObject);
        }
    }

    void Setup(Unit figther, Unit t, float f)
    {
        fighter = figther;
        target = t;
        damage = f;
    }
}
