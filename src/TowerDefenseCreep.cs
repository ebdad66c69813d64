/*
 * Drives one tower defense unit. It walks straight in its current direction, turns a short random
 * distance after touching a path marker, and stops to face and hit the nearest opposing creep
 * within reach. TowerDefenseGame adds this component and calls Setup at once, before Start runs,
 * to copy stats, team and upgrade sprites. Targets are found by scanning the shared
 * towerDefenseCreeps list at most once a second. Kill pays gold, lowers the matching info box
 * counts and starts Die, which waits out the death animation, then removes the creep from the
 * shared lists and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Misc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TowerDefenseCreep : Unit
{
    /*
     ANIMATION
                */
    private Animator Animator;

    /*
     HEALTHBAR
                */
    private SpriteRenderer Healthbar;

    /*
     ANIMATION
                */
    private float dieAnimationLendgth;

    /*
     VALUES
                */
    float MoveSpeed = 0.6f;
    /// <summary>
    /// Used in Kill to find the CreepInfoBox entries for this type.
    /// </summary>
    FighterType type;
    /// <summary>
    /// Starts as Bottom. Path markers change it through ChangeDirection.
    /// </summary>
    internal TowerDefensePath.Direction direction = TowerDefensePath.Direction.Bottom;
    /// <summary>
    /// Paid to a hero in Kill when above 0. Callers set it to 0 to kill without a reward.
    /// </summary>
    internal int Gold = 1;

    private FighterInfo.Weapon Weapon;
    /*
     CHECK ATTACK / MOVEMENT DIRECTION
                */
    private float lastCheck = 0;

    private float lastAttack = 0;
    /// <summary>
    /// Reset to 10000 before each scan so any creep within attackDistance counts as closer.
    /// </summary>
    private float closestDistance = 10000;

    private TowerDefenseCreep target;
    private bool isAttacking;

    private Vector2 enemyPositionDifference;

    /// <summary>
    /// dieAnimationLendgth is the length of a clip whose name contains DieAnimation, divided by
    /// 0.5, so a 1 second clip gives a 2 second wait in Die. With no such clip it stays 0.
    /// </summary>
    void Start()
    {
        Animator = GetComponent<Animator>();
        foreach (AnimationClip clip in Animator.runtimeAnimatorController.animationClips)
            if (clip.name.Contains("DieAnimation")) dieAnimationLendgth = clip.length / 0.5f;
        // The first child of unitTransform must hold the health bar SpriteRenderer.
        Healthbar = unitTransform.GetChild(0).GetComponent<SpriteRenderer>();
        SetRotation();
    }

    void Update()
    {
        if (!IsAwake()) return;

        lastCheck -= Time.deltaTime;
        lastAttack += Time.deltaTime;

        // Enters when there is no target or the one-second rescan is due. A live target between
        // rescans skips this block and reaches the attack code below.
        if (!target || lastCheck <= 0)
        {
            if (lastCheck <= 0)
            {
                target = null;
                closestDistance = 10000;
                foreach (TowerDefenseCreep creep in instances.towerDefenseCreeps)
                {
                    if (creep.team != team)
                    {
                        float distance = Vector2.Distance(unitTransform.position, creep.unitTransform.position);
                        // The nearest opposing creep strictly inside attackDistance wins.
                        if (distance < attackDistance && distance < closestDistance)
                        {
                            closestDistance = distance;
                            target = creep;
                        }
                    }
                }

                lastCheck = 1;
            }

            // A target found on a rescan frame only turns the creep. Attacking starts on a later
            // frame.
            if (target)
            {
                SetRotation(target.unitTransform.position);
                return;
            }

            // Turns back to the walking direction once after the target is lost.
            if (isAttacking)
            {
                SetRotation();
                isAttacking = false;
            }

            // Moves MoveSpeed units per second: at 0.6, one second covers 0.6 units.
            switch (direction)
            {
                case TowerDefensePath.Direction.Top:
                    unitTransform.position += Vector3.up * MoveSpeed * Time.deltaTime;
                    return;
                case TowerDefensePath.Direction.Right:
                    unitTransform.position += Vector3.right * MoveSpeed * Time.deltaTime;
                    return;
                case TowerDefensePath.Direction.Bottom:
                    unitTransform.position += Vector3.down * MoveSpeed * Time.deltaTime;
                    return;
                case TowerDefensePath.Direction.Left:
                    unitTransform.position += Vector3.left * MoveSpeed * Time.deltaTime;
                    return;
            }

            return;
        }

        isAttacking = true;
        // lastAttack keeps growing while walking, so the first attack on a new target can start at
        // once.
        if (lastAttack >= attackSpeed)
        {
            lastAttack = 0;
            StartCoroutine(Attack());
        }
    }

    private Coroutine directionCoroutine;
    /// <summary>
    /// Any pending turn is cancelled, so only the latest marker's direction takes effect.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("TowerDefenseDirection"))
        {
            TowerDefensePath path = other.gameObject.GetComponent<TowerDefensePath>();
            if (directionCoroutine != null) StopCoroutine(directionCoroutine);
            directionCoroutine = StartCoroutine(ChangeDirection(path.GetDirection(team)));
        }
    }

    private IEnumerator ChangeDirection(TowerDefensePath.Direction d)
    {
        // The wait is 0.3 to 0.8 divided by MoveSpeed, so a creep that keeps walking goes 0.3 to
        // 0.8 units past the marker at any speed. At 0.6, a roll of 0.6 means a 1 second wait and
        // 0.6 units travelled.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.8f) / MoveSpeed);
        direction = d;
        SetRotation();
    }

    /// <summary>
    /// Returns the reverse of the current direction. Bottom is returned only for values outside the
    /// four enum members.
    /// </summary>
    public TowerDefensePath.Direction GetOppositeDirection()
    {
        switch (direction)
        {
            case TowerDefensePath.Direction.Bottom:
                return TowerDefensePath.Direction.Top;
            case TowerDefensePath.Direction.Top:
                return TowerDefensePath.Direction.Bottom;
            case TowerDefensePath.Direction.Left:
                return TowerDefensePath.Direction.Right;
            case TowerDefensePath.Direction.Right:
                return TowerDefensePath.Direction.Left;
        }

        return TowerDefensePath.Direction.Bottom;
    }

    /// <summary>
    /// The hit lands 0.5 seconds after the fight animation starts and is dropped if the target is
    /// gone by then. Whirlwind and Soulsplode hand the damage to their effect scripts. Any other
    /// weapon applies it directly and counts a kill when TakeDamage returns true.
    /// </summary>
    private IEnumerator Attack()
    {
        Animator.SetTrigger(AnimatorUtils.ID_FIGHT);
        yield return new WaitForSeconds(0.5f);
        if (!target) yield break;
        if (Weapon == FighterInfo.Weapon.WHIRLWIND)
            WhirlwindScript.GetInstance(this, target, damage);
        else if (Weapon == FighterInfo.Weapon.SOULSPLODE)
            SoulsplodeScript.GetInstance(this, target, damage);
        else if (target.TakeDamage(damage, false, team)) IncreaseKill();
    }

    /// <summary>
    /// Runs before Start, so it uses only unitTransform and not the Animator or Healthbar. Rat and
    /// Golem get 0.15 extra attack distance.
    /// </summary>
    public void Setup(FighterInfo info, List<UpgradeType> upgrades, int team)
    {
        type = info.type;
        health = maxHealth = info.GetHealth();
        armor = info.GetArmor();
        damage = info.GetDamage();
        MoveSpeed = info.GetMovingspeed();
        Gold = info.GetGold();
        attackSpeed = info.attackSpeed;
        attackDistance = info.attackDistance;
        Weapon = info.weaponType;
        if (info.type == FighterType.Rat || info.type == FighterType.Golem) attackDistance += 0.15f;

        // Setup Upgrade
        var i = 0;
        // Upgrade i is shown in the i-th child of unitTransform's second child. Upgrades beyond
        // the available slots are skipped.
        foreach (UpgradeType upgradeType in upgrades)
        {
            if (unitTransform.GetChild(1).childCount > i)
            {
                UpgradeInfo upgradeInfo = UpgradeInfo.GetUpgradeInfo(upgradeType);
                unitTransform.GetChild(1).GetChild(i).GetComponent<SpriteRenderer>().sprite =
                    Resources.LoadAll<Sprite>("Units/items")[upgradeInfo.resourceIndex];
            }

            i++;
        }

        this.team = team;
        // Only enemy-team creeps switch to the red health bar sprite, and only once the current
        // frame ends.
        if (this.team == GameScript.ENEMY_TEAM) StartCoroutine(ChangeHealthbarSprite());
    }

    /// <summary>
    /// Bottom is the 0° base facing. Right, Top and Left rotate 90°, 180° and 270° about z.
    /// </summary>
    void SetRotation()
    {
        switch (direction)
        {
            case TowerDefensePath.Direction.Top:
                unitTransform.rotation = Quaternion.Euler(0, 0, 180f);
                return;
            case TowerDefensePath.Direction.Right:
                unitTransform.rotation = Quaternion.Euler(0, 0, 90);
                return;
            case TowerDefensePath.Direction.Bottom:
                unitTransform.rotation = Quaternion.Euler(0, 0, 0);
                return;
            case TowerDefensePath.Direction.Left:
                unitTransform.rotation = Quaternion.Euler(0, 0, 270f);
                return;
        }
    }

    /// <summary>
    /// Adds 90° to the atan2 angle to match the path facings. A target straight below gives -90° +
    /// 90° = 0°, the Bottom facing, and one to the right gives 90°, the Right facing.
    /// </summary>
    void SetRotation(Vector3 position)
    {
        enemyPositionDifference = position - unitTransform.position;
        enemyPositionDifference.Normalize();
        unitTransform.rotation = Quaternion.Euler(0f, 0f,
            Mathf.Atan2(enemyPositionDifference.y, enemyPositionDifference.x) * Mathf.Rad2Deg + 90f);
    }

    /// <summary>
    /// Disabling this component and its collider stops Update and further trigger hits, but the
    /// coroutine keeps running. Destroy takes effect later, so the list removals and sound after it
    /// still run.
    /// </summary>
    IEnumerator Die()
    {
        Animator.SetTrigger(AnimatorUtils.ID_DIE);
        GetComponent<TowerDefenseCreep>().enabled = false;
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(dieAnimationLendgth);
        CorpseScript.GetInstance(unitTransform);
        Destroy(gameObject);

        instances.towerDefenseCreeps.Remove(this);
        instances.units.Remove(this);

        // Team 0 plays the human death sound. Every other team plays the monster sound.
        if (team == 0)
            instances.PlayDieHumanSound();
        else
            instances.PlayDieMonsterSound();
    }

    IEnumerator ChangeHealthbarSprite()
    {
        yield return new WaitForEndOfFrame();
        Healthbar.sprite = Resources.Load<Sprite>("UI/bar_red_top");
    }


    /// <summary>
    /// Width is health/maxHealth times 2 at a fixed height of 0.4, so full health gives a width of
    /// 2.
    /// </summary>
    public override void UpdateHealthbar()
    {
        base.UpdateHealthbar();
        Healthbar.size = new Vector2((health / maxHealth) * 2.0f
            , 0.4f);
    }

    /// <summary>
    /// StopAllCoroutines cancels pending turns, attacks and the health bar swap before Die starts,
    /// so Die itself is not cancelled.
    /// </summary>
    public override void Kill(int t)
    {
        base.Kill(t);
        StopAllCoroutines();
        if (Gold > 0)
        {
            // Team 1 creeps pay the hero on CampFire0. Every other team pays the hero on
            // CampFire1.
            Hero hero = GameObject.Find(team == 1 ? "CampFire0" : "CampFire1").GetComponent<Hero>();
            hero.AddGold(Gold);
        }

        foreach (CreepInfoBox creepInfoBox in FindObjectsOfType<CreepInfoBox>())
        {
            if (creepInfoBox.type == type) creepInfoBox.ReduceCount();
        }

        StartCoroutine(Die());
    }
}
