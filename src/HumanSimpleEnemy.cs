/*
 * Simple computer side that takes one build step per 20 seconds of level time. It follows a fixed
 * opening by its number of filled squads, then builds random available types.
 */
using UnityEngine;

public class HumanSimpleEnemy : EnemyBase
{
    void Update()
    {
        if (enemyActions < Time.timeSinceLevelLoad / 20f)
        {
            // Filled count picks the unit: 0 to 2 Pikeman, 3 Swordman, 4 Pikeman, 5 and 6 Archer,
            // 7 or more random. Unavailable or unaffordable picks are skipped by BuildPlatoo, and
            // the step still counts.
            int filledCount = 0;
            foreach (Platoo platoo in instances.platoos)
            {
                if (platoo.team == team && platoo.unit != FighterType.None)
                {
                    filledCount++;
                }
            }
            if (filledCount == 0)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (filledCount == 1)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (filledCount == 2)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (filledCount == 3)
            {
                BuildPlatoo(FighterType.Swordman);
            }
            else if (filledCount == 4)
            {
                BuildPlatoo(FighterType.Pikeman);
            }
            else if (filledCount == 5)
            {
                BuildPlatoo(FighterType.Archer);
            }
            else if (filledCount == 6)
            {
                BuildPlatoo(FighterType.Archer);
            }
            else
            {
                // An empty type list gives index 0, which the bounds check rejects.
                int winnerIndex = (new System.Random()).Next(0, avaidableFigthers.Count);
                if (winnerIndex < avaidableFigthers.Count)
                {
                    FighterType unit = avaidableFigthers[winnerIndex];
                    BuildPlatoo(unit);
                }
            }
            enemyActions++;
        }
    }
}
