/*
 * Drives the match scenes end to end as a user would: each test loads a level with Play, taps,
 * clicks, presses keys and steps frames through the Player helper, then checks GameScript,
 * InstanceManager, the platoos and the visible UI text. The static accessors Game, Instances,
 * Platoo and Scene look objects up again on every use, so they still work after a scene change
 * such as the second Play in J10 and J16 or the reload in J19. Buy and FinishRound wrap the
 * repeated tap-click-wait and step-until-Start patterns. Several tests set preferences before
 * Play, or game fields after it, to reach a state quickly without playing up to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs J10-J25: the match scenes, played as the player.</summary>
public class MatchJobTests : GameTest
{
    /// <summary>
    /// Read from the main camera on every access, so after Play loads another scene this returns
    /// the new scene's GameScript and not one from the scene that was left.
    /// </summary>
    private static GameScript Game => Camera.main.GetComponent<GameScript>();
    private static InstanceManager Instances => Player.Find("InstanceManager").GetComponent<InstanceManager>();
    /// <summary>
    /// Resolves a platoo by the game object name the scenes use, e.g. "Mid1", "EnemyMid2" or
    /// "Stage0A".
    /// </summary>
    private static Platoo Platoo(string name) => Player.Find(name).GetComponent<Platoo>();
    /// <summary>
    /// Used after a button press to check which scene it led to.
    /// </summary>
    private static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// scene defaults to "Game"; the boss, farming, conquer, tower-defense and dota modes each pass
    /// their own scene name.
    /// </summary>
    private static void Play(Level level, string scene = "Game")
    {
        PlayLevel(level, scene);
        // A short wait after loading, so the scene's start-up work has run before the test
        // inspects it.
        Player.Wait(0.1f);
    }

    /// <summary>Taps an own platoo and buys the n-th fighter the dialog offers.</summary>
    private static void Buy(string platoo, int item)
    {
        Player.Tap(platoo);
        // Buy buttons carry a "#n" suffix on their name, so item counts in the dialog's order: in
        // mid platoos item 1 is a pikeman and item 2 a swordman, as J11 and J21 note.
        Player.Click("FighterItemBuyButton#" + item);
        // The wait lets the dialog close before the next tap, since taps are ignored just after a
        // dialog closes (see J12).
        Player.Wait(0.3f);
    }

    /// <summary>Steps frames until the running round is over (the state falls back to Start).</summary>
    private static void FinishRound(float limit = 60)
    {
        // Steps one frame at a time and adds Player.Delta to a simulated clock. It stops when the
        // state is back at Start or after limit seconds, and the assert then turns a round that
        // never ends into a failure instead of a hang.
        for (var t = 0f; Game.State != GameScript.GameState.Start && t < limit; t += Player.Delta) Player.Frame();
        Assert.Equal(GameScript.GameState.Start, Game.State);
    }

    [Fact]
    public void J10_MatchSetup_HeroesAiGoldFarmsCameraAndButtonsFromTheSavedLevel()
    {
        // Set before Play because the match reads these saved values when it starts; the 700 max
        // health asserted below is expected to include the extra health.
        PlayerPrefs.SetInt("hero", 1);
        PlayerPrefs.SetInt("HeroExtraHealth", 200);
        // Sound off must reach both InstanceManager.isSoundOn and the camera's AudioSource, as the
        // last two asserts check.
        UserSettings.SetSoundOn(false);
        Play(Level.Boss1, "GameBoss");

        Assert.Equal(700, Game.heroPlayer.maxHealth);
        Assert.Equal(2000, Game.heroEnemy.maxHealth);
        Assert.Equal(12, Game.heroEnemy.damage);
        Assert.NotNull(Game.GetComponent<HumanEnemy>());
        // Boss1 opens with 8 gold, no fight button until something is built, no bottom towers and
        // an inactive skill button.
        Assert.Equal("8", Player.TextOf("GoldCountText"));
        Assert.Equal(new Vector3(0, -1.5f, -10), Camera.main.transform.position);
        Assert.Null(Player.Find("FightButton"));
        Assert.Null(Player.Find("TowersBottom"));
        Assert.False(Player.Find("SkillButton(Clone)").GetComponent<Button>().interactable);
        // Boss1 has exactly one creep spawn, holding one creep.
        Assert.Single(Game.CreepSpawns.Single().creeps);
        Assert.False(Instances.isSoundOn);
        Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);

        Play(Level.Dota2, "GameDota");   // enemy towers 1-3 start with lightning
        // Each tower is probed separately: a tank is spawned one unit below it, and frames run for
        // up to 3 seconds until a bolt object exists. The tank is then destroyed and a second
        // passes, so the next tower is not judged by an earlier bolt.
        foreach (var name in new[] { "DefenseTowerEnemy1", "DefenseTowerEnemy2", "DefenseTowerEnemy3" })
        {
            var tower = Player.Find(name).transform.position;
            var tank = Spawn(FighterType.Tank, 0, tower.x, tower.y - 1);
            var bolt = false;
            // The frame step sits in the for-iterator, so the first check runs before any frame.
            for (var t = 0f; !bolt && t < 3; t += Player.Delta, Player.Frame()) bolt = Player.Find("LightingBolt(Clone)") != null;
            Assert.True(bolt, name);
            UnityEngine.Object.Destroy(tank.gameObject);
            Player.Wait(1);
        }
    }

    [Fact]
    public void J11_BuyFighter_PaysGoldAndBuildsUnit()
    {
        Play(Level.Boss1, "GameBoss");   // 8 gold, farming open: the side lane is buildable
        // Left1 is a side-lane platoo whose dialog offers only the Swordman, so the unsuffixed buy
        // button buys that one.
        Player.Tap("Left1");
        Assert.Equal(new[] { "Swordman" }, Player.Find("FighterPanel").GetComponentsInChildren<Text>()
            .Where(t => t.name == "UnitTitle").Select(t => t.text));
        Player.Click("FighterItemBuyButton");
        Player.Wait(0.3f);
        Assert.Equal(FighterType.Swordman, Platoo("Left1").unit);
        // 8 - 4 = 4, so the swordman cost 4 gold.
        Assert.Equal("4", Player.TextOf("GoldCountText"));
        Assert.Equal(4, Game.CreepSpawns.Single().cost);   // the lane's farm costs what was built on it
        // Contrast with J10: the fight button appears only once something has been built.
        Assert.NotNull(Player.Find("FightButton"));

        Buy("Mid1", 2);                     // Swordman: 0 gold left
        // With 0 gold the buy does nothing: the dialog stays open and Mid2 stays empty, and Escape
        // then closes the dialog.
        Player.Tap("Mid2");
        Player.Click("FighterItemBuyButton#1");
        Assert.NotNull(Player.Find("FightersDialog(Clone)"));
        Assert.Equal(FighterType.None, Platoo("Mid2").unit);
        Player.Key(KeyCode.Escape);
        Player.Wait(0.3f);

        // The expected 5 is the gold left after these buys plus the +5 full house bonus reported
        // below.
        Game.heroPlayer.AddGold(14);        // five pikemen and a swordman fill the remaining platoos
        foreach (var name in new[] { "Mid2", "Mid3", "Mid4", "Mid5", "Mid6", "Left2" }) Buy(name, 1);
        Assert.Equal(5, Game.heroPlayer.gold);
        Assert.Contains("notification: Full house bonus +5", Seen);
    }

    [Fact]
    public void J12_FighterUpgrades_BuyUpgradeChooseHunterTargetDestroy()
    {
        Play(Level.Human1);
        // Setting units directly skips the buy dialog and leaves the gold untouched.
        Platoo("EnemyMid2").SetUnit(FighterType.Archer);
        Platoo("Mid1").SetUnit(FighterType.Hunter);
        Player.Tap("Mid1");
        Assert.Equal("Hunter", Player.TextOf("TitleText"));
        Assert.Equal("Kills: 0/10", Player.TextOf("UnitKills"));
        Assert.Equal(FighterType.Pikeman, Platoo("Mid1").hunterTarget);   // first enemy type

        // Option #2 is the second enemy type on the field, the archer placed on EnemyMid2 above.
        Player.Click("FighterUpgradeOption(Clone)#2");
        Assert.Equal(FighterType.Archer, Platoo("Mid1").hunterTarget);
        Player.Click("UpgradeItem(Clone)");   // Dagger1 for 3 of 5 gold
        Assert.Equal(new[] { UpgradeType.Dagger1 }, Platoo("Mid1").upgrades);
        // 5 - 3 = 2 gold left after the Dagger1 upgrade.
        Assert.Equal(2, Game.heroPlayer.gold);
        Assert.Equal("+3 Damage", Player.TextOf("UpgradedItem(Clone)"));

        // Destroying needs a confirming click. Afterwards the platoo is empty and the upgrade
        // dialog has closed.
        Player.Click("DestroyButton");
        Player.Click("DestroyFighterYesButton");
        Assert.Equal(FighterType.None, Platoo("Mid1").unit);
        Assert.Null(Player.Find("FighterUpgradeDialog(Clone)"));

        // With a King on Mid3, the swordman on Mid2 holds GoldenSword at once.
        Platoo("Mid2").SetUnit(FighterType.Swordman);
        Platoo("Mid3").SetUnit(FighterType.King);
        Assert.Contains(UpgradeType.GoldenSword, Platoo("Mid2").upgrades);
        Player.Wait(0.3f);   // taps are ignored just after a dialog closes
        Player.Tap("Mid3");
        Player.Click("DestroyButton");
        Player.Click("DestroyFighterYesButton");
        Assert.DoesNotContain(UpgradeType.GoldenSword, Platoo("Mid2").upgrades);   // the king's aura goes with him
    }

    [Fact]
    public void J13_DefenseTowers_UpgradeDialogBuyAndDestroy()
    {
        Play(Level.Boss1, "GameBoss");
        var tower = Player.Find("DefenseTowerPlayer1").GetComponent<DefenseTower>();
        Player.Tap("DefenseTowerPlayer1");
        Assert.Equal("Defense", Player.TextOf("TitleText"));
        // The tower's damage starts at 6, and the dialog shows that value.
        Assert.Equal("6", Player.TextOf("UnitDamage"));

        Player.Click("UpgradeItem(Clone)#3");   // Damage +3 for 4 gold
        Assert.Equal(9, tower.damage);
        // 8 - 4 = 4 gold left after the upgrade.
        Assert.Equal(4, Game.heroPlayer.gold);
        Assert.Equal("9", Player.TextOf("UnitDamage"));

        Player.Click("DestroyButton");
        Player.Click("DestroyFighterYesButton");
        // One frame lets the destroyed object go, because Unity removes destroyed objects only at
        // the end of the frame.
        Player.Frame();
        Assert.Null(Player.Find("DefenseTowerPlayer1"));
        Assert.DoesNotContain(tower, Instances.defenseTowers);
        // Once the tower is gone, InstanceManager lists a player platoo at (-1.7, -2.5).
        Assert.Contains(Instances.platoos, p => p.team == 0 && p.transform.position == new Vector3(-1.7f, -2.5f, 0));
    }

    [Fact]
    public void J14_Rounds_FightButtonSpawnsFightersRoundResultAndFarmingGift()
    {
        Play(Level.Human1);                 // the enemy builds a pikeman at once
        Buy("Mid1", 2);                     // Swordman
        Player.Click("FightButton");
        Assert.Equal("Round 1", Player.TextOf("NotificationBox"));
        // Both sides' built units become fighters when the round starts: the player's swordman and
        // the enemy's pikeman.
        Assert.Equal(2, Instances.fighters.Count);
        Assert.True(Player.Find("SkillButton(Clone)").GetComponent<Button>().interactable);

        FinishRound();
        Assert.Equal("You won the round +1", Player.TextOf("NotificationBox"));
        Assert.False(Player.Click("FightButton"));   // fading in: not interactable yet
        Assert.False(Player.Find("SkillButton(Clone)").GetComponent<Button>().interactable);

        // 3.5 seconds lets the fight button finish fading in.
        Player.Wait(3.5f);
        Player.Click("FightButton");
        FinishRound();
        // After the second round Fog2 is gone and a farming gift is offered. Choosing the farm
        // puts a swordman on Left1.
        Assert.Null(Player.Find("Fog2"));
        Player.Click("FarmingGiftFarmButton");
        Assert.Equal(FighterType.Swordman, Platoo("Left1").unit);

        // A killer bird that reaches a fighter kills it once: it is gone after its death animation.
        Player.Wait(3.5f);
        Player.Click("FightButton");
        // The bird is instantiated and given a frame to start. It is then moved onto the fighter
        // nearest (-3, 0), and three seconds later that fighter is no longer listed.
        var bird = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Units/Bird"));
        Player.Frame();
        var victim = Instances.fighters.OrderBy(f => Vector2.Distance(f.transform.position, new Vector2(-3, 0))).First();
        bird.transform.position = victim.transform.position;
        Player.Wait(3);
        Assert.DoesNotContain(victim, Instances.fighters);
    }

    [Fact]
    public void J15_CombatRules_KillsEarnTheKillerUpgrade_ATowerArcherShootsInARound()
    {
        Play(Level.Human1);                 // the enemy's pikeman: 20 health, armor 1
        var mid1 = Platoo("Mid1");
        // With 9 kills, one kill in this round reaches 10, which earns Killer1.
        mid1.SetUnit(FighterType.Kingsguard);
        mid1.kills = 9;
        // StartNextRound starts the round directly, without the fight button or its fade-in.
        Game.StartNextRound();
        FinishRound();

        Assert.Equal(10, mid1.kills);
        Assert.Contains(UpgradeType.Killer1, mid1.upgrades);
        Assert.Contains("notification: Kingsguard: Killer +1", Seen);

        Game.roundCounter = 4;              // the fifth round: the tower gift follows it
        Game.StartNextRound();
        FinishRound();
        Player.Click("TowerGiftTowerButton");
        // The gift's archer is a TowerUnit under the Tower1 platoo.
        var archer = Platoo("Tower1").GetComponentInChildren<TowerUnit>();
        Assert.NotNull(archer);
        Game.StartNextRound();
        var shot = false;
        // An arrow standing exactly at the archer's position counts as its shot. The loop also
        // ends when the round ends or after 60 seconds.
        for (var t = 0f; !shot && Game.State != GameScript.GameState.Start && t < 60; t += Player.Delta, Player.Frame())
            shot = UnityEngine.Object.FindObjectsOfType<Arrow>().Any(a => a.transform.position == archer.transform.position);
        Assert.True(shot);
    }

    [Fact]
    public void J16_HeroSkills_SkillButtonCastsByHeroLevelThenCoolsDown_EnemyFireTrap()
    {
        // Slot 0 is set to Rat before the match, so the skill button casts rats.
        UserSettings.SetSkill(0, SkillType.Rat);
        Play(Level.Human1);
        var button = Player.Find("SkillButton(Clone)").GetComponent<Button>();
        Assert.False(button.interactable);
        Buy("Mid1", 1);
        Player.Click("FightButton");
        Game.heroPlayer.nextSkill[0] = 0;                          // the cooldown is over
        for (var i = 0; i < 25; i++) Game.heroPlayer.IncreaseKill(); // hero level 1: 7 rats

        Player.Click("SkillButton(Clone)");
        Assert.Equal(7, Instances.fighters.Count(f => f.Unit == FighterType.Rat && f.team == 0));
        Assert.False(button.interactable);
        // After a cast the remaining cooldown lies between 59 and 60 seconds. Setting it to 0.01
        // and running one frame makes it run out.
        Assert.InRange(Game.heroPlayer.nextSkill[0], 59, 60);
        Game.heroPlayer.nextSkill[0] = 0.01f;
        Player.Frame();
        Assert.True(button.interactable);   // usable again once the cooldown runs out

        Play(Level.Spider2);                // the enemy hero's Fire trap, its cooldown run down
        // The enemy hero's cooldowns are indexed like SkillTypes, so IndexOf finds the Fire slot.
        Game.heroEnemy.nextSkill[Game.heroEnemy.SkillTypes.IndexOf(SkillType.Fire)] = 0;
        Buy("Mid1", 2);
        Player.Wait(0.5f);
        Player.Click("FightButton");
        var fighter = Instances.fighters.Single(f => f.team == 0);
        // Health and armor are sampled before each frame, so when the first flame appears they
        // hold the values from just before it. The loop gives up after 10 seconds.
        var (health, armor) = (0f, 0f);
        var flames = new List<Vector3>();
        for (var t = 0f; flames.Count == 0 && t < 10; t += Player.Delta)
        {
            (health, armor) = (fighter.health, fighter.armor);
            Player.Frame();
            flames = UnityEngine.Object.FindObjectsOfType<FlameScript>().Select(f => f.transform.position).ToList();
        }
        // The flame is expected 0.15 above EnemyMid1's position.
        Assert.Contains(Player.Find("EnemyMid1").transform.position + new Vector3(0, 0.15f), flames);
        Assert.True(fighter.health < health);         // the fighter that stepped on the enemy's platoo takes the flames'
        Assert.True(fighter.armor <= armor - 3);      // damage and their Burn
    }

    [Fact]
    public void J17_Farms_FarmingDialogShowsWaveAndClearedFarm_RoundCounter()
    {
        Play(Level.Farming1, "GameFarming");
        Player.Tap("Farm03");
        Assert.Equal("Level 1", Player.TextOf("FarmingLevelText"));
        // The dialog lists Farm03's creep by its display name.
        Assert.Equal("Bloody Eye", Player.TextOf("FarmingDialogUnitItem(Clone)"));
        Player.Key(KeyCode.Escape);

        // 100 damage to the single creep of CreepSpawns[2], the farm tapped as Farm03, clears that
        // farm.
        Game.CreepSpawns[2].creeps.Single().GetComponent<Golem>().TakeDamage(100, true, 0);
        Player.Wait(1);
        Player.Tap("Farm03");
        Assert.Equal("Congratulation,\nyou cleared this farm.", Player.TextOf("FarmingLevelText"));
        // A cleared farm shows an income of 2.
        Assert.Equal("2", Player.TextOf("FarmingIncomeText"));
        Player.Key(KeyCode.Escape);

        Player.Wait(0.3f);
        Buy("Mid1", 1);
        Player.Click("FightButton");
        // One finished round moves the level counter from 1/10 to 2/10.
        FinishRound();
        Assert.Equal("2/10", Player.TextOf("LevelCountText"));
    }

    [Fact]
    public void J18_EnemyAi_BuildsAndUpgradesWithItsGold()
    {
        Play(Level.Conquer1, "GameConquer");
        Assert.Equal(FighterType.Swordman, Platoo("Stage0A").unit);   // first action: a swordman for 4 of 5 gold
        Assert.Equal(1, Game.heroEnemy.gold);

        // With 20 more gold and 40 seconds, the AI fills all three stage-0 platoos and upgrades
        // the first one to Sword3.
        Game.heroEnemy.AddGold(20);
        Player.Wait(40);
        var stage0 = new[] { "Stage0A", "Stage0B", "Stage0C" }.Select(Platoo).ToList();
        Assert.All(stage0, p => Assert.NotEqual(FighterType.None, p.unit));
        Assert.Contains(UpgradeType.Sword3, stage0[0].upgrades);
        // The enemy's spending is recomputed from the FighterInfo and UpgradeInfo costs of what it
        // now holds. It had 5 at the start plus the 20 added, so the gold left must be 25 minus
        // that sum.
        var spent = stage0.Sum(p => FighterInfo.GetFighterInfo(p.unit).cost + p.upgrades.Sum(u => UpgradeInfo.GetUpgradeInfo(u).cost));
        Assert.Equal(25 - spent, Game.heroEnemy.gold);
    }

    [Fact]
    public void J19_GameOver_FirstWinUnlocksRewards_FinishEverything_AgainRestarts()
    {
        // Every level except Human1 is saved as unlocked first, so winning Human1 completes the
        // set and the finish-everything dialog appears.
        foreach (Level level in Enum.GetValues(typeof(Level)))
            if (level != Level.Human1) UserSettings.SaveUnlockedLevel(LevelInfo.GetLevelInfo(level));
        Play(Level.Human1);
        // SetGameOver ends the match at once for the player's team, with no rounds played, hence
        // "Rounds: 0".
        Game.SetGameOver(GameScript.PLAYER_TEAM);
        Player.Frame();

        Assert.Equal("You won", Player.TextOf("GameoverTitleText"));
        Assert.Equal("Rounds: 0", Player.TextOf("GameOverStatsRoundsText"));
        Assert.NotNull(Player.Find("UnlockFighterHeader"));
        Assert.Contains(FighterType.Tank, UserSettings.GetUnlockedFighters());
        Assert.Contains(SkillType.Thunder, UserSettings.GetUnlockedSkills());
        Assert.Contains(Level.Human1, UserSettings.GetUnlockedLevels());
        Assert.Equal(150, UserSettings.GetCoins());
        Assert.NotNull(Player.Find("FinishEverytingDialog(Clone)"));
        Assert.Null(Player.Find("FightButton"));

        Player.Click("FinishEverythingCloseButton");
        // Again reloads the Game scene, with no game-over dialog and the state back at Start.
        Player.Click("GameoverAgainButton");
        Player.Wait(0.1f);
        Assert.Equal("Game", Scene);
        Assert.Null(Player.Find("GameoverDialog(Clone)"));
        Assert.Equal(GameScript.GameState.Start, Game.State);
    }

    [Fact]
    public void J20_QuitDialog_PausesRoundSavesSettingsAndGoesToLevelMap()
    {
        Play(Level.Human1);
        Buy("Mid1", 1);
        Player.Click("FightButton");
        // Escape during a round opens the quit dialog and pauses the game.
        Player.Key(KeyCode.Escape);
        Assert.NotNull(Player.Find("QuitGameDialog(Clone)"));
        Assert.Equal(GameScript.GameState.Pause, Game.State);

        Player.Click("AudioButton");
        Player.Click("CameraAutoButton");
        Player.Click("ScreenAlwaysOnButton");
        // Option 2 of the orientation dropdown is saved as 2 and applied as LandscapeLeft.
        Player.Select("OrientationDropdown 2");
        Assert.False(UserSettings.IsSoundOn());
        Assert.False(UserSettings.IsCameraAutoOn());
        Assert.False(UserSettings.IsScreenAlwaysOn());   // on by default
        // With screen-always-on turned off, the sleep timeout goes back to the system setting.
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        Assert.Equal(2, UserSettings.GetOrientation());
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

        // The second Escape closes the dialog and resumes the round; the third reopens it for the
        // confirm click.
        Player.Key(KeyCode.Escape);
        Assert.Null(Player.Find("QuitGameDialog(Clone)"));
        Assert.Equal(GameScript.GameState.Running, Game.State);
        Player.Key(KeyCode.Escape);
        Player.Click("QuitButtonYes");
        Assert.Equal("LevelMapScene", Scene);
    }

    [Fact]
    public void J21_Tutorial_HintsGoldDialogAndFinishUnlocksHealer()
    {
        // Spider1 is the tutorial level, which starts with an arrow hint.
        Play(Level.Spider1);
        Assert.NotNull(Player.Find("ArrowHint"));
        Buy("Mid1", 1);                     // Pikeman: 3 gold left
        // Buying a fighter removes the arrow hint.
        Assert.Null(Player.Find("ArrowHint"));
        Game.heroPlayer.AddGold(2);
        Player.Click("FightButton");        // 5 gold unspent: spend it first
        Assert.NotNull(Player.Find("TutorialGoldDialog(Clone)"));
        Assert.Equal(GameScript.GameState.Start, Game.State);
        Player.Click("TutorialGoldCloseButton");
        Player.Wait(0.3f);
        Buy("Mid2", 1);

        Player.Click("FightButton");
        Assert.Equal(GameScript.GameState.Running, Game.State);
        // Casting the skill in the tutorial round brings up the finish dialog about a second
        // later. That unlocks the healer, pauses the game and logs the tutorial-complete event.
        Player.Click("SkillButton(Clone)");
        Player.Wait(1.1f);
        Assert.NotNull(Player.Find("FinishTutorialDialog(Clone)"));
        Assert.Contains(FighterType.Healer, UserSettings.GetUnlockedFighters());
        Assert.Equal(GameScript.GameState.Pause, Game.State);
        Assert.Contains(FirebaseAnalytics.EventTutorialComplete, FirebaseAnalytics.Logged);
        Assert.Null(Player.Find("ArrowHintUI"));
        Player.Click("FinishTutorialCloseButton");
        Assert.Equal(GameScript.GameState.Running, Game.State);
    }

    [Fact]
    public void J22_TowerDefense_WaveInfoTowersKillCreepsThatTurnAtMarkers()
    {
        Play(Level.TowerDefense1, "GameTowerDefense");
        // TowerDefense1 starts with 10 hearts on wave 1 of 8.
        Assert.Equal("10", Player.TextOf("HeartCountText"));
        Assert.Equal("1/8", Player.TextOf("LevelCountText"));
        var ratBox = Player.Find("CreepInfoGroup").GetComponentsInChildren<CreepInfoBox>().Single(b => b.type == FighterType.Rat);
        Assert.Equal("5", ratBox.text.text);   // the first wave: five rats

        Player.Tap("TowerSpot7");               // inside the last turn
        Player.Click("FighterItemBuyButton");   // Archer, the only tower fighter unlocked
        Player.Wait(1.5f);                      // the fight button fades in
        Player.Click("FightButton");
        Assert.Equal("Round 1", Player.TextOf("NotificationBox"));
        Player.Wait(1);
        var rat = Instances.towerDefenseCreeps.Single();
        // Frames run while the rat still heads down. The loop stops when it turns, when it dies (a
        // destroyed Unity object tests false) or after 20 seconds.
        for (var t = 0f; rat && rat.direction == TowerDefensePath.Direction.Bottom && t < 20; t += Player.Delta) Player.Frame();
        Assert.Equal(TowerDefensePath.Direction.Right, rat.direction);
        rat.unitTransform.position = new Vector3(0.66f, -3.6f);   // as if it turned at PathMarker4's edge after a fight
        rat.direction = TowerDefensePath.Direction.Bottom;
        Player.Wait(1);
        Assert.Equal("9", Player.TextOf("HeartCountText"));   // it leaves through the exit
        // The fight button coming back marks the end of the wave. Of the five rats, one left
        // through the exit.
        for (var t = 0f; Player.Find("FightButton") == null && t < 60; t += Player.Delta) Player.Frame();
        Assert.Equal(4, Platoo("TowerSpot7").kills);   // the archer beside the path shot the rest of the wave
        Assert.Equal("2/8", Player.TextOf("LevelCountText"));
    }

    [Fact]
    public void J23_Conquer_StageFallsTriggerFiresEnemySkills()
    {
        Play(Level.Conquer1, "GameConquer");
        // Gold is read before the stage falls, for the +2 check below.
        var gold = Game.heroPlayer.gold;
        // 1000 damage destroys the enemy tower, which makes the stage fall.
        Player.Find("DefenseTowerEnemy").GetComponent<DefenseTower>().TakeDamage(1000, true, 0);
        Player.Wait(0.2f);

        Assert.Null(Player.Find("StageFog1"));
        // The next stage's platoos become enemy platoos (team 1) in lane 0.
        Assert.All(new[] { "Stage1A", "Stage1B", "Stage1C" }.Select(Platoo), p => Assert.Equal((1, 0), (p.team, p.lane)));
        Assert.Equal(gold + 2, Game.heroPlayer.gold);
        // Seen is joined with "|", so Contains on the string matches the start of one notification
        // and leaves the extra gold amount open.
        Assert.Contains("notification: Finish stage +2\nEnemy extra gold +", string.Join("|", Seen));

        // With the enemy's Rat cooldown cleared, a player swordman placed on Trigger1 makes the
        // enemy cast it, and five enemy rats appear.
        var rat = Game.heroEnemy.SkillTypes.IndexOf(SkillType.Rat);
        Game.heroEnemy.nextSkill[rat] = 0;
        var trigger = Player.Find("Trigger1").transform.position;
        Spawn(FighterType.Swordman, 0, trigger.x, trigger.y);
        Player.Wait(0.2f);
        Assert.Equal(5, Instances.fighters.Count(f => f.Unit == FighterType.Rat && f.team == 1));
    }

    [Fact]
    public void J24_Camera_DragArrowsAndZoomStayInBounds_AutoCameraFollowsTheRound()
    {
        Play(Level.Human1);
        var cam = Camera.main;
        Player.Drag(100, 0);   // the finger's touch and the mouse both pan: the map follows the finger
        // The expected x is computed from the drag distance and Player.Delta, and it is negative:
        // the camera moves opposite to the drag.
        Assert.Equal(-2 * 100 * 0.1f * Player.Delta, cam.transform.position.x, 3);
        Player.Drag(-1000, 0);
        // A large drag is clamped at 5 - 2.5 * 1080 / 1920 = 3.59375.
        Assert.Equal(5 - 2.5f * 1080 / 1920, cam.transform.position.x, 3);

        Player.Tap("Mid1");                                   // a tap opens the fighters dialog,
        Player.Key(KeyCode.Escape);
        Player.Wait(0.3f);
        cam.transform.position = new Vector3(-0.8f, 0.6f, -10);
        Player.Drag(0, 220);                                  // a drag that ends on the same platoo does not
        // The drag's end point is turned into world space and ray-cast to prove it lies on Mid1.
        // The missing dialog is therefore due to the drag and not to a miss.
        var end = cam.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f + 220));
        Assert.Equal("Mid1", Physics2D.Raycast(end, Vector2.zero).transform.name);
        Assert.Null(Player.Find("FightersDialog(Clone)"));

        // Holding the left arrow pans left: within 0.5 seconds x is between -2.3 and -1.8, and
        // after 3 more seconds it rests at the mirrored bound -3.59375.
        EngineHost.SetKey(KeyCode.LeftArrow, true);
        Player.Wait(0.5f);
        Assert.InRange(cam.transform.position.x, -2.3f, -1.8f);
        Player.Wait(3);
        EngineHost.SetKey(KeyCode.LeftArrow, false);
        Assert.Equal(-5 + 2.5f * 1080 / 1920, cam.transform.position.x, 3);

        // Holding period zooms out to orthographicSize 4.5, and y is clamped to -5 + 4.5 = -0.5,
        // so the bound moves with the size.
        EngineHost.SetKey(KeyCode.Period, true);
        Player.Wait(3);
        EngineHost.SetKey(KeyCode.Period, false);
        Assert.Equal(4.5f, cam.orthographicSize, 3);
        Assert.Equal(-5 + 4.5f, cam.transform.position.y, 3);

        // Comma zooms in to 1.5 while the down arrow pushes to the lower bound -5 + 1.5 = -3.5.
        EngineHost.SetKey(KeyCode.Comma, true);
        EngineHost.SetKey(KeyCode.DownArrow, true);
        Player.Wait(4);
        EngineHost.SetKey(KeyCode.Comma, false);
        EngineHost.SetKey(KeyCode.DownArrow, false);
        Assert.Equal((1.5f, -5 + 1.5f), (cam.orthographicSize, cam.transform.position.y));

        Buy("Mid1", 1);
        Player.Click("FightButton");
        Player.Wait(0.6f);                 // the auto camera heads for the middle of the field,
        Player.Tap("Fog1");                // until a touch stops it
        var stopped = cam.transform.position.y;
        Player.Wait(2.4f);
        // The stop point lies between -1.5 and -0.5, and the camera stays there for the next 2.4
        // seconds.
        Assert.InRange(stopped, -1.5f, -0.5f);
        Assert.Equal(stopped, cam.transform.position.y);
    }

    [Fact]
    public void J25_Analytics_TutorialLevelEndAndCoinsEarnedAndSpent()
    {
        Play(Level.Spider1);
        // Loading the tutorial level logs the tutorial-begin event.
        Assert.Contains(FirebaseAnalytics.EventTutorialBegin, FirebaseAnalytics.Logged);
        Game.SetGameOver(GameScript.PLAYER_TEAM);
        Player.Frame();
        // level_end is logged with level 0, a time that varies and reward 150 for the win.
        Assert.Contains(FirebaseAnalytics.Logged, l => l.StartsWith("level_end level=0 time=") && l.EndsWith(" reward=150 winner=yes"));
        Assert.Contains("earn_virtual_currency virtual_currency_name=coins value=150", FirebaseAnalytics.Logged);

        // Quitting from game over goes to the hero menu. There, unlocking through the second
        // ButtonImage spends 100 coins, which is logged as spending.
        Player.Click("GameoverQuitButton");
        Player.Wait(0.1f);
        Assert.Equal("HeroMenuScene", Scene);
        Player.Click("ButtonImage#2");
        Player.Click("UnlockUpgradeButton");
        Assert.Contains(FirebaseAnalytics.Logged, l => l.StartsWith("spend_virtual_currency ") && l.EndsWith(" value=100"));
    }
}
