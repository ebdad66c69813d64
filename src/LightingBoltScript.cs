/*
 * Draws a lightning bolt between two points that damages a target and can chain to nearby enemies.
 * GetInstance stretches and rotates the prefab between the start point and the target, then calls
 * Setup. Setup records the target in a shared hit list and starts Attack. After 0.2 seconds,
 * Attack deals damage, may stun, and spawns the next bolt from the struck unit to the first unhit
 * enemy in range. The chain stops when the hop count runs out or no such enemy exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightingBoltScript : MonoBehaviour
{
    const float range = 0.75f;

    float damage;
    int hitMultiplier;
    bool stun;

    Unit enemy;

    List<string> alreadyHit;

    Unit owner;
    
    private InstanceManager instances;

    public static void GetInstance(Unit owner, InstanceManager instanceManager, float damage, int team, int hitMultiplier, bool stun, Vector3 start, Unit target, List<string> alreadyHit)
    {
        var instanced = (Resources.Load($"Prefabs/Effects/LightingBolt") as GameObject);
        instanced = Instantiate(instanced);
        Vector3 end = target.unitTransform.position;
        // The bolt sits at the midpoint, is rotated to the line between the points, and is
        // stretched along x to 1.56 times their 2D distance.
        instanced.transform.position = (start + end) / 2;
        float angle = Quaternion.FromToRotation(Vector3.up, start - end).eulerAngles.z - 90;
        instanced.transform.eulerAngles = new Vector3(0, 0, angle);
        float distance = Vector2.Distance(start, end);
        instanced.transform.localScale = new Vector3(distance * 1.56f, 0.5f, 1);
        instanced.GetComponent<LightingBoltScript>().Setup(instanceManager, owner, damage, team, hitMultiplier, stun, target, alreadyHit);
    }

    void Update()
    {
        if(!enemy || !owner)
        {
            Destroy(gameObject);
        }
    }

    System.Collections.IEnumerator Attack()
    {
        yield return new WaitForSeconds(0.2f);
        if(enemy)
        {
            float trueDamage = damage;
            Fighter troop = enemy.GetComponent<Fighter>();
            if (troop)
            {
                // Kingsguard, Tank and Swordman fighters take one extra point of damage on each
                // hop.
                if(troop.Unit == FighterType.Kingsguard || troop.Unit == FighterType.Tank || troop.Unit == FighterType.Swordman)
                {
                    trueDamage += 1;
                }
            }

            if(enemy.TakeDamage(trueDamage, true, owner.team))
            {
                owner.IncreaseKill();
            }
            // Heroes are never stunned; any other unit gets a new Stun component.
            if (stun && !enemy.GetComponent<Hero>())
            {
                enemy.gameObject.AddComponent<Stun>();
            }
            // hitMultiplier is already decremented in Setup; for example, a starting value of 3
            // stores 2, 1 and 0 across three bolts, so three units are hit in total.
            if (hitMultiplier > 0)
            {
                foreach (Unit unit in instances.units)
                {
                    // The same alreadyHit list travels along the whole chain, so no unit is struck
                    // twice by one chain.
                    if(unit.team != owner.team && !alreadyHit.Contains(unit.id))
                    {
                        if(unit.IsAttackable())
                        {
                            if (Vector2.Distance(enemy.unitTransform.position, unit.unitTransform.position) < range)
                            {
                                // Chained bolts pass false for stun, so only the first target can
                                // be stunned, and each hop uses the base damage without the first
                                // target's bonus.
                                GetInstance(owner, instances, damage, owner.team, hitMultiplier, false, enemy.unitTransform.position, unit, alreadyHit);
                                break;
                            }
                        }
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    void Setup(InstanceManager i, Unit o, float d, int t, int h, bool s, Unit e, List<string> alreadyHit)
    {
        instances = i;
        owner = o;
        damage = d;
        // Each bolt spends one hop; the chain continues only while the stored value is above zero.
        hitMultiplier = h - 1;
        stun = s;
        enemy = e;
        this.alreadyHit = alreadyHit;
        // Adding the target here, before Attack runs, keeps later hops from choosing it.
        this.alreadyHit.Add(e.id);
        StartCoroutine(Attack());
    }
}
