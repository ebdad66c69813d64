/*
 * Launches a cannonball at the spot where the enemy stood at launch and deals splash damage on
 * landing. GetInstance places the ball on the shooter and calls Setup, which copies the target
 * position and sets the damage. Update moves the ball there. On arrival it damages every enabled
 * enemy unit within 0.5, spawns stones and destroys itself.
 */
using UnityEngine;

public class CanonScript : MonoBehaviour
{
    private Vector3 target;
    Unit catapult;
    private const float moveSpeed = 4f;

    private float damage;

    private int Team;

    private InstanceManager instances;

    public static void GetInstance(Unit a, InstanceManager instance, Unit cosestEnemy, float f)
    {
        var ball = (Resources.Load($"Prefabs/Effects/Canon") as GameObject);
        ball = Instantiate(ball);
        ball.transform.position = new Vector3(a.unitTransform.position.x, a.unitTransform.position.y, a.unitTransform.position.z);
        ball.GetComponent<CanonScript>().Setup(instance, a, cosestEnemy, f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);

        if (Vector2.Distance(transform.position, target) < 0.1f)
        {
            // The splash reads InstanceManager.units, so it can hit units other than the one aimed
            // at.
            foreach (Unit unit in instances.units)
            {
                if(unit.team != Team && unit.enabled)
                {
                    // The splash radius is 0.5 in 2D distance, measured from the landing point.
                    if(Vector2.Distance(transform.position, unit.unitTransform.position) < 0.5f)
                    {
                        if (unit.TakeDamage(damage, false, catapult.team))
                        {
                            catapult?.IncreaseKill();
                        }
                    }
                }
            }
            StonesScript.GetInstance(transform);
            Destroy(gameObject);
        }
    }

    void Setup(InstanceManager i, Unit shooter, Unit cosestEnemy, float d)
    {
        instances = i;
        catapult = shooter;
        // The position is copied when the ball is fired, so the ball does not follow the enemy if
        // it moves.
        target = new Vector3(cosestEnemy.unitTransform.position.x, cosestEnemy.unitTransform.position.y, cosestEnemy.unitTransform.position.z);
        damage = d;
        Team = shooter.team;
        Fighter fighter = cosestEnemy as Fighter;
        // When the aimed-at unit is a Fighter of type Tank, the ball's damage is doubled for every
        // unit it hits; for example, 10 becomes 20.
        if (fighter && fighter.Unit == FighterType.Tank) damage *= 2;
    }
}
