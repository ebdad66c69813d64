/*
 * Reads the unlocked levels once, initializes the linked hero node with whether the dependency is
 * among them, and tints the arrow otherwise.
 */
using UnityEngine;

public class LeveMenuArrow : MonoBehaviour
{
    public Level dependency;
    public LevelMenuHero hero;

    private void Start()
    {
        var unlocked = UserSettings.GetUnlockedLevels();
        hero.Init(unlocked.Contains(dependency));

        if (!unlocked.Contains(dependency))
        {
            Color highlightBack;
            ColorUtility.TryParseHtmlString("#636363FF", out highlightBack);
            GetComponent<SpriteRenderer>().color = highlightBack;
        }
    }
}
