/*
 * Runs a time-driven plan for a computer side. About every 16 seconds it counts squads by type and
 * team, and secures a first unit and a last-slot Healer. It adds special units after 300 and 600
 * seconds, then mirrors types the opponent has more of, or else builds a random type. Last, it
 * buys upgrades from a list picked by elapsed time. All spending goes through the EnemyBase
 * helpers, and every step advances enemyActions, so a step that buys nothing is not retried.
 */
using System.Collections.Generic;
using UnityEngine;

public class HumanEnemy : EnemyBase
{
    void Update()
    {
        if (enemyActions < Time.timeSinceLevelLoad / 16f)
        {
            // The column index is the team value. Types absent here, such as Bug, are skipped by
            // ContainsKey.
            Dictionary<FighterType, int[]> unitCounts = new Dictionary<FighterType, int[]>()
            {
                { FighterType.None, new int[2] },
                { FighterType.Spider, new int[2] },
                { FighterType.FireSpider, new int[2] },
                { FighterType.Pikeman, new int[2] },
                { FighterType.Swordman, new int[2] },
                { FighterType.Archer, new int[2] },
                { FighterType.Tank, new int[2] },
                { FighterType.Kingsguard, new int[2] },
                { FighterType.Healer, new int[2] },
                { FighterType.UndeadMage, new int[2] },
                { FighterType.ElectroMage, new int[2] },
                { FighterType.FireMage, new int[2] },
                { FighterType.Golem, new int[2] },
                { FighterType.Bat, new int[2] },
                { FighterType.Scorpion, new int[2] },
                { FighterType.Hunter, new int[2] }
            };
            int noneCount = 0, unitCount = 0;
            // Every squad is counted by type, but noneCount and unitCount cover only this side.
            foreach (Platoo platoo in instances.platoos)
            {
                if (unitCounts.ContainsKey(platoo.unit))
                {
                    unitCounts[platoo.unit][platoo.team]++;
                }
                if (platoo.team == team && platoo.unit == FighterType.None)
                {
                    noneCount++;
                }
                if (platoo.team == team && platoo.unit != FighterType.None)
                {
                    unitCount++;
                }
            }

            // With nothing on the field, the first available of Pikeman, Swordman, Spider and
            // FireSpider is built.
            if (unitCount == 0)
            {
                if (avaidableFigthers.Contains(FighterType.Pikeman))
                {
                    BuildPlatoo(FighterType.Pikeman);
                }
                else if (avaidableFigthers.Contains(FighterType.Swordman))
                {
                    BuildPlatoo(FighterType.Swordman);
                }
                else if (avaidableFigthers.Contains(FighterType.Spider))
                {
                    BuildPlatoo(FighterType.Spider);
                }
                else if (avaidableFigthers.Contains(FighterType.FireSpider))
                {
                    BuildPlatoo(FighterType.FireSpider);
                }
            }

            if (noneCount == 1)
            {
                BuildPlatoo(FighterType.Healer);
            }

            // After 300 s, special units are added until team 1 has 2 Bats, 4 Scorpions and 3
            // FireSpiders. If no squad is empty, BuildPlatooAndRemoveIfFull clears one for them.
            if(Time.timeSinceLevelLoad > 300)
            {
                if (unitCounts[FighterType.Bat][1] < 2)
                {
                    BuildPlatooAndRemoveIfFull(FighterType.Bat, noneCount);
                }

                if (unitCounts[FighterType.Scorpion][1] < 4)
                {
                    BuildPlatooAndRemoveIfFull(FighterType.Scorpion, noneCount);
                }

                if (unitCounts[FighterType.FireSpider][1] < 3)
                {
                    BuildPlatooAndRemoveIfFull(FighterType.FireSpider, noneCount);
                }
            }

            // Counts and noneCount keep their values from the start of the step. With 0 Bats after
            // 600 s, this block and the one above each try a Bat.
            if (Time.timeSinceLevelLoad > 600)
            {
                if (unitCounts[FighterType.Golem][1] < 2)
                {
                    BuildPlatooAndRemoveIfFull(FighterType.Golem, noneCount);
                }

                if (unitCounts[FighterType.Bat][1] < 4)
                {
                    BuildPlatooAndRemoveIfFull(FighterType.Bat, noneCount);
                }

                if (unitCounts[FighterType.Scorpion][1] < 4)
                {
                    BuildPlatooAndRemoveIfFull(FighterType.Scorpion, noneCount);
                }
            }

            // The chain stops at the first type where team 0 leads, and the random pick runs only
            // if none does. Swordman counts {3, 2} build a Swordman and skip the random pick.
            if (!BuildDuplicatePlatoo(FighterType.Swordman, unitCounts[FighterType.Swordman]) &&
                !BuildDuplicatePlatoo(FighterType.Pikeman, unitCounts[FighterType.Pikeman]) &&
                !BuildDuplicatePlatoo(FighterType.Archer, unitCounts[FighterType.Archer]) &&
                !BuildDuplicatePlatoo(FighterType.Tank, unitCounts[FighterType.Tank]) &&
                !BuildDuplicatePlatoo(FighterType.Kingsguard, unitCounts[FighterType.Kingsguard]) &&
                !BuildDuplicatePlatoo(FighterType.FireMage, unitCounts[FighterType.FireMage]) &&
                !BuildDuplicatePlatoo(FighterType.UndeadMage, unitCounts[FighterType.UndeadMage]) &&
                !BuildDuplicatePlatoo(FighterType.ElectroMage, unitCounts[FighterType.ElectroMage]))
            {
                // An empty type list gives index 0, which the bounds check rejects. A Healer needs
                // no team 1 Healer and more than three filled squads.
                int winnerIndex = (new System.Random()).Next(0, avaidableFigthers.Count);
                if (winnerIndex < avaidableFigthers.Count)
                {
                    FighterType unit = avaidableFigthers[winnerIndex];
                    if (unit != FighterType.Healer || (unitCounts[FighterType.Healer][1] < 1 && unitCount > 3))
                    {
                        BuildPlatoo(unit);
                    }
                }
            }

            // Only the highest time band reached buys, and nothing is bought in the first 120 s.
            // After 600 s, AnyUpgradePlatoo spends what remains on any missing upgrades.
            if (Time.timeSinceLevelLoad > 600)
            {

                UpgradePlatoo(UpgradeType.Armor2);
                UpgradePlatoo(UpgradeType.Sword3);
                UpgradePlatoo(UpgradeType.Armor3);
                UpgradePlatoo(UpgradeType.Healing1);
                UpgradePlatoo(UpgradeType.Health1);
                UpgradePlatoo(UpgradeType.ArrowHit1);
                UpgradePlatoo(UpgradeType.FirHit1);
                UpgradePlatoo(UpgradeType.LightningHit1);
                UpgradePlatoo(UpgradeType.SkelotonHit1);
                AnyUpgradePlatoo();
            }
            else if (Time.timeSinceLevelLoad > 400)
            {
                UpgradePlatoo(UpgradeType.Sword2);
                // Sword3 is listed twice in this band, so two squads can each get it.
                UpgradePlatoo(UpgradeType.Sword3);
                UpgradePlatoo(UpgradeType.Speer2);
                UpgradePlatoo(UpgradeType.ArrowHit1);
                UpgradePlatoo(UpgradeType.FirHit1);
                UpgradePlatoo(UpgradeType.Sword3);
                UpgradePlatoo(UpgradeType.Armor2);
            }
            else if (Time.timeSinceLevelLoad > 200)
            {
                UpgradePlatoo(UpgradeType.Sword2);
                UpgradePlatoo(UpgradeType.Armor1);
                UpgradePlatoo(UpgradeType.Armor2);
                UpgradePlatoo(UpgradeType.Speer1);
            }
            else if (Time.timeSinceLevelLoad > 120)
            {
                UpgradePlatoo(UpgradeType.Sword2);
                UpgradePlatoo(UpgradeType.Sword1);
                UpgradePlatoo(UpgradeType.FireDamage1);
                UpgradePlatoo(UpgradeType.LightningDamage1);
            }
            enemyActions++;
        }
    }
}
