/*
 * Plays the computer side on a map of stages. At start it gives named enemy defense towers fixed
 * upgrades. In Update it takes a decision step once enough level time has passed, filling empty
 * squads and buying upgrades through the EnemyBase helpers. EnterStage replaces the enemy's lane-0
 * squads with fresh mid-lane squads, lets that stage's neutral squads join the enemy, kills all
 * living fighters and pays stage gold to both heroes. Both paths use the Game and instances
 * references that Update looks up.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConquerEnemy : EnemyBase
{
    /// <summary>
    /// Last screen width seen. It starts at 0, so the first Update runs the lookup block, and a
    /// later resize runs it again.
    /// </summary>
    private int width;

    void Start()
    {
        // GameObject.Find returns null for a missing name, so each of the three named towers must
        // exist when Start runs.
        GameObject.Find("DefenseTowerEnemy").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArmor1));
        GameObject.Find("DefenseTowerEnemy1").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArrowHit1));
        GameObject.Find("DefenseTowerEnemy1").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseDamage1));
        GameObject.Find("DefenseTowerEnemy2").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArrowHit1));
        GameObject.Find("DefenseTowerEnemy2").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseDamage1));
        GameObject.Find("DefenseTowerEnemy2").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseLightningHit1));
        GameObject.Find("DefenseTowerEnemy2").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseFireHit1));
        GameObject.Find("DefenseTowerEnemy2").GetComponent<DefenseTower>().AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArmor1));
    }

    void Update()
    {
        if(width!= Screen.width)
        {
            // Re-fetches the shared references and resets the camera center whenever the width
            // changes.
            Game = UnityEngine.GameObject.Find("Main Camera").GetComponent<GameScript>();
            instances = UnityEngine.GameObject.Find("InstanceManager").GetComponent<InstanceManager>();
            Game.centerPosition = new Vector3(-0.9046633f, -1.116544f, 0f);
            width = Screen.width;
        }

        // A step may run while enemyActions is below seconds/16. At 40 s, 40/16 = 2.5, so steps 0,
        // 1 and 2 are allowed. enemyActions advances only inside the upgrade branch, so until that
        // branch runs, the step repeats on the next frame.
        if (enemyActions < Time.timeSinceLevelLoad / 16f)
        {
            
            // Column 0 counts team 0 and column 1 counts team 1. Types missing from this table are
            // not counted.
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
            // Neutral squads (team -1) are skipped so the team value can index the columns.
            // noneCount and unitCount cover only this side's empty and filled squads.
            foreach (Platoo platoo in instances.platoos)
                if (platoo.team >= 0)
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

            // The last empty squad is offered to a Healer. BuildPlatoo ignores the request if a
            // Healer is unavailable or unaffordable.
            if (noneCount == 1)
            {
                BuildPlatoo(FighterType.Healer);
            }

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
            }


            // With an empty type list, Next(0, 0) returns 0, the bounds check fails and nothing is
            // built.
            int winnerIndex = (new System.Random()).Next(0, avaidableFigthers.Count);
            if (winnerIndex < avaidableFigthers.Count)
            {
                FighterType unit = avaidableFigthers[winnerIndex];
                // A random Healer is built only while team 1 has none and this side has more than
                // three filled squads: unitCount 4 passes, 3 does not.
                if (unit != FighterType.Healer || (unitCounts[FighterType.Healer][1] < 1 && unitCount > 3))
                {
                    BuildPlatoo(unit);
                }
            }

            // While empty squads remain and gold is above 3, no upgrades are bought. Sword3 is
            // listed twice, so two squads can each get it in one step.
            if (Hero.gold <= 3 || noneCount == 0)
            {
                UpgradePlatoo(UpgradeType.Sword2);
                UpgradePlatoo(UpgradeType.Sword3);
                UpgradePlatoo(UpgradeType.Speer2);
                UpgradePlatoo(UpgradeType.ArrowHit1);
                UpgradePlatoo(UpgradeType.FirHit1);
                UpgradePlatoo(UpgradeType.Sword3);
                UpgradePlatoo(UpgradeType.Armor2);
                UpgradePlatoo(UpgradeType.LightningHit1);
                UpgradePlatoo(UpgradeType.LightningDamage1);
                UpgradePlatoo(UpgradeType.Health1);

                if (Game.heroEnemy.LevelInfo.lvl == Level.Conquer2)
                {
                    UpgradePlatoo(UpgradeType.Healing1);
                    UpgradePlatoo(UpgradeType.Lifesteal1);
                }
                enemyActions++;
            }
        }
    }

    /// <summary>
    /// Creates a squad from the Platoo prefab at the position with z forced to 0, marks it mid-lane
    /// and adds it to the shared list.
    /// </summary>
    void InitPlatoo(Vector3 position)
    {
        GameObject platoo = Instantiate(Resources.Load("Prefabs/Platoo")) as GameObject;
        platoo.transform.position = new Vector3(position.x, position.y, 0);
        platoo.GetComponent<Platoo>().isMidLane = true;
        instances.platoos.Add(platoo.GetComponent<Platoo>());
    }

    public void EnterStage(int stage)
    {
        Destroy(GameObject.Find("StageFog" + stage));

        int summonGold = 0;
        // Walks backwards because matching squads are removed mid-loop. Squads appended by
        // InitPlatoo lie past the current index and are not revisited.
        for (int i = instances.platoos.Count - 1; i >= 0; i--)
        {
            Platoo platoo = instances.platoos[i];
            // An enemy squad in lane 0 goes to team 0, its spawns are added to the enemy's bonus,
            // and a fresh squad replaces it at the same spot.
            if (platoo.lane == 0 && platoo.team == 1)
            {
                platoo.team = 0;
                summonGold += platoo.spawns;
                instances.platoos.Remove(platoo);

                // Unity's Destroy takes effect at the end of the frame, so the transform read next
                // is still valid.
                Destroy(platoo.gameObject);
                InitPlatoo(platoo.transform.position);
            }
            else if (platoo.lane == stage && platoo.team == -1)
            {
                // Neutral squads of this stage join the enemy in lane 0, so a later EnterStage
                // call converts them as above.
                platoo.team = 1;
                platoo.lane = 0;
            }
        }
        foreach (Fighter figher in instances.fighters)
        {
            if (!figher.IsDead()) figher.Kill(-1);
        }

        int playerGold = 0;
        // Stages other than 1 to 3 give the player 0 gold and the enemy only converted spawns, and
        // they leave the camera unchanged. Example: stage 1 with converted spawns 3 and 5 gives
        // the enemy 3 + 5 + 10 = 18 gold and the player 2.
        switch (stage)
        {
            case 1:
                summonGold += 10;
                playerGold = 2;
                Game.centerPosition = new Vector3(1.40978f, -0.6424986f, -10f);
                break;
            case 2:
                summonGold += 2;
                playerGold = 2;
                Game.centerPosition = new Vector3(-1.383377f, 0.9251299f, -10f);
                break;
            case 3:
                summonGold += 40;
                playerGold = 12;
                Game.centerPosition = new Vector3(0.6065562f, 3.369737f, -10f);
                break;
        }

        Game.heroPlayer.AddGold(playerGold);
        Notification.ShowNotification("Finish stage", playerGold, 39);

        Game.heroEnemy.AddGold(summonGold);
        Notification.ShowNotification("Enemy extra gold", summonGold, 44);
    }
}
