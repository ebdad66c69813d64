/*
 * After Init, each Spawn call plays the spawn animation, waits for the clip's scaled length, and
 * then creates a bee fighter just above or below this unit depending on team. The new fighter gets
 * one WiseHeart upgrade for each Priest platoon on the same team. Kill removes the unit from the
 * shared blossoms and units lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeeSpawn : Unit
{

    private Animator animator;
    private bool isMidLane;
    
    private void Start()
    {
        health = maxHealth = 20;
        damage = 0;
        armor = 0;
    }

    private float GetAnimtionTime()
    {
        foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name.Contains("BeeSpawnSpawn"))
            {
                // Dividing by 0.5 doubles the clip length, so a 1.5 s clip gives a 3 s wait.
                return clip.length / 0.5f;
            }
        }
        // If no clip name contains BeeSpawnSpawn, the wait is 0 and SpawnBee goes on with no
        // delay.
        return 0;
    }

    /// <summary>
    /// Must run before Spawn, since SpawnBee uses the animator and team set here.
    /// </summary>
    public void Init(int t, bool m)
    {
        team = t;
        isMidLane = m;
        animator = GetComponent<Animator>();
    }

    public void Spawn()
    {
        
        StartCoroutine(SpawnBee());
    }

    private IEnumerator SpawnBee()
    {
        animator.SetTrigger(Misc.AnimatorUtils.ID_SPAWN);
        float animationTime = GetAnimtionTime();
        yield return new WaitForSeconds(animationTime);
        GameObject fighter = (GameObject)Instantiate(Resources.Load("Prefabs/Units/BeeFighter"));
        // A team 0 bee is placed 0.25 above this unit, and a bee of any other team 0.25 below it.
        fighter.transform.position = new Vector3(transform.position.x, transform.position.y + (team == 0 ? 0.25f : -0.25f), transform.position.z);
        List<UpgradeType> upgrades = new List<UpgradeType>();
        foreach (Platoo p in instances.platoos)
        {
            if (p.team == team)
            {
                if (p.unit == FighterType.Priest)
                {
                    // Each matching Priest platoon adds its own entry, so the list can hold
                    // duplicates.
                    upgrades.Add(UpgradeType.WiseHeart);
                }
            }
        }
        fighter.GetComponent<Fighter>().InitUnit(instances, team, isMidLane, FighterType.Bee, upgrades);
        animator.SetTrigger(Misc.AnimatorUtils.ID_WAIT);
    }

    public override void Kill(int t)
    {
        base.Kill(t);
        Destroy(gameObject);
        // Destroy only takes effect later in the frame, so these removals still run.
        instances.blossoms.Remove(this);
        instances.units.Remove(this);
    }
}
