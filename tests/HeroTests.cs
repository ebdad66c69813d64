/*
 * The hero is taken from the GameScript on the "Main Camera" object. Each timer is driven by
 * calling HeroUpdate with explicit time steps in seconds instead of running frames, so boundaries
 * such as 4.9 s against 5.5 s can be tested exactly. Kill and dialog results are also read from UI
 * text found by object name.
 */
using UnityEngine;
using Xunit;

/// <summary>The heroes' timers (gold, regeneration) and their level by kills, in a match.</summary>
public class HeroTests : GameTest
{
    private static GameScript Game => Player.Find("Main Camera").GetComponent<GameScript>();

    [Fact]
    public void ThePlayerHeroEarnsACoinEveryFiveSeconds()
    {
        PlayLevel(Level.Human1);
        var hero = Game.heroPlayer;
        var gold = hero.gold;

        hero.HeroUpdate(4.9f);
        Assert.Equal(gold, hero.gold);
        hero.HeroUpdate(0.6f);
        Assert.Equal(gold + 1, hero.gold);
        // 9.8 s fed so far, still short of the second coin.
        hero.HeroUpdate(4.3f);
        Assert.Equal(gold + 1, hero.gold);
        hero.HeroUpdate(0.3f);   // 10.1 s: the late first coin does not delay the second
        Assert.Equal(gold + 2, hero.gold);
        // The gold counter shows the bare number, with no prefix or formatting.
        Assert.Equal("" + (gold + 2), Player.TextOf("GoldCountText"));
    }

    [Fact]
    public void TheEnemyHerosCoinIntervalFollowsTheLevel()
    {
        PlayLevel(Level.Spider4);
        var hero = Game.heroEnemy;
        var gold = hero.gold;

        // On this level coins arrive at 5 s and at 7.5 s of fed time, but not at 7.4 s.
        hero.HeroUpdate(5f);
        Assert.Equal(gold + 1, hero.gold);
        hero.HeroUpdate(2.4f);
        Assert.Equal(gold + 1, hero.gold);
        hero.HeroUpdate(0.1f);
        Assert.Equal(gold + 2, hero.gold);
    }

    [Fact]
    public void HeroesEarnNoGoldOnFarmingLevels()
    {
        PlayLevel(Level.Farming1, "GameFarming");
        var hero = Game.heroPlayer;
        var gold = hero.gold;

        // At the player's usual rate, 11 s would have earned two coins.
        hero.HeroUpdate(11f);

        Assert.Equal(gold, hero.gold);
    }

    [Fact]
    public void AHeroHealsItselfAndItsTowersEveryOneAndAHalfSeconds()
    {
        PlayLevel(Level.Boss2, "GameBoss");
        var hero = Game.heroEnemy;
        var tower = Player.Find("DefenseTowerEnemy1").GetComponent<DefenseTower>();
        // Both are damaged first so that healing has room to show.
        hero.TakeDamage(100, false, 0);
        tower.TakeDamage(100, false, 0);
        var (heroHealth, towerHealth) = (hero.health, tower.health);

        // The first heal comes between 0.95 s and 1.05 s.
        hero.HeroUpdate(0.95f);
        Assert.Equal(heroHealth, hero.health);
        hero.HeroUpdate(0.1f);
        Assert.Equal(heroHealth + 3, hero.health);
        Assert.Equal(towerHealth + 3, tower.health);
        // The second heal lands at 2.55 s, which is 1.5 s after the first at 1.05 s. This timer
        // therefore counts from the last heal, unlike the gold timer.
        hero.HeroUpdate(1.4f);
        Assert.Equal(heroHealth + 3, hero.health);
        hero.HeroUpdate(0.1f);
        Assert.Equal(heroHealth + 6, hero.health);
    }

    [Fact]
    public void TheHeroLevelsUpAt25And75Kills()
    {
        PlayLevel(Level.Human1);
        var hero = Game.heroPlayer;

        // The 24th kill is still level 0, the 25th gives level 1, and 80 kills pass 75 for level
        // 2.
        for (var i = 0; i < 24; i++) hero.IncreaseKill();
        Assert.Equal(0, hero.skillLevel);
        hero.IncreaseKill();
        Assert.Equal(1, hero.skillLevel);
        Assert.Equal("Hero leveled up +1", Player.TextOf("NotificationBox"));
        for (var i = 25; i < 80; i++) hero.IncreaseKill();
        Assert.Equal(2, hero.skillLevel);
    }

    [Fact]
    public void AMaxedHerosDialogShowsItsKillsWithoutATarget()
    {
        PlayLevel(Level.Human1);
        for (var i = 0; i < 80; i++) Game.heroPlayer.IncreaseKill();

        // With 80 kills, which is past the last level, the dialog opened from "CampFire0" shows
        // only the kill count.
        Player.Tap("CampFire0");

        Assert.Equal("Kills: 80", Player.TextOf("SkillKills"));
    }
}
