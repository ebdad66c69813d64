/*
 * Starts at (-3, 0) and, whenever it has no target, picks the nearest fighter from the shared
 * list. It flies toward that fighter at a fixed speed while turning to face it, and kills it on
 * contact, counting each kill. When no fighter can be picked, the bird destroys itself.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    private const float moveSpeed = 0.3f;
    private Unit target;
    private Transform birdTransform;
    internal int kills = 0;
    private InstanceManager instances;
    private Vector2 enemyPositionDifference;

    void Start()
    {
        instances = GameObject.Find("InstanceManager").GetComponent<InstanceManager>();
        birdTransform = transform;
        birdTransform.position = new Vector3(-3, 0, 0);
    }

    void Update()
    {
        // !target is true both for null and for a destroyed Unity object, which is how a killed
        // target is let go.
        if (!target)
        {
            Unit closestFighter = null;
            // 10000 is the starting minimum, so a fighter at that distance or farther is never
            // chosen.
            float minDistance = 10000;
            foreach (Fighter fighter in instances.fighters)
            {
                float distance = Vector2.Distance(birdTransform.position, fighter.unitTransform.position);
                if (distance < minDistance)
                {
                    closestFighter = fighter;
                    minDistance = distance;
                }
            }
            // No fighters, or none closer than 10000, ends the bird.
            if (!closestFighter)
            {
                Destroy(gameObject);
                return;
            }
            target = closestFighter;
        }
        else
        {
            LookAtTarget();
            // A kill happens within 0.1 units, once: a dying target is not killed again. The target
            // is not cleared here, so a new target is picked only once the killed one becomes null.
            if (!target.IsDead() && Vector2.Distance(birdTransform.position, target.unitTransform.position) < 0.1f)
            {
                target.Kill(-1);
                kills++;
            }
        }
    }

    private void LookAtTarget()
    {
        // Moves at most 0.3 units per second, scaled by frame time, so it never overshoots the
        // target.
        birdTransform.position = Vector2.MoveTowards(birdTransform.position, target.unitTransform.position, moveSpeed * Time.deltaTime);
        SetRotation();
    }

    private void SetRotation()
    {
        enemyPositionDifference = target.unitTransform.position - birdTransform.position;
        enemyPositionDifference.Normalize();
        // The heading angle from Atan2 is offset by 90 degrees. For a target straight to the
        // right, Atan2 gives 0 and the z rotation becomes 90.
        birdTransform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(enemyPositionDifference.y, enemyPositionDifference.x) * Mathf.Rad2Deg + 90);
    }
}
