/*
 * Computer side built around Spiders. Every 16 seconds it fills the last empty squad with a Healer
 * and adds a Spider unless team 1 already has more filled squads than team 0. It then buys one
 * upgrade chosen by elapsed time.
 */
using UnityEngine;

public class SpiderEnemy : EnemyBase
{
    void Update()
    {
        if (enemyActions < Time.timeSinceLevelLoad / 16f)
        {
            // Filled squads per team across all types, indexed by the team value.
            int[] unitCounts = new int[2];
            int noneCount = 0;
            foreach (Platoo platoo in instances.platoos)
            {
                if (platoo.unit != FighterType.None)
                {
                    unitCounts[platoo.team]++;
                }
                if (platoo.team == team && platoo.unit == FighterType.None)
                {
                    noneCount++;
                }
            }

            if (noneCount == 1)
            {
                BuildPlatoo(FighterType.Healer);
            }

            // Ties also build: 4 against 4 adds a Spider.
            if (unitCounts[0] >= unitCounts[1])
            {
                BuildPlatoo(FighterType.Spider);
            }

            // Only the highest time band reached buys, and nothing is upgraded before 120 s.
            if (Time.timeSinceLevelLoad > 1300)
            {
                UpgradePlatoo(UpgradeType.Sword3);
            }
            else  if (Time.timeSinceLevelLoad > 700)
            {
                UpgradePlatoo(UpgradeType.Sword2);
            }
            else if (Time.timeSinceLevelLoad > 250)
            {
                UpgradePlatoo(UpgradeType.Armor1);
            }
            else if (Time.timeSinceLevelLoad > 120)
            {
                UpgradePlatoo(UpgradeType.Sword1);
                UpgradePlatoo(UpgradeType.FireDamage1);
            }
            enemyActions++;
        }
    }
}
