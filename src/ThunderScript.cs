/*
 * Strikes a point with thunder, damaging every enemy within 0.2 once and then removing the effect
 * after 0.5 seconds. GetInstance sets the position 0.05 above the given point and calls Setup, so
 * all fields are ready before Start runs Attack.
 */
using UnityEngine;

public class ThunderScript : MonoBehaviour
{
    const float range = 0.2f;
    int damage;
    int team;
    Transform thunderTransform;
    Unit source;

    InstanceManager instances;

    public static void GetInstance(Unit source, InstanceManager instances, int damage, int team, Vector3 position)
    {
        var instanced = (Resources.Load($"Prefabs/Effects/Thunder") as GameObject);
        instanced = Instantiate(instanced);
        instanced.transform.position = new Vector3(position.x, position.y + 0.05f, position.z);
        instanced.GetComponent<ThunderScript>().Setup(instances, source, damage, team);
    }

    private void Start()
    {
        StartCoroutine(Attack());
    }

    System.Collections.IEnumerator Attack()
    {
        foreach (Unit e in instances.units)
        {
            // Enemies are chosen by the team passed in, but the damage is attributed to
            // source.team.
            if (e.team != team)
            {
                // The range test runs from the raised effect position, using 2D distance, so the
                // 0.05 offset counts toward the 0.2 range.
                if (Vector2.Distance(thunderTransform.position, e.unitTransform.position) < range)
                {
                    if(e.TakeDamage(damage, true, source.team))
                    {
                        source.IncreaseKill();
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    void Setup(InstanceManager i, Unit s, int d, int t)
    {
        instances = i;
        damage = d;
        team = t;
        source = s;
        thunderTransform = transform;
    }
}
