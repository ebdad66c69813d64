/*
 * Styles one level node on the map from saved progress. The caller supplies whether the path to
 * the node is open, and the node checks whether its own level is in the unlocked list. Closed
 * nodes and open-but-unfinished nodes get different fixed tints on the body and first child, while
 * finished nodes keep their prefab colors. Reward icons are filled in only while the level is
 * unfinished, and the trophy shows only once the perfect result for the level's id is unlocked.
 * The map reads isPathUnlocked to decide whether a click opens the level dialog.
 */
using UnityEngine;

public class LevelMenuHero : MonoBehaviour
{
    public Level type;
    internal bool isPathUnlocked;
    private bool isFinished;
    private LevelInfo info;

    private void Start()
    {
        // This level initializes itself with an open path instead of depending on a caller's
        // dependency check.
        if (type == Level.MemoryGoron)
        {
            Init(true);
        }
    }
    /// <summary>
    /// pathUnlocked says whether the level this node depends on is in the unlocked list; finished means
    /// this node's own level is in that list.
    /// </summary>
    internal void Init(bool pathUnlocked)
    {
        isFinished = UserSettings.GetUnlockedLevels().Contains(type);
        isPathUnlocked = pathUnlocked;

        // The body sprite and the child at index 0 are both recolored, so the prefab must have at
        // least one child with a SpriteRenderer.
        if (!isPathUnlocked)
        {
            Color color;
            ColorUtility.TryParseHtmlString("#414141FF", out color);
            GetComponent<SpriteRenderer>().color = color;
            Color highlightFront;
            ColorUtility.TryParseHtmlString("#636363FF", out highlightFront);
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = highlightFront;
        } else if (!isFinished)
        {
            Color highlightFront;
            ColorUtility.TryParseHtmlString("#9D9D9D", out highlightFront);
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = highlightFront;
        }


        info = LevelInfo.GetLevelInfo(type);

        // Children are matched by name. A finished level skips the reward branches entirely, so
        // those sprites keep whatever the prefab holds.
        foreach (var sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            if (sprite.name.Equals("Reward2"))
            {
                if (!isFinished)
                {
                    if (info.skillreward == SkillType.None)
                    {
                        sprite.enabled = false;
                    }
                    else
                    {
                        var skillInfo = SkillInfo.GetSkillInfo(info.skillreward);
                        sprite.sprite = Resources.Load<Sprite>("UI/" + skillInfo.images[0]);
                        // When only the skill reward exists, its icon moves to the parent's local
                        // origin to sit alone, and Reward1 is hidden by the branch below.
                        if (info.unitReward == FighterType.None)
                        {
                            sprite.transform.localPosition = Vector2.zero;
                        }
                    }
                }
            }
            else if (sprite.name.Equals("Reward1"))
            {
                if (!isFinished)
                {
                    if (info.unitReward == FighterType.None)
                    {
                        sprite.enabled = false;
                    }
                    else
                    {
                        var fighterInfo = FighterInfo.GetFighterInfo(info.unitReward);
                        // The preview sheet is loaded as all of its slices and indexed by the
                        // fighter's previewImageIndex.
                        sprite.sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
                        if (info.skillreward == SkillType.None)
                        {
                            sprite.transform.localPosition = Vector2.zero;
                        }
                    }
                }
            }
            else if (sprite.name.Equals("Trophy"))
            {
                // The trophy check runs whether or not the level is finished.
                if (!UserSettings.GetPerfectUnlocked(info.id))
                {
                    sprite.enabled = false;
                }
            }
        }
    }
}
