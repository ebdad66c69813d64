/*
 * Checks payouts and end rules by reaching states directly: tests set fields such as roundCounter
 * and Lifes, deal lethal damage with TakeDamage, call StartNextRound or SetGameOver, and let
 * Player.Wait run the frames that follow. Kill and PlayRoundWithOnly are the shared shortcuts: one
 * ends the match through a hero's death, the other plays a round with a single fighter. Coins are
 * read back from UserSettings, so a later check in the same test sees what earlier steps already
 * saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A match's rules: round coins, the game-over rewards and dialog, tower-defense lives and creeps, farm income.</summary>
public class MatchRulesTests : GameTest
{
    /// <summary>
    /// Found by the camera object's name on every access, so it follows scene reloads.
    /// </summary>
    private static GameScript Game => Player.Find("Main Camera").GetComponent<GameScript>();
    private static InstanceManager Instances => Player.Find("InstanceManager").GetComponent<InstanceManager>();

    /// <summary>Kills a hero as a last hit would and runs the frames of its death, which end the match.</summary>
    private static void Kill(Hero hero)
    {
        // Deals damage equal to the current health, credited to the other team: 1 - team maps 0 to
        // 1 and 1 to 0.
        hero.TakeDamage(hero.health, true, 1 - hero.team);
        Player.Wait(3);
    }

    /// <summary>Plays a round in which a swordman of the named platoo fights alone and falls.</summary>
    private static void PlayRoundWithOnly(string platoo)
    {
        // Every platoo is emptied first, so the round holds exactly one fighter, as Single below
        // requires.
        foreach (var p in Instances.platoos) p.RemoveUnit();
        Player.Find(platoo).GetComponent<Platoo>().SetUnit(FighterType.Swordman);
        Game.StartNextRound();
        Player.Wait(0.2f);
        var fighter = Instances.fighters.Single();
        // 100 damage from the other team kills the lone fighter, and the second that follows lets
        // the round end.
        fighter.TakeDamage(100, true, 1 - fighter.team);
        Player.Wait(1);
    }

    [Theory]
    [InlineData(4, 1)]
    [InlineData(5, 2)]
    [InlineData(10, 3)]
    [InlineData(20, 4)]
    public void AWonRoundPaysCoinsByItsNumber(int round, int coins)
    {
        PlayLevel(Level.Human1);
        // roundCounter holds the last finished round, so round - 1 makes the played round number
        // round: for round 5 the counter is set to 4 and the win pays 2 coins.
        Game.roundCounter = round - 1;
        var gold = Game.heroPlayer.gold;

        PlayRoundWithOnly("Mid1");

        Assert.Equal(gold + coins, Game.heroPlayer.gold);
        Assert.Equal("You won the round +" + coins, Player.TextOf("NotificationBox"));
    }

    [Fact]
    public void ALostRoundCostsThePerfectWinBonus()
    {
        PlayLevel(Level.Human1);
        // With only EnemyMid1 filled, the round is lost.
        PlayRoundWithOnly("EnemyMid1");
        Assert.Equal("You lost the round", Player.TextOf("NotificationBox"));

        Kill(Game.heroEnemy);

        // The win then pays 100, not the 150 that a run without a lost round pays in the next
        // test.
        Assert.Equal(100, UserSettings.GetCoins());
        Assert.Null(Player.Find("GameOverTrophyText"));
    }

    [Fact]
    public void TheLevelRewardAndThePerfectBonusArePaidOnlyOnce()
    {
        PlayLevel(Level.Human1);
        Kill(Game.heroEnemy);
        Assert.Equal(150, UserSettings.GetCoins());
        Assert.Equal("+50", Player.TextOf("RewardLevelUnlockedText"));
        Assert.Contains(Level.Human1, UserSettings.GetUnlockedLevels());

        // Winning the same level again leaves coins at 150 and shows no reward object.
        PlayLevel(Level.Human1);
        Kill(Game.heroEnemy);
        Assert.Equal(150, UserSettings.GetCoins());
        Assert.Null(Player.Find("GameoverRewardGameObject"));
    }

    [Fact]
    public void ALostMatchPaysNothing()
    {
        PlayLevel(Level.Human1);
        // The player's hero dies, so the match is lost: no coins and no unlocked level.
        Kill(Game.heroPlayer);

        Assert.Equal("You lost", Player.TextOf("GameoverTitleText"));
        Assert.Equal(0, UserSettings.GetCoins());
        Assert.Empty(UserSettings.GetUnlockedLevels());
    }

    /// <summary>TowerDefenseGame ends a won match with SetGameOver after the last wave.</summary>
    [Theory]
    [InlineData(2, "You finished the game with at least 2 lifes left and earn 50 extra coins", 150)]
    [InlineData(1, null, 100)]
    public void APerfectTowerDefense2WinNeedsTwoLivesLeft(int lives, string trophyText, int coins)
    {
        PlayLevel(Level.TowerDefense2, "GameTowerDefense");
        // Lives left at game over decide the trophy: 2 gives it plus 150 coins, 1 gives no trophy
        // and 100 coins.
        Game.Lifes = lives;

        Game.SetGameOver(GameScript.PLAYER_TEAM);
        Player.Frame();

        Assert.Equal(trophyText, Player.TextOf("GameOverTrophyText"));
        Assert.Equal(coins, UserSettings.GetCoins());
    }

    [Fact]
    public void APerfectConfrontation1ShowsItsOwnTrophyOnTheMapNotConfrontation2s()
    {
        PlayLevel(Level.Confrontation1, "GameConfrontation");
        Kill(Game.heroEnemy);

        // The level map shows a Trophy sprite under each level node; Single fails if a node has
        // none or several.
        Open("LevelMapScene");

        bool Trophy(string node) => Player.Find(node).GetComponentsInChildren<SpriteRenderer>().Single(s => s.name == "Trophy").enabled;
        Assert.True(Trophy("Confrontation1"));
        Assert.False(Trophy("Confrontation2"));
    }

    [Fact]
    public void TheGameOverTimeShowsWholeMinutesAndSeconds()
    {
        PlayLevel(Level.Human1);
        Player.Wait(88);
        Kill(Game.heroEnemy);   // the match ends about 90.5 s after it started

        // About 90.5 seconds shows as 01:30: whole minutes, then the remaining whole seconds, with
        // the half second dropped.
        Assert.Equal("Time: 01:30", Player.TextOf("GameOverStatsTimeText"));
    }

    [Theory]
    [InlineData(Level.TowerDefense1, "9", null)]
    [InlineData(Level.TowerDefense2, "0", "You lost")]
    public void ACreepReachingTheEndCostsALifeAndTheLastOneLoses(Level level, string hearts, string title)
    {
        PlayLevel(level, "GameTowerDefense");
        // Lives are read before the round; frames then run until they drop or 60 seconds have
        // passed since the level loaded.
        var lives = Game.Lifes;

        Player.Wait(1.5f);   // the fight button fades in
        Player.Click("FightButton");
        while (Game.Lifes == lives && Time.timeSinceLevelLoad < 60) Player.Frame();

        // TowerDefense1 goes from 10 hearts to 9, while TowerDefense2 drops to 0 and shows "You
        // lost". A null title means no game-over text exists.
        Assert.Equal(hearts, Player.TextOf("HeartCountText"));
        Assert.Equal(title, Player.TextOf("GameoverTitleText"));
    }

    [Fact]
    public void ATowerDefenseCreepHitsWithItsFightersDamage()
    {
        // Slot 0 is set to the skeleton skill before the match, so the button raises skeletons.
        UserSettings.SetSkill(0, SkillType.Skelotons);
        PlayLevel(Level.TowerDefense1, "GameTowerDefense");
        Player.Wait(1.5f);   // the fight button fades in
        Player.Click("FightButton");
        Player.Wait(1);                                    // the first rat leaves the spawn
        var rat = Instances.towerDefenseCreeps.Single();   // health 10, armor 0

        Game.heroPlayer.nextSkill[0] = 0;   // the skill's cooldown is over
        Player.Click("SkillButton(Clone)"); // a skeleton (damage 3) rises on the rat and fights it
        Player.Wait(2);

        // 10 - 3 = 7: one skeleton hit at damage 3 against armor 0.
        Assert.Equal(10 - 3, rat.health);
    }

    [Fact]
    public void ThunderStrikesTowerDefenseCreepsToo()
    {
        UserSettings.SetSkill(0, SkillType.Thunder);
        PlayLevel(Level.TowerDefense1, "GameTowerDefense");
        Player.Wait(1.5f);   // the fight button fades in
        Player.Click("FightButton");
        Player.Wait(1);
        var rat = Instances.towerDefenseCreeps.Single();   // health 10, armor 0

        Game.heroPlayer.nextSkill[0] = 0;
        Player.Click("SkillButton(Clone)");
        Player.Wait(0.5f);

        // The expected health is 10 minus Thunder's value at index 0.
        Assert.Equal(10 - SkillInfo.GetSkillInfo(SkillType.Thunder).GetValue(0), rat.health);
    }

    [Fact]
    public void AKilledFarmCreepPaysItsKillerOnceAndRaisesItsFarmsIncome()
    {
        PlayLevel(Level.Farming1, "GameFarming");
        var creep = Game.CreepSpawns[1].creeps.Single().GetComponent<Golem>();   // Farm02: a bat, 1 gold
        var gold = Game.heroPlayer.gold;

        // The same creep takes two lethal hits; the gold check below shows it pays only once.
        creep.TakeDamage(100, false, 0);
        creep.TakeDamage(100, false, 0);
        Player.Wait(1);
        // Tapping the farm opens its dialog so the income text can be read.
        Player.Tap("Farm02");

        Assert.Equal(gold + 1, Game.heroPlayer.gold);
        Assert.Equal("1", Player.TextOf("FarmingIncomeText"));
    }
}
