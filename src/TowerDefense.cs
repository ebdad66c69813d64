/*
 * Runs a wave-based tower defense match. Start picks the waves and starting lives from the
 * selected enemy, then Update spawns each wave's creeps as enemy-team TowerDefenseCreeps at this
 * object's position, one every two seconds. Spawning pauses while FightButton is active, and
 * NextRound hides it to start the wave. When a wave is fully spawned and no enemy creep is left,
 * each remaining creep is turned into an extra life. Once the shared creep list empties, the level
 * advances, or SetGameOver is called for the player team after the last wave. RemoveLife and
 * AddLife keep Game.Lifes and the heart counter in step, and TowerDefensePath tells creeps where
 * to turn, reversed for non-enemy teams.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creeps spawn just below this object, and TowerDefenseEnd looks this component up on the object
/// named HeroEnemySand, so both depend on where it is placed.
/// </summary>
public class TowerDefenseGame : MonoBehaviour
{
    /// <summary>
    /// Shared match state: lives, round counter, game state, heroes and the fight button all live
    /// on the GameScript of Main Camera.
    /// </summary>
    private GameScript Game;

    /// <summary>
    /// Zero-based index of the current wave in Levels. When it reaches Levels.Length, every wave
    /// has been cleared.
    /// </summary>
    private int LevelIndex = 0;
    /// <summary>
    /// Index of the next creep to spawn in the current wave. It is reset to 0 whenever the wave
    /// advances.
    /// </summary>
    private int CreepIndex = 0;

    /// <summary>
    /// Seconds until the next spawn. Its starting 0 makes the first creep appear on the first
    /// unpaused frame. Later waves start with whatever is left after it kept counting down while
    /// the previous wave was cleared.
    /// </summary>
    private float lastCreepSpawn = 0f;

    /// <summary>
    /// Shared registry of live units. Each spawned creep is added to both units and
    /// towerDefenseCreeps, and TowerDefenseCreep.Die removes it from both.
    /// </summary>
    private InstanceManager instances;

    /// <summary>
    /// Applied to the stats and item sprites of every spawned creep. It stays empty for
    /// TowerDefense1.
    /// </summary>
    private readonly List<UpgradeType> Upgrades = new List<UpgradeType>();

    // UI
    private GameObject FightButton;

    /// <summary>
    /// Shows the one-based wave number over the total, for example 1/8 at the start of
    /// TowerDefense1.
    /// </summary>
    private Text levelCountText;
    /// <summary>
    /// Mirrors Game.Lifes. Start, RemoveLife and AddLife refresh it.
    /// </summary>
    private Text heartCountText;

    /// <summary>
    /// Flashed on every life gained or lost.
    /// </summary>
    private ImageFlash heartImageFlash;

    /// <summary>
    /// Parent whose children ShowCreepInfos destroys and rebuilds for each wave.
    /// </summary>
    private GameObject CreepInfoGroup;

    /// <summary>
    /// Template cloned once for each distinct creep type in a wave. The template itself is never
    /// changed.
    /// </summary>
    private GameObject CreepInfoBox;

    // Levels
    private FighterType[][] Levels;

    /// <summary>
    /// Each lookup needs a scene object with exactly that name. Afterwards it chooses waves and
    /// lives, then shows wave 1 behind the fight button.
    /// </summary>
    void Start()
    {
        Game = GameObject.Find("Main Camera").GetComponent<GameScript>();
        FightButton = Game.FightButton;
        instances = GameObject.Find("InstanceManager").GetComponent<InstanceManager>();
        levelCountText = GameObject.Find("LevelCountText").GetComponent<Text>();
        heartCountText = GameObject.Find("HeartCountText").GetComponent<Text>();
        heartImageFlash = GameObject.Find("HeartFlashImage").GetComponent<ImageFlash>();
        CreepInfoGroup = GameObject.Find("CreepInfoGroup");
        CreepInfoBox = GameObject.Find("CreepInfoBox");

        // TowerDefense1 gets ten lives, no upgrades and eight waves. Every other enemy setting
        // takes the else branch.
        if (UserSettings.GetEnemy() == Level.TowerDefense1)
        {
            Game.Lifes = 10;
            // Each inner array is one wave in spawn order, read front to back at one creep per two
            // seconds. The first wave of five Rats therefore takes about 8 seconds from its first
            // spawn to its last.
            Levels = new[]
            {
                new[]
                {
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                },
                new[]
                {
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                },
                new[]
                {
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                },
                new[]
                {
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.SpiderCrap
                },
                new[]
                {
                    FighterType.Scorpion,
                    FighterType.SpiderCrap,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Bug,
                    FighterType.Bug,
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.Scorpion,
                    FighterType.Bug,
                    FighterType.Bug,
                    FighterType.FireRat,
                    FighterType.FireRat,
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.BloodyEye,
                    FighterType.Scorpion,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.BloodyEye,
                    FighterType.Scorpion,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                },
            };
        }
        else
        {
            // Passed to GetFighterInfoWithUpgrades and TowerDefenseCreep.Setup for every creep
            // spawned in this mode.
            Upgrades.Add(UpgradeType.Armor2);
            Upgrades.Add(UpgradeType.Health2);
            Upgrades.Add(UpgradeType.Shoes);


            // One life: the first enemy creep to reach TowerDefenseEnd makes RemoveLife call
            // SetGameOver with ENEMY_TEAM.
            Game.Lifes = 1;
            // Ten waves, and the last one is far longer than the rest.
            Levels = new[]
            {
                new[]
                {
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Rat,
                    FighterType.Bat,
                    FighterType.Bat,
                },
                new[]
                {
                    FighterType.Bat,
                    FighterType.Rat,
                    FighterType.Bat,
                    FighterType.Rat,
                    FighterType.Bat,
                    FighterType.Rat,
                    FighterType.Bat,
                    FighterType.Rat,
                },
                new[]
                {
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                },
                new[]
                {
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.SpiderCrap,
                    FighterType.SpiderCrap,
                    FighterType.SpiderCrap,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                },
                new[]
                {
                    FighterType.Scorpion,
                    FighterType.SpiderCrap,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.Golem,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Golem,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.Scorpion,
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.BloodyEye,
                    FighterType.Scorpion,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Scorpion,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Bat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Scorpion,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Scorpion,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Scorpion,
                    FighterType.Golem,
                    FighterType.Golem
                },
                new[]
                {
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Scorpion,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.Golem,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireBat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                    FighterType.FireRat,
                },
            };
        }


        // Setup UI
        heartCountText.text = "" + Game.Lifes;
        // Levels must already be assigned here, because its Length is shown as the wave total.
        levelCountText.text = "" + (LevelIndex + 1) + "/" + Levels.Length;
        // While FightButton is active, Update returns at once, so nothing spawns until NextRound
        // hides it.
        FightButton.SetActive(true);
        FightButton.GetComponent<FadeInAnimation>().DoTheFading(1);
        // Builds the preview for Levels[0], since LevelIndex is still 0.
        ShowCreepInfos();
        // Starts at 1 and is increased before each later wave. NextRound passes it to the round
        // notification.
        Game.roundCounter = 1;
    }

    /// <summary>
    /// Each frame it spawns the next creep when due, or, once the wave is fully spawned, checks
    /// whether the wave has ended and advances. The heroes update only while waves remain.
    /// </summary>
    void Update()
    {
        // Once the game is Done or FightButton is showing, nothing runs: no countdown, no spawning
        // and no hero updates.
        if (Game.State == GameScript.GameState.Done || FightButton.activeSelf) return;

        // Keeps counting down even after the whole wave has spawned.
        lastCreepSpawn -= Time.deltaTime;

        // False only after the final wave has pushed LevelIndex past the end.
        if (Levels.Length > LevelIndex)
        {
            // Creeps of the current wave are still waiting to spawn.
            if (Levels[LevelIndex].Length > CreepIndex)
            {
                if (lastCreepSpawn <= 0)
                {
                    // Stats come from the creep type plus this mode's upgrades. prefabName picks
                    // the prefab under Resources/Prefabs/Units.
                    FighterInfo info = FighterInfo.GetFighterInfoWithUpgrades(Levels[LevelIndex][CreepIndex], Upgrades);
                    GameObject unitGameObject = Instantiate(Resources.Load("Prefabs/Units/" + info.prefabName)) as GameObject;
                    // If the prefab fails to load, no creep appears, but the index and timer still
                    // advance, so the wave goes on without it.
                    if (unitGameObject)
                    {
                        // Same x and z as this object, 0.1 units lower.
                        unitGameObject.transform.position = new Vector3(transform.position.x,
                            transform.position.y - 0.1f
                            , transform.position.z);

                        // The prefab's Fighter behaviour is removed, and TowerDefenseCreep is
                        // added in its place.
                        Destroy(unitGameObject.GetComponent<Fighter>());

                        TowerDefenseCreep towerDefenseCreep = unitGameObject.AddComponent<TowerDefenseCreep>();

                        // Called right after AddComponent, before the new component's Start. Every
                        // creep spawned here is on ENEMY_TEAM.
                        towerDefenseCreep.Setup(info, Upgrades, GameScript.ENEMY_TEAM);
                        // Being in towerDefenseCreeps lets creeps target each other and lets this
                        // class detect the end of the wave.
                        instances.units.Add(towerDefenseCreep);
                        instances.towerDefenseCreeps.Add(towerDefenseCreep);
                    }

                    // Two-second gap between spawns.
                    lastCreepSpawn = 2.0f;
                    CreepIndex++;
                }
            }
            else
            {
                // The wave is fully spawned. It only counts as over once no ENEMY_TEAM creep
                // remains in the list.
                bool end = true;
                foreach (TowerDefenseCreep towerDefenseCreep in instances.towerDefenseCreeps)
                {
                    if (towerDefenseCreep.team == GameScript.ENEMY_TEAM) end = false;
                }

                // Every remaining creep is now non-enemy. Each live one is killed and turned into
                // one extra life, with a heart effect at its position. Kill(-1) leaves Gold
                // untouched, so its gold is still paid.
                if (end)
                {
                    foreach (TowerDefenseCreep towerDefenseCreep in instances.towerDefenseCreeps)
                    {
                        // Killed creeps stay in the list until the wait in Die ends, and this loop
                        // runs every frame, so only creeps whose IsDead() is false are rewarded.
                        if (!towerDefenseCreep.IsDead())
                        {
                            AddLife();
                            towerDefenseCreep.Kill(-1);
                            // One heart effect is spawned for each converted creep.
                            GameObject heartIncreaseGameObject = Instantiate(Resources.Load("Prefabs/HeartIncrease")) as GameObject;
                            heartIncreaseGameObject.transform.position = towerDefenseCreep.unitTransform.position;
                        }
                    }
                }

                // The list empties only after every Die coroutine has removed its creep, so
                // advancing waits for the death animations to finish.
                if (instances.towerDefenseCreeps.Count == 0)
                {
                    // Reset before LevelIndex++ so the next wave spawns from its first creep.
                    CreepIndex = 0;
                    LevelIndex++;

                    // More waves remain: pause on the fight button and show the next wave's
                    // preview and count.
                    if (Levels.Length > LevelIndex)
                    {
                        Game.roundCounter++;
                        FightButton.SetActive(true);
                        FightButton.GetComponent<FadeInAnimation>().DoTheFading(2);
                        ShowCreepInfos();
                        levelCountText.text = "" + (LevelIndex + 1) + "/" + Levels.Length;
                        // Skill buttons stay disabled until NextRound enables them again.
                        Game.DisableSkillButtons();
                    }
                    else
                    {
                        // Clearing the last wave ends the game with PLAYER_TEAM as the argument.
                        Game.SetGameOver(GameScript.PLAYER_TEAM);
                    }

                    // Skips the hero updates on the frame the wave changes.
                    return;
                }
            }


            // Both heroes advance only while waves remain and the game is not paused on the fight
            // button.
            Game.heroPlayer.HeroUpdate(Time.deltaTime);
            Game.heroEnemy.HeroUpdate(Time.deltaTime);
        }
    }

    /// <summary>
    /// Called by TowerDefenseEnd when an enemy creep gets through. Because it does nothing at 0
    /// lives, game over fires only once: from 1 life, one leak sets 0 and calls SetGameOver with
    /// ENEMY_TEAM, and any further leaks are ignored.
    /// </summary>
    internal void RemoveLife()
    {
        if (Game.Lifes <= 0) return;

        Game.Lifes -= 1;

        heartCountText.text = "" + Game.Lifes;
        heartImageFlash.StartFliash();

        if (Game.Lifes == 0) Game.SetGameOver(GameScript.ENEMY_TEAM);
    }

    /// <summary>
    /// Adds a life unless lives are already 0, so creeps reaching the goal cannot revive a lost
    /// game.
    /// </summary>
    private void AddLife()
    {
        if (Game.Lifes <= 0) return;

        Game.Lifes += 1;

        heartCountText.text = "" + Game.Lifes;
        heartImageFlash.StartFliash();
    }

    /// <summary>
    /// Hiding FightButton unblocks Update, which then starts spawning the current wave. Skill
    /// buttons are enabled, and the round number from roundCounter is announced.
    /// </summary>
    public void NextRound()
    {
        FightButton.SetActive(false);
        Game.EnableSkillButtons();

        Notification.ShowNewRoundNotification(Game.roundCounter);
    }

    /// <summary>
    /// Rebuilds the preview of Levels[LevelIndex]: one box per distinct type with its count, gold
    /// value and preview sprite. LevelIndex must be inside Levels, which every caller ensures.
    /// </summary>
    void ShowCreepInfos()
    {
        // Destroy takes effect at the end of the frame, so the old boxes are still children while
        // the new ones are added, but they are gone before rendering.
        foreach (Transform child in CreepInfoGroup.transform)
        {
            Destroy(child.gameObject);
        }

        // For the second wave of TowerDefense1 this gives two boxes: Rat with count 2 and Bat with
        // count 5.
        foreach (FighterType type in Levels[LevelIndex].Distinct())
        {
            FighterInfo info = FighterInfo.GetFighterInfo(type);
            GameObject infoBox = Instantiate(CreepInfoBox, CreepInfoGroup.transform);
            // Forces the clone's local scale to 1, whatever scale the template has.
            infoBox.transform.localScale = new Vector3(1, 1, 1);
            CreepInfoBox creepInfoBox = infoBox.GetComponent<CreepInfoBox>();
            creepInfoBox.type = type;
            // TowerDefenseCreep.Kill lowers this count through ReduceCount when a creep of this
            // type dies.
            creepInfoBox.count = Levels[LevelIndex].Count(c => c == type);
            foreach (Text text in infoBox.GetComponentsInChildren<Text>())
            {
                // Children are matched by exact GameObject name. If a box has no child with one of
                // these names, that field is left unset.
                if (text.name.Equals("CreepGoldCountText"))
                {
                    text.text = "" + info.GetGold();
                }
                else if (text.name.Equals("CreepCountText"))
                {
                    // The box is given this Text along with its count.
                    creepInfoBox.text = text;
                    text.text = "" + creepInfoBox.count;
                }
            }

            foreach (Image image in infoBox.GetComponentsInChildren<Image>())
            {
                if (image.name.Equals("CreepImage"))
                {
                    // LoadAll returns every sprite in the preview sheet, and previewImageIndex
                    // selects one. An index past the end of the sheet throws.
                    image.sprite = Resources.LoadAll<Sprite>("Units/preview")[info.previewImageIndex];
                }
            }
        }
    }

    /// <summary>
    /// A PLAYER_TEAM creep reaching this object earns a life instead of costing one. Gold is
    /// cleared first so Kill pays nothing. The tag string must match the creeps' tag exactly,
    /// spelling included.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Figther"))
        {
            TowerDefenseCreep creep = other.gameObject.GetComponent<TowerDefenseCreep>();
            if (creep.team == GameScript.PLAYER_TEAM)
            {
                AddLife();
                creep.Gold = 0;
                creep.Kill(-1);
            }
        }
    }
}

/// <summary>
/// Placed on path markers tagged TowerDefenseDirection. A creep touching one turns to whatever
/// GetDirection returns for its team.
/// </summary>
public class TowerDefensePath : MonoBehaviour
{
    public enum Direction
    {
        Top,
        Right,
        Bottom,
        Left
    }

    /// <summary>
    /// Direction taken here by ENEMY_TEAM creeps.
    /// </summary>
    public Direction direction;
    /// <summary>
    /// Direction taken by every other team, which sends player creeps along the same path the other
    /// way.
    /// </summary>
    public Direction oppositeDirection;

    public Direction GetDirection(int team)
    {
        // Any team other than ENEMY_TEAM gets oppositeDirection.
        return team != GameScript.ENEMY_TEAM ? oppositeDirection : direction;
    }
}
