/*
 * Shared helpers for computer sides: subclasses decide in Update what to do, and these methods
 * turn a decision into gold spent on fitting squads in the shared InstanceManager list. Building
 * fills an empty squad, can mirror the opponent's counts, or first clears an own squad when none
 * is empty. Upgrading buys either a named upgrade once or one missing upgrade per squad. Spending
 * goes through Hero.RemoveGold and touches only squads whose team equals the team field.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour
{
    /// <summary>
    /// This side's team. It defaults to 1, the column subclasses read as their own in their count
    /// tables.
    /// </summary>
    internal int team = 1;
    internal Hero Hero;
    internal System.Collections.Generic.List<FighterType> avaidableFigthers = new System.Collections.Generic.List<FighterType>();
    /// <summary>
    /// Number of decision steps taken. Subclasses compare it with elapsed level time to pace their
    /// steps.
    /// </summary>
    internal int enemyActions;
    internal InstanceManager instances;
    internal GameScript Game;

    void Start()
    {
        Game = UnityEngine.GameObject.Find("Main Camera").GetComponent<GameScript>();
        instances = UnityEngine.GameObject.Find("InstanceManager").GetComponent<InstanceManager>();
    }

    /// <summary>
    /// Builds when team 0 has more of this type than team 1 and the type is available. It returns
    /// true even if BuildPlatoo then spends nothing for lack of gold, which still ends a caller's
    /// chain of attempts.
    /// </summary>
    internal bool BuildDuplicatePlatoo(FighterType unit, int[] count)
    {
        if (count[0] > count[1] && avaidableFigthers.Contains(unit))
        {
            BuildPlatoo(unit);
            return true;
        }
        return false;
    }

    /// <summary>
    /// When no empty squad is left (platoosLeftCount 0), clears the first own squad of another type
    /// that the unit may take, sparing the special types listed. Nothing is removed unless the unit
    /// is available and gold covers it.
    /// </summary>
    internal void BuildPlatooAndRemoveIfFull(FighterType unit, int platoosLeftCount)
    {
        FighterInfo f = FighterInfo.GetFighterInfo(unit);
        if (Hero.gold >= f.cost && avaidableFigthers.Contains(unit))
        {
            // The loop clears at most one squad and stops at the first match. BuildPlatoo, which
            // fills only squads whose unit is None, runs afterwards.
            if (platoosLeftCount == 0)
            {
                foreach (Platoo platoo in instances.platoos)
                {
                    if (platoo.team == team && platoo.unit != unit &&
                        (!platoo.isTower || (unit == FighterType.Archer && Game.roundCounter > 5)) &&
                        platoo.unit != FighterType.Golem &&
                        platoo.unit != FighterType.Bat &&
                        platoo.unit != FighterType.Scorpion &&
                        platoo.unit != FighterType.FireSpider &&
                        platoo.unit != FighterType.Bug)
                    {
                        platoo.RemoveUnit();
                        break;
                    }
                }
            }
            BuildPlatoo(unit);
        }
    }

    /// <summary>
    /// Fills at most one own empty squad per call. Tower squads take only Archers, and only after
    /// round 5.
    /// </summary>
    internal void BuildPlatoo(FighterType unit)
    {
        if(!avaidableFigthers.Contains(unit))
        {
            return;
        }


        FighterInfo f = FighterInfo.GetFighterInfo(unit);
        if (Hero.gold < f.cost)
        {
            return;
        }

        foreach (Platoo platoo in instances.platoos)
        {
            if (platoo.team == team)
            {
                if (!platoo.isTower || (unit == FighterType.Archer && Game.roundCounter > 5))
                {
                    if (platoo.unit == FighterType.None)
                    {
                        // If RemoveGold refuses, the search moves on to the next empty squad
                        // instead of returning.
                        if (Hero.RemoveGold(f.cost))
                        {
                            platoo.SetUnit(unit);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Buys the upgrade for the first own filled squad whose type offers it and lacks it, then
    /// returns. One call buys at most once, so repeating a call can upgrade another squad.
    /// </summary>
    internal void UpgradePlatoo(UpgradeType upgradeType)
    {
        foreach (Platoo platoo in instances.platoos)
        {
            FighterInfo info = FighterInfo.GetFighterInfo(platoo.unit);
            info.ResetExtras();
            if (platoo.team == team && platoo.unit != FighterType.None && !platoo.upgrades.Contains(upgradeType) &&
                info.upgrades.Contains(upgradeType))
            {
                UpgradeInfo upgrade = UpgradeInfo.GetUpgradeInfo(upgradeType);

                if (Hero.RemoveGold(upgrade.cost))
                {
                    platoo.upgrades.Add(upgradeType);
                    platoo.SetupUpgradesForShowOffUnit();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Gives each own filled squad at most its first affordable missing upgrade, then moves to the
    /// next squad. One call can spend on every squad.
    /// </summary>
    internal void AnyUpgradePlatoo()
    {
        foreach (Platoo platoo in instances.platoos)
        {
            if (platoo.team == team && platoo.unit != FighterType.None)
            {
                FighterInfo info = FighterInfo.GetFighterInfo(platoo.unit);
                info.ResetExtras();
                foreach (UpgradeType upgradeType in info.upgrades)
                {
                    if (!platoo.upgrades.Contains(upgradeType))
                    {
                        UpgradeInfo upgrade = UpgradeInfo.GetUpgradeInfo(upgradeType);

                        // A failed purchase tries the next listed upgrade, which may be cheaper.
                        if (Hero.RemoveGold(upgrade.cost))
                        {
                            platoo.upgrades.Add(upgradeType);
                            platoo.SetupUpgradesForShowOffUnit();
                            break;
                        }
                    }
                }
            }
        }
    }
}
