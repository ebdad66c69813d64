/*
 * Each test loads a level with PlayLevel and places fighters with Spawn (type, side, x, y,
 * optional upgrades). It then either calls combat methods directly or advances the match with
 * Player.Frame and Player.Wait. It checks health, armor, kill counts and animator triggers. Sides
 * 0 and 1 are opponents here, since a side-0 Kingsguard hits a side-1 Tank.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Damage, armor, critical hits and kills between real fighters of a match.</summary>
public class CombatTests : GameTest
{
    /// <summary>
    /// The manager is looked up by object name on every access, so it always belongs to the level
    /// the current test loaded.
    /// </summary>
    private static InstanceManager Instances => Player.Find("InstanceManager").GetComponent<InstanceManager>();

    [Fact]
    public void ArmorTakesOffDamageUnlessTheHitIgnoresIt()
    {
        PlayLevel(Level.Human1);
        var swordman = Spawn(FighterType.Swordman, 1, 2.5f, 0);   // health 25, armor 2

        // With armor ignored: 25 − (5 − 2) = 22, then 22 − 5 = 17. A hit of 2 against armor 2
        // leaves health at 17. It also returns false, which means the return value does not simply
        // say whether health dropped.
        swordman.TakeDamage(5, false, 0);
        Assert.Equal(22, swordman.health);
        swordman.TakeDamage(5, true, 0);
        Assert.Equal(17, swordman.health);
        Assert.False(swordman.TakeDamage(2, false, 0));
        Assert.Equal(17, swordman.health);
    }

    [Fact]
    public void OnlyTheKillingHitCountsAndTheDeadLeaveTheField()
    {
        PlayLevel(Level.Human1);
        var pikeman = Spawn(FighterType.Pikeman, 1, 2.5f, 0);

        // Pikeman health 20 and armor 1, so 30 − 1 = 29 kills it and the call returns true. The
        // second hit lands on a fighter that is already dead, so it returns false.
        Assert.True(pikeman.TakeDamage(30, false, 0));
        Assert.False(pikeman.TakeDamage(30, false, 0));
        // Removal happens later in the match, so one second is waited before the checks. A
        // destroyed object then converts to false, as Unity objects do.
        Player.Wait(1);

        Assert.DoesNotContain(pikeman, Instances.fighters);
        Assert.False(pikeman);
    }

    [Fact]
    public void EveryFourthHitOfACriticalSwordIsDoubled()
    {
        PlayLevel(Level.Human1);
        Spawn(FighterType.Kingsguard, 0, 2.5f, -0.5f, UpgradeType.CriticalSword1);   // damage 11
        var tank = Spawn(FighterType.Tank, 1, 2.5f, -0.2f);                              // health 55, armor 3

        var hits = new List<float>();
        // Each frame, any drop in the tank's health is recorded as one hit. The loop stops after
        // four hits, or after 10 s of level time so the test cannot hang.
        for (var last = tank.health; hits.Count < 4 && Time.timeSinceLevelLoad < 10; Player.Frame())
        {
            if (tank.health < last) hits.Add(last - tank.health);
            last = tank.health;
        }

        // Each normal hit does 11 − 3 = 8. The fourth does 22 − 3 = 19, so the doubling is applied
        // before armor is taken off.
        Assert.Equal(new[] { 8f, 8f, 8f, 19f }, hits);
    }

    [Fact]
    public void AFighterKilledMidSwingNeitherHitsNorWalksOn()
    {
        PlayLevel(Level.Human1);
        var swordman = Spawn(FighterType.Swordman, 0, 2.5f, -0.5f);
        var tank = Spawn(FighterType.Tank, 1, 2.5f, -0.2f);
        var animator = swordman.GetComponent<Animator>();
        while (animator.lastTrigger != Misc.AnimatorUtils.ID_FIGHT && Time.timeSinceLevelLoad < 10) Player.Frame();

        // The tank's health is read right after the kill, so any hit the swing still delivered
        // would show as a drop during the wait.
        swordman.TakeDamage(100, true, 1);   // killed while its swing winds up
        var health = tank.health;
        Player.Wait(1);

        Assert.Equal(health, tank.health);
        Assert.Equal(Misc.AnimatorUtils.ID_DIE, animator.lastTrigger);
    }

    [Fact]
    public void ABalistaBoltFliesThroughItsOwnSide()
    {
        PlayLevel(Level.Boss2, "GameBoss");
        var tower = Player.Find("DefenseTowerPlayer1").GetComponent<DefenseTower>();
        // The balista sits 0.6 below the tower and the pikeman 0.6 above it, so the bolt's
        // straight path crosses the player's tower.
        var balista = Spawn(FighterType.Balista, 0, tower.transform.position.x, tower.transform.position.y - 0.6f);
        var pikeman = Spawn(FighterType.Pikeman, 1, tower.transform.position.x, tower.transform.position.y + 0.6f);   // health 20, armor 1

        BalistaArrowScript.GetInstance(balista, pikeman, 9);   // the bolt passes the player's own tower
        Player.Wait(0.5f);

        // A bolt of 9 against armor 1 takes 8 off the pikeman's 20.
        Assert.Equal(20 - 8, pikeman.health);
    }

    [Fact]
    public void KillsRaiseThePlatoosKillerRank()
    {
        PlayLevel(Level.Human1);
        var platoo = Player.Find("Mid1").GetComponent<Platoo>();
        platoo.SetUnit(FighterType.Swordman);

        // Ten kills reach the first rank and post a notification naming the unit.
        for (var i = 0; i < 10; i++) platoo.IncreaseKills();
        Assert.Contains(UpgradeType.Killer1, platoo.upgrades);
        Assert.Equal("Swordman: Killer +1", Player.TextOf("NotificationBox"));

        for (var i = 10; i < 30; i++) platoo.IncreaseKills();
        // After 30 kills only Killer2 is held, so a new rank replaces the lower one rather than
        // adding to it. The Where filter relies on Killer1 to Killer3 being adjacent in the enum.
        Assert.Equal(new[] { UpgradeType.Killer2 }, platoo.upgrades.Where(u => u >= UpgradeType.Killer1 && u <= UpgradeType.Killer3));
    }

    [Fact]
    public void HealthBoughtForAFullTowerFillsTheNewMaximum()
    {
        PlayLevel(Level.Boss2, "GameBoss");
        var tower = Player.Find("DefenseTowerPlayer1").GetComponent<DefenseTower>();

        // The tower starts at full health, so the bought health must raise both the maximum and
        // the current value to 450.
        tower.AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseHealth1));

        Assert.Equal(450, tower.maxHealth);
        Assert.Equal(450, tower.health);
    }

    [Fact]
    public void ALightningKillCountsForATowerAsItsArrowsDo()
    {
        PlayLevel(Level.Boss2, "GameBoss");
        var tower = Player.Find("DefenseTowerPlayer1").GetComponent<DefenseTower>();
        var pikeman = Spawn(FighterType.Pikeman, 1, 0, 0);

        LightingBoltScript.GetInstance(tower, Instances, 100, 0, 0, false, tower.transform.position, pikeman, new List<string>());
        Player.Wait(0.5f);

        Assert.Equal(1, tower.kills);
    }

    [Fact]
    public void AShieldHoldsItsArmorForFourSeconds()
    {
        PlayLevel(Level.Human1);
        var swordman = Spawn(FighterType.Swordman, 1, 2.5f, 0);   // armor 2

        // A shield of 3 lifts armor from 2 to 5. The checks at 3.8 s and 4.2 s bracket the moment
        // it ends.
        ShieldScript.GetInstance(3, swordman.transform, swordman);
        Player.Wait(3.8f);
        Assert.Equal(5, swordman.armor);
        Player.Wait(0.4f);
        Assert.Equal(2, swordman.armor);
    }
}
