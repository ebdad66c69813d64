/*
 * Plays the menus the way a player would: each test seeds saved progress through PlayerPrefs or
 * UserSettings, opens a scene with OpenMenu, then finds, clicks, taps, drags and presses keys on
 * UI objects by name through Player. Results are checked on two sides at once: in the saved values
 * read back through UserSettings or PlayerPrefs, and in the texts and the active scene the player
 * would see. Scene is read fresh after each action, so a click that loads another scene shows up
 * in the next assertion.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs J1-J9: the start, the hero menu, the skill menu, the level map and the level list, played as the player.</summary>
public class MenuJobTests : GameTest
{
    /// <summary>
    /// Reads the active scene on every access rather than caching it, because clicks in these tests
    /// load other scenes.
    /// </summary>
    private static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Every test opens its scene through this, so the 0.1 s wait always comes before the first
    /// lookup or assertion.
    /// </summary>
    private void OpenMenu(string scene)
    {
        Open(scene);
        Player.Wait(0.1f);
    }

    [Fact]
    public void J1_Start_FirstLaunchPlaysTutorial_LaterOpensHeroMenu()
    {
        // With nothing saved this is the first launch: the start goes to the Game scene, counts
        // one app open, stores the running version and logs the tutorial start.
        OpenMenu("StartScene");
        Assert.Equal("Game", Scene);
        Assert.Equal(1, UserSettings.GetAppOpenCounter());
        Assert.Equal(Application.version, PlayerPrefs.GetString("AppVersion"));
        Assert.Contains(Firebase.Analytics.FirebaseAnalytics.EventTutorialBegin, Firebase.Analytics.FirebaseAnalytics.Logged);

        // Saving a version other than the running one and starting again lands on the hero menu,
        // and the saved version is overwritten with Application.version.
        PlayerPrefs.SetString("AppVersion", "0.9");
        OpenMenu("StartScene");
        Assert.Equal("HeroMenuScene", Scene);
        Assert.Equal(Application.version, PlayerPrefs.GetString("AppVersion"));
    }

    [Fact]
    public void J2_HeroUpgrades_ConfirmPaysAndSavesLevel_MaxedAndPoorBuyNothing()
    {
        // Regeneration at level 4 is maxed, so its row has no buy button, while 150 coins cover
        // the 100-coin health upgrade.
        PlayerPrefs.SetInt("Coins", 150);
        PlayerPrefs.SetInt("HeroUpgradeRegenerationLevel", 4);
        OpenMenu("HeroMenuScene");
        Assert.Equal("150", Player.TextOf("CoinsText"));
        Assert.Equal("+200", Player.TextOf("UpgradeValueText#2"));
        Assert.Equal("100", Player.TextOf("UpgradeCostText#2"));
        Assert.Null(Player.Find("ButtonImage#4"));   // regeneration maxed: no buy parts

        Player.Click("ButtonImage#2");
        Assert.Equal("Increase health by 200 for 100 coins?", Player.TextOf("UpgradeDescriptionText"));
        Player.Click("UnlockUpgradeButton");
        // 150 − 100 = 50 coins are left; the health level and the extra health are saved together,
        // and the row's next value drops to +150.
        Assert.Equal(50, UserSettings.GetCoins());
        Assert.Equal(1, PlayerPrefs.GetInt("HeroUpgradeHealthLevel"));
        Assert.Equal(200, PlayerPrefs.GetInt("HeroExtraHealth"));
        Assert.Equal("50", Player.TextOf("CoinsText"));
        Assert.Equal("+150", Player.TextOf("UpgradeValueText#2"));
        Assert.Null(Player.Find("UnlockUpgradeDialog(Clone)"));

        // With 50 coins left, clicking again opens no dialog and leaves the coins as they were.
        Player.Click("ButtonImage#2");
        Assert.Null(Player.Find("UnlockUpgradeDialog(Clone)"));
        Assert.Equal(50, UserSettings.GetCoins());
    }

    [Fact]
    public void J3_SpecialUpgrades_InfoDialog_BuyPaysSavesAndShowsOwned()
    {
        // 250 coins pay the 200-coin War Wolf unlock and leave 50; the info dialog is opened and
        // closed first, and the buy still goes through after it.
        PlayerPrefs.SetInt("Coins", 250);
        OpenMenu("HeroMenuScene");
        Assert.Equal("War Wolf", Player.TextOf("UpgradeTitle#1"));
        Player.Click("SpecialInfoButton#1");
        Assert.Equal("War Wolf", Player.TextOf("FighterInfoText"));
        Player.Click("FighterInfoCloseButton");

        Player.Click("SpecialBuyButton#1");
        Assert.Equal("Unlock War Wolf for 200 coins?", Player.TextOf("UpgradeDescriptionText"));
        Player.Click("UnlockUpgradeButton");
        Assert.Equal(50, UserSettings.GetCoins());
        // The unlocked special list holds exactly War Wolf, and the row keeps its title after the
        // purchase.
        Assert.Equal(new[] { SpecialHeroUpgradeInfo.SpecialHeroUpgrade.WarWolf }, UserSettings.GetUnlockedSpecialUpgrades());
        Assert.Equal("War Wolf", Player.TextOf("UpgradeTitle#1"));
        Assert.False(Player.Click("SpecialBuyButton#1"));   // owned: no buy button left
        Assert.Equal(Color.white, Player.Find("SpecialBuyButton#1").GetComponent<Image>().color);   // nor a cost tint to colour it
    }

    [Fact]
    public void J4_Fighters_GridInfoAndUnlockForHundredCoins()
    {
        PlayerPrefs.SetInt("Coins", 150);
        // Saving only Archer, as an id followed by a bar, replaces the default starters, so
        // Pikeman and Swordman show as locked fighters.
        PlayerPrefs.SetString("UnlockedFigthers", (int)FighterType.Archer + "|");
        OpenMenu("HeroMenuScene");
        Assert.Equal("Archer", Player.TextOf("UnitTitle"));
        Assert.Equal(15, Player.Find("FighterGrid").transform.childCount);
        Assert.NotNull(Player.Find("LockedCostText#2"));     // Pikeman and Swordman carry a price...
        Assert.Null(Player.Find("LockedCostText#3"));        // ...reward-only fighters do not

        // The first locked button belongs to Pikeman; the unlock costs 100, so 150 becomes 50, and
        // the newly unlocked fighter becomes the shown unit.
        Player.Click("LockedInfoButton#1");
        Assert.Equal("Pikeman", Player.TextOf("FighterInfoText"));
        Player.Click("FighterInfoCloseButton");
        Player.Click("LockedBuyButton#1");
        Assert.Equal("Unlock Pikeman for 100 coins?", Player.TextOf("UnlockFigtherText"));
        Player.Click("UnlockButton");
        Assert.Equal(50, UserSettings.GetCoins());
        Assert.Contains(FighterType.Pikeman, UserSettings.GetUnlockedFighters());
        Assert.Equal("Pikeman", Player.TextOf("UnitTitle"));
    }

    [Fact]
    public void J5_SkillSlots_BuyExtraSlot_SlotOpensSkillMenu()
    {
        // The single starting slot shows Shield's first image from the UI folder, and the extra
        // slot is priced at 100.
        PlayerPrefs.SetInt("Coins", 300);
        OpenMenu("HeroMenuScene");
        Assert.Equal("UI/" + SkillInfo.GetSkillInfo(SkillType.Shield).GetImage(0), Player.Find("SkillButton(Clone)").GetComponent<Image>().sprite.name);
        Assert.Equal("100", Player.TextOf("SkillExtraButton(Clone)"));

        // Buying the slot takes 100 of the 300 coins, adds a second slot button and raises the
        // next slot's price to 200.
        Player.Click("SkillExtraButton(Clone)");
        Player.Click("UnlockSkillSlotButton");
        Assert.Equal(200, UserSettings.GetCoins());
        Assert.Equal(2, UserSettings.GetNumberOfSkills());
        Assert.NotNull(Player.Find("SkillButton(Clone)#2"));
        Assert.Equal("200", Player.TextOf("SkillExtraButton(Clone)"));

        // ChangeSkill holds the clicked slot's zero-based index, here 1 for the second slot, which
        // J7 fills.
        Player.Click("SkillButton(Clone)#2");
        Assert.Equal("SkillMenuScene", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("ChangeSkill"));
    }

    [Fact]
    public void J6_HeroMenuDialogs_WelcomeBackInfoCreditsPlayAndEscape()
    {
        // Day % 28 + 1 always differs from today's day (day 5 gives 6, day 28 gives 1, day 31
        // gives 4), so the welcome-back dialog appears and closing it grants 50 coins starting
        // from zero.
        PlayerPrefs.SetInt("LastOpenDay", DateTime.Now.Day % 28 + 1);
        OpenMenu("HeroMenuScene");
        Player.Click("WelcomeBackCloseButton");
        Assert.Equal(50, UserSettings.GetCoins());
        Assert.Equal("50", Player.TextOf("CoinsText"));

        Player.Click("CreditsButton");
        Assert.Equal(Application.version, Player.TextOf("VersionText"));
        // Rate and feedback record the links they open in Seen, which the next two assertions
        // search by prefix.
        Player.Click("RateButton");
        Player.Click("FeedbackButton");
        Assert.Contains(Seen, l => l.StartsWith("open url: https://play.google.com/"));
        Assert.Contains(Seen, l => l.StartsWith("open url: mailto:feedback@studio.example?subject=Feedback%20Ancient%20Genocide"));
        // Escape closes only the topmost dialog each time, first Info and then Credits; a third
        // press with no dialog open asks to quit.
        Player.Click("InfoButton");
        Player.Key(KeyCode.Escape);
        Assert.Null(Player.Find("InfoDialog(Clone)"));
        Assert.NotNull(Player.Find("CreditsDialog(Clone)"));
        Player.Key(KeyCode.Escape);
        Assert.Null(Player.Find("CreditsDialog(Clone)"));
        Assert.False(EngineHost.QuitRequested);
        Player.Key(KeyCode.Escape);
        Assert.True(EngineHost.QuitRequested);

        Player.Click("PlayButton");
        Assert.Equal("LevelMapScene", Scene);
    }

    [Fact]
    public void J7_SkillMenu_PickUnlockedSkillIntoSlot_EscapeGoesBack()
    {
        // Heal is unlocked and a second slot added; ChangeSkill 1 makes the menu fill slot index
        // 1.
        UserSettings.SaveUnlockSkill(SkillType.Heal);
        UserSettings.IncreaseSkillSlots();
        PlayerPrefs.SetInt("ChangeSkill", 1);
        OpenMenu("SkillMenuScene");
        // Of the twelve positions checked, ten hold empty placeholders, leaving the two unlocked
        // skills, Shield and Heal, as buttons.
        Assert.Equal(10, Enumerable.Range(1, 12).Count(i => Player.Find("SkillButtonEmpty(Clone)#" + i) != null));
        Assert.Equal(SkillInfo.GetSkillInfo(SkillType.Heal).name, Player.TextOf("SkillButton(Clone)#2"));
        Assert.False(Player.Click("SkillButton(Clone)#1"));   // Shield sits in slot 0 already

        // Picking Heal writes it to slot 1 and returns to the hero menu at once; Escape later goes
        // back the same way without choosing anything.
        Player.Click("SkillButton(Clone)#2");
        Assert.Equal(SkillType.Heal, UserSettings.GetSkill(1));
        Assert.Equal("HeroMenuScene", Scene);

        OpenMenu("SkillMenuScene");
        Player.Key(KeyCode.Escape);
        Assert.Equal("HeroMenuScene", Scene);
    }

    [Fact]
    public void J8_LevelMap_TapUnlockedNode_FightSavesEnemyAndLoadsModeScene()
    {
        // Winning Spider1, Human1 and Spider2 makes Boss1 tappable but not Human2.
        foreach (var won in new[] { Level.Spider1, Level.Human1, Level.Spider2 })
            UserSettings.SaveUnlockedLevel(LevelInfo.GetLevelInfo(won));
        OpenMenu("LevelMapScene");
        Player.Tap("Human2");                            // its path (Boss1) is not won yet
        Assert.Null(Player.Find("LevelDialog(Clone)"));

        // Tapping an open node shows its dialog and saves the map position; Escape then closes
        // only the dialog.
        Player.Tap("Boss1");
        Assert.Equal(LevelInfo.GetLevelInfo(Level.Boss1).GetTitle(), Player.TextOf("LevelDialogTitle"));
        Assert.Equal(new Vector2(-1.2f, 1.4f), UserSettings.GetLevelMapPosition());
        Player.Key(KeyCode.Escape);                      // closes the dialog, stays on the map
        Assert.Null(Player.Find("LevelDialog(Clone)"));
        Assert.Equal("LevelMapScene", Scene);

        var cam = Camera.main.transform;
        var x = cam.position.x;
        Player.Drag(-100, 0);                            // the finger's touch and the mouse both pan: 2 x 100 px x 0.1 x 0.05 s
        Assert.Equal(x + 1, cam.position.x, 3);
        Player.Drag(-1000, -2000);                       // stops at the map's top right corner
        // At the clamp x is 6 − 2 = 4 and y is 12.5 − 1920/1080 × 2 ≈ 8.944, and ending a drag
        // opens no dialog.
        Assert.Equal((6 - 2f, 12.5f - 1920 / 1080f * 2), (cam.position.x, cam.position.y));
        Assert.Null(Player.Find("LevelDialog(Clone)"));

        // The next tap comes after a 0.3 s wait; Fight then saves Boss1 as the enemy and loads the
        // boss scene.
        Player.Wait(0.3f);
        Player.Tap("Boss1");
        Player.Click("LevelDialogFightButton");
        Assert.Equal(Level.Boss1, UserSettings.GetEnemy());
        Assert.Equal("GameBoss", Scene);
    }

    [Fact]
    public void J9_LevelList_ButtonPerReachedStage_TapSavesEnemyAndLoadsScene()
    {
        // A legacy Level of 3 reaches four stages, buttons 1 to 4, the fourth being Boss1 in the
        // ladder order; stage 10 still shows as a locked button.
        PlayerPrefs.SetInt("Level", 3);
        OpenMenu("LevelMenuScene");
        Assert.NotNull(Player.Find("LevelButton(Clone)#4"));
        Assert.Null(Player.Find("LevelButton(Clone)#5"));
        Assert.NotNull(Player.Find("LevelButtonLocked(Clone)#10"));
        // Reads the boss button's texts by child name; a boss shows a reward of 100, while Spider2
        // at button 3 shows an empty one.
        var boss = Player.Find("LevelButton(Clone)#4").GetComponentsInChildren<Text>().ToDictionary(t => t.name, t => t.text);
        Assert.Equal("Boss", boss["RaceText"]);
        Assert.Equal("" + LevelInfo.GetLevelInfo(Level.Boss1).health, boss["HealthText"]);
        Assert.Equal("100", boss["RewardText"]);
        Assert.Equal("", Player.Find("LevelButton(Clone)#3").GetComponentsInChildren<Text>().First(t => t.name == "RewardText").text);

        Player.Click("LevelButton(Clone)#4");
        Assert.Equal(Level.Boss1, UserSettings.GetEnemy());
        Assert.Equal("GameBoss", Scene);
    }
}
