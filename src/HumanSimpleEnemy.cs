using UnityEngine;

/// <summary>
/// Simple enemy acting every 20 seconds: builds a fixed opening order by number of filled squads,
/// then picks at random.
/// </summary>
public class HumanSimpleEnemy : EnemyBase
{
    void Update()
    {
        if (enemyActions < Time.timeSinceLevelLoad / 20f)
        {
            // Despite its name, this counts filled own squads, not empty ones.
            int noneCount = 0;
            foreach (Platoo platoo in instances.platoos)
            {
                if (platoo.team == team && platoo.unit != FighterType.None)
                {
                    noneCount++;
                }
            }
            if (noneCount == 0)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (noneCount == 1)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (noneCount == 2)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (noneCount == 3)
            {
                BuildPlatoo(FighterType.Swordman);
            }
            else if (noneCount == 4)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (noneCount == 5)
            {
                BuildPlatoo(FighterType.Archer);
            }
            else if (noneCount == 6)
            {
                BuildPlatoo(FighterType.Archer);
            }
            else
            {
                // Next's upper bound is exclusive, so the index is in range for a non-empty list;
                // the check covers an empty list.
                int noneCountWinner = (new System.Random()).Next(0, avaidableFigthers.Count);
                if (noneCountWinner < avaidableFigthers.Count)
                {
                    FighterType unit = avaidableFigthers[noneCountWinner];
                    BuildPlatoo(unit);
                }
            }
            enemyActions++;
        }
    }
}
