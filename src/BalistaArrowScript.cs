/*
 * Fires a ballista bolt in a straight line past the enemy it was aimed at, damaging enemy units it
 * touches on the way. GetInstance places the bolt on the shooter and calls Setup, which fixes the
 * heading and a destination ten units away. Update moves the bolt until it reaches that point.
 * OnTriggerEnter2D applies hits as the bolt's collider meets units.
 */
using UnityEngine;

public class BalistaArrowScript : MonoBehaviour
{
    private Vector3 target;
    private Unit archer;
    private const float moveSpeed = 3f;

    private float damage;

    private int Team;

    private Transform arrowTransform;

    public static void GetInstance(Unit a, Unit cosestEnemy, float f)
    {
        var arrow = (Resources.Load($"Prefabs/Effects/BalistaArrow") as GameObject);
        arrow = Instantiate(arrow);
        arrow.transform.position = new Vector3(a.unitTransform.position.x, a.unitTransform.position.y, a.unitTransform.position.z);
        arrow.GetComponent<BalistaArrowScript>().Setup(a, cosestEnemy, f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);

        // The arrival test uses a 2D distance, so a z difference does not keep the bolt alive.
        if (Vector2.Distance(transform.position, target) < 0.1f)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Other objects and the bolt's own side are ignored; only these three tags take damage.
        if ((other.gameObject.CompareTag("Figther") || other.gameObject.CompareTag("Hero") || other.gameObject.CompareTag("Defense"))
            && other.gameObject.GetComponent<Unit>().team != Team)
        {
            if (other.gameObject.CompareTag("Hero"))
            {
                // The stored damage field itself is multiplied, so the factor stays for any later
                // hit by this bolt; for example, 5 becomes 50.
                damage *= 10;
            }
            Unit hitUnit = other.gameObject.GetComponent<Unit>();
            if (hitUnit.team != Team && hitUnit.TakeDamage(damage, false, archer.team))
            {
                archer?.IncreaseKill();
            }
            
            // Figther units do not stop the bolt, so one bolt can pass through several of them; a
            // Hero or Defense hit ends it.
            if (other.gameObject.CompareTag("Hero") || other.gameObject.CompareTag("Defense"))
            {
                Destroy(gameObject);
            }
        }
    }

    void Setup(Unit unit, Unit cosestEnemy, float f)
    {
        archer = unit;
        damage = f;
        Team = archer.team;
        arrowTransform = transform;
        float angle = Quaternion.FromToRotation(Vector3.up, cosestEnemy.unitTransform.position - archer.unitTransform.position).eulerAngles.z;
        transform.eulerAngles = new Vector3(0, 0, angle);
        // The direction is taken from the bolt's own position, which GetInstance has already set
        // to the shooter's position.
        Vector3 direction = cosestEnemy.unitTransform.position - arrowTransform.position;
        float magnitude = direction.magnitude;
        // The direction is normalised and scaled by 10, so the bolt overshoots the enemy; for
        // example, an enemy 2 units to the right gives a destination 10 units to the right.
        target = arrowTransform.position + direction / magnitude * 10;
    }
}
