/*
 * Some tests read level and fighter data straight from LevelInfo, FighterInfo and UserSettings
 * without loading a scene. Others load a level or menu scene and check the camera, tower upgrades
 * or the level list. Some of them write to saved settings or PlayerPrefs before checking.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What a level's kind decides, and how a fighter's upgrades stack on its stats.</summary>
public class LevelRulesTests : GameTest
{
    [Theory]
    [InlineData(Level.Boss2, "General")]
    [InlineData(Level.Farming2, "Farming")]
    [InlineData(Level.TowerDefense2, "Tower Defense")]
    [InlineData(Level.Warloard2, "Warlord")]
    [InlineData(Level.Confrontation2, "Confrontation")]
    [InlineData(Level.Conquer2, "Conquer")]
    [InlineData(Level.Spider4, "Brute")]
    [InlineData(Level.Dota2, "DOTA")]
    [InlineData(Level.Human4, "Human")]
    public void EachLevelKindHasItsTitle(Level level, string title)
    {
        Assert.Equal(title, LevelInfo.GetLevelInfo(level).GetTitle());
    }

    [Fact]
    public void Spider1IsTheTutorialUntilTheHealerIsUnlocked()
    {
        Assert.True(LevelInfo.GetLevelInfo(Level.Spider1).IsTutorial());
        Assert.False(LevelInfo.GetLevelInfo(Level.Spider2).IsTutorial());

        // Saving the Healer unlock switches Spider1's tutorial off, so the tutorial check depends
        // on saved settings and not only on the level.
        UserSettings.SaveUnlockFighter(FighterType.Healer);

        Assert.False(LevelInfo.GetLevelInfo(Level.Spider1).IsTutorial());
    }

    [Fact]
    public void TowerDefenseTrophyAsksForLivesAndOthersForAllRounds()
    {
        Assert.Equal("Win with at least 2 Lifes left", LevelInfo.GetLevelInfo(Level.TowerDefense2).GetTrophyRequirements());
        Assert.Equal("Win all rounds", LevelInfo.GetLevelInfo(Level.Confrontation2).GetTrophyRequirements());
    }

    /// <summary>Holding the arrow keys moves the match camera until the level's bounds stop it.</summary>
    [Theory]
    [InlineData(Level.Human1, "Game", 5f, 5f, 2.5f)]
    [InlineData(Level.Dota1, "GameDota", 7f, 9f, 2.5f)]
    [InlineData(Level.Conquer1, "GameConquer", 5f, 7.9f, 2.5f)]
    [InlineData(Level.TowerDefense1, "GameTowerDefense", 5f, 5.5f, 4.25f)]
    public void TheMatchCameraStopsAtTheLevelsBounds(Level level, string scene, float maxX, float maxY, float size)
    {
        PlayLevel(level, scene);
        var camera = Camera.main;
        Assert.Equal(size, camera.orthographicSize);

        EngineHost.SetKey(KeyCode.RightArrow, true);
        EngineHost.SetKey(KeyCode.UpArrow, true);
        // Six seconds of holding both keys is enough to drive the camera into the top-right
        // bounds.
        Player.Wait(6);

        // The orthographic size is half the view height, and the half width is that times the
        // aspect ratio. On a 16:9 screen with size 2.5 that is about 4.44, so on Human1 the camera
        // stops near x = 5 − 4.44 = 0.56.
        var halfWidth = size * Screen.width / Screen.height;
        Assert.Equal(maxX - halfWidth, camera.transform.position.x, 3);
        Assert.Equal(maxY - size, camera.transform.position.y, 3);
    }

    [Fact]
    public void Dota2sEnemyTowers3To5StartWithTheTowersArrowUpgrade()
    {
        PlayLevel(Level.Dota2, "GameDota");

        // Enemy towers 3, 4 and 5 each carry DefenseArrowHit1's value as their arrow multiplier.
        foreach (var i in new[] { 3, 4, 5 })
            Assert.Equal(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArrowHit1).value,
                Player.Find("DefenseTowerEnemy" + i).GetComponent<DefenseTower>().arrowHitMultiplier);
    }

    [Fact]
    public void UpgradesStackOnEveryStatTheyRaise()
    {
        var info = FighterInfo.GetFighterInfoWithUpgrades(FighterType.Swordman, new List<UpgradeType>
        {
            UpgradeType.Sword3, UpgradeType.Armor3, UpgradeType.Health2, UpgradeType.Lifesteal1, UpgradeType.Killer2, UpgradeType.GoldenSword
        });
        // The stats are copied into plain numbers before the empty-list calls below, so those
        // calls cannot change what is asserted.
        var stats = (info.GetDamage(), info.GetArmor(), info.GetHealth(), info.GetLifesteal());
        var archer = FighterInfo.GetFighterInfoWithUpgrades(FighterType.Archer, new List<UpgradeType> { UpgradeType.ArrowHit1, UpgradeType.ArrowHit1 });
        var arrows = archer.GetHitmultiplier();
        foreach (var type in new[] { FighterType.Swordman, FighterType.Archer })
            FighterInfo.GetFighterInfoWithUpgrades(type, new List<UpgradeType>());

        // Swordman: damage 9 + 3 + 2 + 2, armor 2 + 3 + 2, health 25 + 10 + 2, lifesteal 0 + 2 + 2
        Assert.Equal((16f, 7f, 37f, 4f), stats);
        // Two ArrowHit1 upgrades give a multiplier of 2.
        Assert.Equal(2f, arrows);
    }

    [Fact]
    public void AFreshCallAfterAnUpgradedOneIsNotUpgraded()
    {
        var upgraded = FighterInfo.GetFighterInfoWithUpgrades(FighterType.Tank, new List<UpgradeType> { UpgradeType.Armor3 });

        var info = FighterInfo.GetFighterInfoWithUpgrades(FighterType.Tank, new List<UpgradeType>());

        Assert.Equal((3f, 3f, 55f, 0f), (info.GetDamage(), info.GetArmor(), info.GetHealth(), info.GetLifesteal()));
        // Tank armor 3 plus Armor3's 3 gives 6.
        Assert.Equal(6f, upgraded.GetArmor());   // the earlier holder keeps its own upgrades
    }

    [Fact]
    public void TheLevelListShowsATrophyByTheLevelsIdNotItsPlace()
    {
        // The level value 4 marks the legacy progress as reaching the fifth stage.
        PlayerPrefs.SetInt("Level", 4);   // the legacy progress: the first five stages, Human2 the fifth
        UserSettings.SetPerfectUnlocked(LevelInfo.GetLevelInfo(Level.Human2).id);

        Open("LevelMenuScene");

        var buttons = Player.Find("Content").transform;
        // Finds the one Image named TrophyImage under the button at that place. Single throws if
        // there is none or more than one.
        bool Trophy(int place) => buttons.GetChild(place).GetComponentsInChildren<UnityEngine.UI.Image>().Single(i => i.name == "TrophyImage").enabled;
        // The button at place 4 (Human2) shows the trophy and place 3 does not, so the trophy
        // follows the level's id.
        Assert.True(Trophy(4));
        Assert.False(Trophy(3));
    }
}
