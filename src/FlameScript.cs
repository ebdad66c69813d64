/*
 * Creates a fireball at a position that damages enemies within a range once and then leaves a burn
 * on each. Setup stores the values and starts Attack. Attack makes a single pass over
 * InstanceManager.units, then waits 0.8 seconds before destroying the effect.
 */
using UnityEngine;

public class FlameScript : MonoBehaviour
{
    /// <summary>
    /// This default is always replaced by the range passed to Setup.
    /// </summary>
    float range = 0.06f;
    float damage;
    int team;
    Unit source;

    InstanceManager instances;

    public static void GetInstance(InstanceManager instanceManager, Unit source, float damage, Vector3 position, float range)
    {
        var instanced = (Resources.Load($"Prefabs/Effects/Fireball") as GameObject);
        instanced = Instantiate(instanced);
        instanced.transform.position = new Vector3(position.x, position.y, position.z);
        instanced.GetComponent<FlameScript>().Setup(instanceManager, source, damage, range);
    }

    System.Collections.IEnumerator Attack()
    {
        foreach (Unit enemy in instances.units)
        {
            if(enemy.team != team)
            {
                // Uses a 3D distance.
                if(Vector3.Distance(transform.position, enemy.transform.position) <= range)
                {
                    // TakeDamage is called with true here, unlike projectile hits that pass false.
                    if (enemy.TakeDamage(damage, true, source.team))
                    {
                        source?.IncreaseKill();
                    }
                    // Every enemy in range gets a burn of 3, which lowers its armour by 3 for 3
                    // seconds.
                    Burn.GetInstance(3, enemy.unitTransform, enemy);
                }
            }
        }
        yield return new WaitForSeconds(0.8f);
        Destroy(gameObject);
    }

    void Setup(InstanceManager i, Unit o, float d, float r)
    {
        instances = i;
        source = o;
        damage = d;
        range = r;
        team = source.team;
        StartCoroutine(Attack());
    }
}
