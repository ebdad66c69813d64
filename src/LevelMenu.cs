/*
 * Builds a level-selection list when the scene starts. It walks a fixed, ordered list of levels
 * and clones either an unlocked or a locked button template into a layout container for each one.
 * Unlocked buttons are filled with a hero portrait, stats, a type label, enemy fighter and skill
 * icons, and reward markers. After building, the grid is scrolled so the current level's row sits
 * near the middle, and the header is shifted for the screen's unsafe top strip. Clicking a level
 * stores it as the enemy and loads a scene chosen by level kind, while Escape returns to the hero
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelMenu : MonoBehaviour
{
    /// <summary>
    /// Scene objects found by name in Start. LevelButton and LevelButtonLocked are cloned once per
    /// level, FigtherImage is cloned for every fighter and skill icon, and Content is the parent
    /// the clones are laid out under.
    /// </summary>
    private GameObject LevelButton;
    private GameObject LevelButtonLocked;
    private GameObject Content;
    private GameObject FigtherImage;

    private void Start()
    {
        LevelButton = GameObject.Find("LevelButton");
        LevelButtonLocked = GameObject.Find("LevelButtonLocked");
        Content = GameObject.Find("Content");
        FigtherImage = GameObject.Find("FigtherImage");

        // The list order sets each level's index i, which is compared with the saved current
        // level. For example, a current level of 2 unlocks Spider1, Human1 and Spider2 and locks
        // the other 11.
        List<Level> tutorialGameLevels = new List<Level>() {
            Level.Spider1,
            Level.Human1,
            Level.Spider2,
            Level.Boss1,
            Level.Human2,
            Level.Farming1,
            Level.Spider3,
            Level.Warloard1,
            Level.Human3,
            Level.Spider4,
            Level.Farming2,
            Level.Warloard2,
            Level.Human4,
            Level.Boss2
        };

        int currentLevel = UserSettings.GetCurrentLevel();
        for(int i=0; i < tutorialGameLevels.Count; i++) {
            Level lvl = tutorialGameLevels[i];
            // An index below the current level is a completed level. An index equal to it is the
            // next level to play, and only that one shows skill, fighter and money rewards.
            if(currentLevel >= i) {
                LevelInfo levelInfo = LevelInfo.GetLevelInfo(lvl);
                HeroInfo heroInfo = HeroInfo.GetHeroInfo(levelInfo.type);

                GameObject go = GameObject.Instantiate(LevelButton);
                go.transform.SetParent(Content.transform);
                go.transform.localScale = new Vector3(1, 1, 1);

                foreach(var image in go.GetComponentsInChildren<Image>()) {
                    if(image.name.Equals("HeroImage")) {
                        // LoadAll returns every sprite in the resource, and the first one becomes
                        // the portrait, scaled by the hero's imageScale.
                        image.sprite = Resources.LoadAll<Sprite>("Units/"+heroInfo.image)[0];
                        image.transform.localScale=new Vector3(heroInfo.imageScale, heroInfo.imageScale, heroInfo.imageScale);
                    } else if(image.name.Equals("TrophyImage")) {
                        // Farming levels never show the trophy. Other levels show it only when the
                        // perfect flag for this level id is set.
                        if(levelInfo.IsFarmingLevel())
                            image.enabled = false;
                        else 
                            image.enabled = UserSettings.GetPerfectUnlocked(levelInfo.id);
                    } else if(image.name.Equals("SkillRewardImage")) {
                        // A None reward hides the icon even on the current level.
                        if(currentLevel == i ) {
                            if(levelInfo.skillreward==SkillType.None) {
                                image.enabled = false;
                            } else {
                                SkillInfo skillInfo = SkillInfo.GetSkillInfo(levelInfo.skillreward);
                                image.sprite = Resources.Load<Sprite>("UI/"+skillInfo.images[0]);
                            }
                        } else {
                            image.enabled = false;
                        }
                    } else if(image.name.Equals("FighterRewardImage")) {
                        if(currentLevel == i ) {
                            if(levelInfo.unitReward==FighterType.None) {
                                image.enabled = false;
                            } else {
                                FighterInfo fighterInfo = FighterInfo.GetFighterInfo(levelInfo.unitReward);
                                image.sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
                            }
                        } else {
                            image.enabled = false;
                        }
                    } else if(image.name.Equals("MoneyRewardImage")) {
                        // Only the current level keeps the money icon as the template has it.
                        if(currentLevel != i ) {
                            image.enabled = false;
                        }
                    } 
                }

                foreach(var text in go.GetComponentsInChildren<Text>()) {
                    if(text.name.Equals("RewardText")) {
                        // Completed levels blank the reward text, while the current level keeps
                        // the template's text.
                        if(currentLevel > i) {
                            text.text = string.Empty;
                        }
                    } else if(text.name.Equals("DamageText")) {
                        text.text = levelInfo.damage+string.Empty;
                    } else if(text.name.Equals("HealthText")) {
                        text.text = levelInfo.health+string.Empty;
                    } else if(text.name.Equals("RegenText")) {
                        text.text = levelInfo.regen+string.Empty;
                    } else if(text.name.Equals("RaceText")) {
                        // The checks run in this order, so a level matching several kinds gets the
                        // first label. Of the remaining levels, the four Spider levels read Brute
                        // and all others read Human.
                        if(levelInfo.IsBossLevel())
                            text.text = "Boss";
                        else if(levelInfo.IsFarmingLevel())
                            text.text = "Farming";
                        else if(levelInfo.IsWarlordLevel())
                            text.text = "Warlord";
                        else if(levelInfo.lvl == Level.Spider1 || levelInfo.lvl == Level.Spider2 || levelInfo.lvl == Level.Spider3 || levelInfo.lvl == Level.Spider4)
                            text.text = "Brute";
                        else
                            text.text = "Human";
                    }
                }

                // Child 5 of the button holds the details panel. For completed levels it is moved
                // to y 30.
                if(currentLevel > i) {
                    go.transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 30);
                }

                // There are always five fighter slots. Slots past the end of the level's fighter
                // list get the fixed preview sprite at index 25.
                for(int k=0; k< 5; k++) {
                    GameObject fighterImage = GameObject.Instantiate(FigtherImage);
                    fighterImage.transform.SetParent(go.transform.GetChild(5).GetChild(4).transform);
                    fighterImage.transform.localScale = new Vector3(1, 1, 1);

                    if(k < levelInfo.figthers.Count) {
                        FighterType fighter = levelInfo.figthers[k]; 
                        FighterInfo fighterInfo = FighterInfo.GetFighterInfo(fighter);
                        fighterImage.GetComponent<Image>().sprite=Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
                    } else {
                        fighterImage.GetComponent<Image>().sprite=Resources.LoadAll<Sprite>("Units/preview")[25];
                    }
                }

                // Skills are added last to first, so the layout shows them in reverse list order.
                for(int k=levelInfo.skills.Count-1; k >=0; k--) {
                    GameObject skillImage = GameObject.Instantiate(FigtherImage);
                    skillImage.transform.SetParent(go.transform.GetChild(5).GetChild(5).transform);
                    skillImage.transform.localScale = new Vector3(1, 1, 1);

                    SkillType skillType = levelInfo.skills[k]; 
                    SkillInfo skillInfo = SkillInfo.GetSkillInfo(skillType);
                    skillImage.GetComponent<Image>().sprite=Resources.Load<Sprite>("UI/"+skillInfo.images[0]);
                }

                // levelInfo is declared inside the loop body, so each lambda captures its own
                // level rather than the last one.
                go.GetComponentInChildren<Button>().onClick.AddListener(()=>OnClickLevelButton(levelInfo));
            } else {
                GameObject go = GameObject.Instantiate(LevelButtonLocked);
                go.transform.SetParent(Content.transform);

                go.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        ScrollToCurrentLevel(currentLevel);

        FixNotch();
    }

    private void FixNotch() {
        var scaleFactor = GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor;
        // Takes 20% of the strip above the safe area and converts it from pixels to canvas units.
        // For example, height 2400, safe yMax 2300 and scale factor 2 give 100 / 2 * 0.2 = 10, so
        // the title grows by 10 and the scroll view moves down by 10.
        var notch = (Screen.height - Screen.safeArea.yMax) / scaleFactor * 0.2f;

        var title = GameObject.Find("TitleImage").GetComponent<RectTransform>();
        title.sizeDelta += Vector2.up * notch;
        var scrollView = GameObject.Find("ScrollView").GetComponent<RectTransform>();
        scrollView.anchoredPosition += Vector2.down * notch;
    }

    private void ScrollToCurrentLevel(int currentLevel) {
        var canvas = GameObject.Find("Canvas");

        var grid = Content.GetComponent<GridLayoutGroup>();
        // Screen width is converted to canvas units by dividing by the canvas scale, then reduced
        // by 37.
        var usableWidth = Screen.width / canvas.GetComponent<RectTransform>().localScale.x - 37;

        // Example: a usable width of 1000 and a cell width of 300 give 3 cells per row. A current
        // level of 7 then falls in row 2, so the offset starts at 2 cell heights plus the top
        // padding.
        var cellsPerRow = (int)System.Math.Floor(usableWidth / grid.cellSize.x);
        var rowBeforeCurrentLevel = (int)System.Math.Floor(currentLevel / (float)cellsPerRow);

        var offset = rowBeforeCurrentLevel * grid.cellSize.y + grid.padding.top;
        var contentHeight = Content.transform.parent.GetComponent<RectTransform>().rect.size.y;
        // Half of the viewport height left over after one row. Subtracting it centres the current
        // row, and when the viewport is shorter than a cell no centring is applied.
        var maxOffset = (contentHeight - grid.cellSize.y) / 2;
        if(maxOffset > 0) {
            offset = offset - maxOffset;
        }

        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, offset);
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            CloseScene();
        }
    }

    private void CloseScene() {
        // LoadScene finishes on the next frame, so ClickSound below still runs in this scene.
        SceneManager.LoadScene("HeroMenuScene");

        ClickSound();
    }

    private void OnClickLevelButton(LevelInfo info) {
        // Stores the chosen level before the next scene loads.
        UserSettings.SetEnemy(info);
        ScrollContent.ClearData();
        // Farming is checked first, then boss, then warlord, and any other level loads the plain
        // Game scene.
        if(info.IsFarmingLevel()) {
            SceneManager.LoadScene("GameFarming");
        } else if(info.IsBossLevel()) {
            SceneManager.LoadScene("GameBoss");
        } else if(info.IsWarlordLevel()) {
            SceneManager.LoadScene("GameWarlord");
        } else {
            SceneManager.LoadScene("Game");
        }

        ClickSound();
    }

    private void ClickSound() {
        // Uses the AudioSource on the LevelButton template, so that object must have one.
        this.LevelButton.GetComponent<AudioSource>().Play();
    }
}
