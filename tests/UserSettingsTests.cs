/*
 * Checks UserSettings directly, without any scene: each test starts from empty saved prefs, so its
 * first assertions show the defaults, then it saves something and reads it back. Repeated saves
 * and repeated reads check that lists keep each entry once and that the legacy level migration
 * adds nothing a second time.
 */
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

/// <summary>The saved progress: unlocked lists, the legacy level migration, skill slots, coins, enemy, version.</summary>
public class UserSettingsTests : GameTest
{
    [Fact]
    public void FightersStartWithTheThreeStartersAndAnUnlockIsSavedOnce()
    {
        Assert.Equal(new[] { FighterType.Pikeman, FighterType.Swordman, FighterType.Archer }, UserSettings.GetUnlockedFighters());

        // Saving Healer twice appends it once, after the starters, in save order.
        UserSettings.SaveUnlockFighter(FighterType.Healer);
        UserSettings.SaveUnlockFighter(FighterType.Healer);

        Assert.Equal(new[] { FighterType.Pikeman, FighterType.Swordman, FighterType.Archer, FighterType.Healer },
            UserSettings.GetUnlockedFighters());
    }

    [Fact]
    public void ASavedNoneFighterIsDropped()
    {
        // Saving None leaves the read list at the three starters.
        UserSettings.SaveUnlockFighter(FighterType.None);

        Assert.Equal(new[] { FighterType.Pikeman, FighterType.Swordman, FighterType.Archer }, UserSettings.GetUnlockedFighters());
    }

    [Fact]
    public void SkillsStartWithShieldAndAnUnlockIsSavedOnce()
    {
        Assert.Equal(new[] { SkillType.Shield }, UserSettings.GetUnlockedSkills());

        UserSettings.SaveUnlockSkill(SkillType.Fire);
        UserSettings.SaveUnlockSkill(SkillType.Fire);

        Assert.Equal(new[] { SkillType.Shield, SkillType.Fire }, UserSettings.GetUnlockedSkills());
    }

    [Fact]
    public void LegacyLevelIndexUnlocksTheLadderInLevelMenusOrderOnce()
    {
        // A legacy Level of 14 unlocks the first fourteen ladder levels in order; the second read
        // returns the same list.
        PlayerPrefs.SetInt("Level", 14);
        var ladder = new[]   // LevelMenu's order
        {
            Level.Spider1, Level.Human1, Level.Spider2, Level.Boss1, Level.Human2, Level.Farming1, Level.Spider3,
            Level.Warloard1, Level.Human3, Level.Spider4, Level.Farming2, Level.Warloard2, Level.Human4, Level.Boss2
        };

        Assert.Equal(ladder, UserSettings.GetUnlockedLevels());
        Assert.Equal(ladder, UserSettings.GetUnlockedLevels());
    }

    [Fact]
    public void AFreshInstallUnlocksNoLevelAndKeepsAWinOnce()
    {
        Assert.Empty(UserSettings.GetUnlockedLevels());

        UserSettings.SaveUnlockedLevel(LevelInfo.GetLevelInfo(Level.Human1));
        UserSettings.SaveUnlockedLevel(LevelInfo.GetLevelInfo(Level.Human1));

        Assert.Equal(new[] { Level.Human1 }, UserSettings.GetUnlockedLevels());
    }

    [Fact]
    public void SkillSlotsHoldTheirSkillsAndSkipEmptyOnes()
    {
        // One slot holds Shield at the start; two increases make three slots, and slot 1, never
        // set, reads None and is left out of the selected list.
        Assert.Equal(new[] { SkillType.Shield }, UserSettings.GetSelectedSkills());

        UserSettings.IncreaseSkillSlots();
        UserSettings.IncreaseSkillSlots();
        UserSettings.SetSkill(2, SkillType.Fire);

        Assert.Equal(3, UserSettings.GetNumberOfSkills());
        Assert.Equal(SkillType.None, UserSettings.GetSkill(1));
        Assert.Equal(new[] { SkillType.Shield, SkillType.Fire }, UserSettings.GetSelectedSkills());
    }

    [Fact]
    public void CoinsAddUpAndEachChangeIsLogged()
    {
        // A CostTint on a new object is passed as the host; 120 − 100 = 20, the earn log carries
        // the amount and the spend log the item name.
        var host = new GameObject("Shop").AddComponent<CostTint>();

        UserSettings.AddCoins(120, host);
        UserSettings.RemoveCoins(100, "Healer", host);

        Assert.Equal(20, UserSettings.GetCoins());
        Assert.Contains(FirebaseAnalytics.Logged, l => l.StartsWith(FirebaseAnalytics.EventEarnVirtualCurrency) && l.Contains("120"));
        Assert.Contains(FirebaseAnalytics.Logged, l => l.StartsWith(FirebaseAnalytics.EventSpendVirtualCurrency) && l.Contains("Healer"));
    }

    [Fact]
    public void TheEnemyLevelDefaultsToTheTutorialAndComesBackAsSaved()
    {
        // With nothing saved the enemy is the tutorial's Spider1.
        Assert.Equal(Level.Spider1, UserSettings.GetEnemy());

        UserSettings.SetEnemy(LevelInfo.GetLevelInfo(Level.Dota2));

        Assert.Equal(Level.Dota2, UserSettings.GetEnemy());
    }

    [Fact]
    public void IsNewVersionOnlyWhenTheSavedVersionDiffers()
    {
        // The test changes Application.version, so finally restores it for the tests that follow.
        var running = Application.version;
        try
        {
            UserSettings.SaveNewVersion();
            Assert.False(UserSettings.IsNewVersion());

            Application.version = running + ".1";
            Assert.True(UserSettings.IsNewVersion());
        }
        finally
        {
            Application.version = running;
        }
    }

    [Fact]
    public void ALastVisitOnAnotherDayCountsOnce()
    {
        // On a fresh install the check returns false; another saved day counts once, and a second
        // check returns false.
        Assert.False(UserSettings.CheckLastVisit());

        PlayerPrefs.SetInt("LastOpenDay", System.DateTime.Now.Day % 28 + 1);

        Assert.True(UserSettings.CheckLastVisit());
        Assert.False(UserSettings.CheckLastVisit());
    }
}
