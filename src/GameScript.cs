/*
 * Runs one match scene. Start collects scene objects into the shared InstanceManager, builds both
 * heroes and the enemy controller from the selected level, and spawns the first creeps; each
 * Update then drives rounds, the camera and input. A round waits in GameState.Start until
 * StartNextRound sets Running. Update then spawns every platoo's unit, counts fighters per team,
 * sends a bird when fighting stalls, and scores the round once no fighter is left. Taps open
 * dialogs whose buttons call the OnClick handlers that spend gold, and map input pauses while a
 * dialog is open. SetGameOver or the farming round limit ends the match through
 * ShowGameOverDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;

public class GameScript : MonoBehaviour
{
    /// <summary>
    /// Camera pan speed for the arrow keys in world units per second, because Update multiplies it
    /// by Time.deltaTime before translating.
    /// </summary>
    private readonly float arrowKeyNavigationSpeed = 2.5f;

    /// <summary>
    /// Half-width of the horizontal camera range: Update keeps the view between -cameraMaxX and
    /// cameraMaxX. Start replaces this default with the level's value.
    /// </summary>
    private float cameraMaxX = 5f;

    /// <summary>
    /// Filled in Start from objects tagged SkillButton and always switched together. Skills are
    /// enabled on a round's spawn frame and disabled again when the round ends.
    /// </summary>
    private readonly List<Button> skillButtons = new List<Button>();

    /// <summary>
    /// Rounds won, indexed by team number 0 or 1. The enemy entry must still be zero at game end
    /// for the perfect-game bonus in IsUntouchableAchievements.
    /// </summary>
    private readonly int[] wonRounds = new int[2];
    /// <summary>
    /// In this class it is only read by IsUntouchableAchievements, where the two tower defense
    /// levels compare it with a per-level minimum of 10 or 2.
    /// </summary>
    internal int Lifes = 10;
    /// <summary>
    /// True while Update glides the camera toward animatePosition. It is cleared when the camera
    /// arrives, when a late touch arrives, or when ResetAnimations runs after a map bound is hit.
    /// </summary>
    private bool animateToPosition;
    /// <summary>
    /// Camera target on the spawn frame of every round. Update forces z to -10 on every animated
    /// step anyway, so the z stored here is overwritten.
    /// </summary>
    internal Vector3 centerPosition = new Vector3(0, 0, -10);
    private Drag Drag;
    private GameObject TowersBottom;
    private GameObject TowersTop;
    private GameObject ArrowHint;
    /// <summary>
    /// Set once a bird has been summoned for the current stall, so stalled frames do not keep
    /// creating birds. It is cleared when a kill-less bird is removed or no bird is found.
    /// </summary>
    private bool birdsAttacking;
    private GameObject Canvas;
    /// <summary>
    /// False between rounds. The first Running frame sees it false, spawns the round and sets it.
    /// The frame that finds no fighters left clears it again, so the next StartNextRound spawns
    /// anew.
    /// </summary>
    private bool didSpawn;
    /// <summary>
    /// The enemy controller component that InitEnemyHero attaches to this object. Its enemyActions
    /// counter is decremented once at the end of every round.
    /// </summary>
    private EnemyBase enemy;

    /// <summary>
    /// Gates taps on side-lane platoos and on the opponent's creep spawns. Most level types preset
    /// it in InitEnemyHero; on the others it turns on with the round-2 farming gift.
    /// </summary>
    private bool farmingActivated;
    internal GameObject FightButton;
    private GameObject fightersDialog;
    private GameObject fighterInfoDialog;
    private GameObject fighterUpgradeDialog;
    internal Hero heroPlayer;
    internal Hero heroEnemy;
    private GameObject heroDialog;
    private InstanceManager instances;
    private bool isAutoCameraOn = true;
    private bool isSoundOn = true;
    private bool isTutorial;
    private float cameraMaxY;
    private float cameraMinY;
    private GameObject destroyFighterDialog;
    private GameObject quitGameDialog;
    private GameObject farmingDialog;
    private GameObject finishTutorialDialog;
    private GameObject gameoverDialog;
    private GameObject farmingGiftDialog;
    private GameObject tutorialGoldDialog;
    private GameObject towerGiftDialog;
    private GameObject finishEverythingDialog;
    /// <summary>
    /// Object under the pointer on the last press. CheckClicks accepts a release only if it hits an
    /// object with the same name.
    /// </summary>
    private GameObject gameObjectOnButtonDown;
    /// <summary>
    /// Sorted by game object name in Start, so InitEnemyHero can address particular spawns by fixed
    /// index.
    /// </summary>
    internal CreepSpawn[] CreepSpawns;
    /// <summary>
    /// Tutorial progress, advanced by ShowFightersDialog, OnClickFighterButton and StartNextRound.
    /// A round end during the Skill stage moves it back to Fight.
    /// </summary>
    private TutorialStages tutoriaStage;
    private LevelInfo LevelInfo;
    /// <summary>
    /// Incremented on the spawn frame, so it reads 1 during the first round. Coin rewards, fog
    /// removal, gift timing and the farming limit all read it.
    /// </summary>
    internal int roundCounter;

    /// <summary>
    /// Defaults to Start, so the round loop stays idle until StartNextRound switches it to Running.
    /// </summary>
    internal GameState State;
    /// <summary>
    /// Fighter counts per team from the previous Running frame. When the field empties, it still
    /// holds the counts from before the last deaths, and those decide who won the round.
    /// </summary>
    private int[] unitBalance = new int[2];

    /// <summary>
    /// Seconds left before CheckClicks reads taps again after a dialog closed or a fighter was
    /// bought. This keeps the release that closed a dialog from being taken as a map tap.
    /// </summary>
    private float lastDialogClose;
    /// <summary>
    /// Time of the last change in fighter counts, or -1 right after StartNextRound. Update's bird
    /// check measures the stall from this value.
    /// </summary>
    private float lastKill;
    private float lastWidth;
    /// <summary>
    /// Total downward shift that InitNotch has already applied to the coin box and settings button,
    /// so later calls apply only the difference.
    /// </summary>
    private float notchOffset;
    /// <summary>
    /// Stays -1 while the match runs and then holds the winning team number. SetGameOver acts only
    /// while it is still -1.
    /// </summary>
    private int winner = -1;
    private Camera Camera;
    private bool platoosOccupiedBonusDone;
    /// <summary>
    /// Team number of the local player. The camera and hero rotations, tower activation, round
    /// scoring and gift placement all branch on it.
    /// </summary>
    internal static int PLAYER_TEAM = 0;
    /// <summary>
    /// Computed once when the class is initialized: 1 when PLAYER_TEAM is 0, otherwise 0. Assigning
    /// PLAYER_TEAM later does not recompute it.
    /// </summary>
    internal static readonly int ENEMY_TEAM = (PLAYER_TEAM == 1) ? 0 : 1;
    /// <summary>
    /// Seconds since the last AnimateToPosition call; Update adds Time.deltaTime each frame.
    /// Touches in the first 0.5 s do not cancel a glide.
    /// </summary>
    private float animationStart;
    private Vector3 animatePosition;
    /// <summary>
    /// Screen position of the last press. CheckClicks compares it with the release position to tell
    /// a tap from a drag.
    /// </summary>
    private Vector3 touchStartPosition;

    /// <summary>
    /// Round flow. Start waits for the fight button, Running plays a round, Pause freezes the round
    /// loop while the quit or tutorial dialog is up, and Done follows SetGameOver.
    /// </summary>
    internal enum GameState
    {
        Start = 0,
        Running = 1,
        Pause = 2,
        Done = 3
    }

    /// <summary>
    /// Tutorial steps in the order the player is guided: tap a platoo, buy a fighter, press fight,
    /// then use a skill.
    /// </summary>
    private enum TutorialStages
    {
        ClickPlatoo = 0,
        BuyFighter = 1,
        Fight = 2,
        Skill = 3,
        Farming = 4
    }

    /// <summary>
    /// Order matters here. CreepSpawns must be found and sorted before InitEnemyHero indexes them.
    /// LevelInfo must be loaded before any hero is built. Spawning the first creeps needs instances
    /// filled.
    /// </summary>
    private void Start()
    {
        isSoundOn = UserSettings.IsSoundOn();
        isAutoCameraOn = UserSettings.IsCameraAutoOn();

        Camera = Camera.main;
        ArrowHint = GameObject.Find("ArrowHint");
        FightButton = GameObject.Find("FightButton");
        TowersBottom = GameObject.Find("TowersBottom");
        TowersTop = GameObject.Find("TowersTop");
        Canvas = GameObject.Find("Canvas");
        Drag = GetComponent<Drag>();
        instances = GameObject.Find("InstanceManager").GetComponent<InstanceManager>();
        instances.isSoundOn = isSoundOn;
        // InstanceManager is the registry the rest of the scene reads. Defense towers go into both
        // its tower list and its general unit list.
        instances.platoos = FindObjectsOfType(typeof(Platoo)).Cast<Platoo>().ToList();
        var defenseTowers = FindObjectsOfType(typeof(DefenseTower)).Cast<DefenseTower>().ToList();
        instances.defenseTowers.AddRange(defenseTowers);
        instances.units.AddRange(defenseTowers);

        instances.waypoints.AddRange(FindObjectsOfType(typeof(Waypoint)).Cast<Waypoint>().ToList());
        // One object tagged CreepSpawn may carry several CreepSpawn components, and SelectMany
        // flattens them into one array. The ordinal sort compares character codes, so a spawn
        // named "S10" sorts before "S2".
        CreepSpawns = GameObject.FindGameObjectsWithTag("CreepSpawn").SelectMany(p => p.GetComponents<CreepSpawn>())
            .ToArray();
        // sort by name
        Array.Sort(CreepSpawns,
            (a, b) => string.Compare(a.gameObject.name, b.gameObject.name, StringComparison.Ordinal));

        // init hero and scene
        var level = UserSettings.GetEnemy();
        // The level to play comes from saved settings. Everything after this reads camera limits,
        // hero stats and level kind from LevelInfo.
        LevelInfo = LevelInfo.GetLevelInfo(level);
        // The view turns 180 degrees when the player is team 1; the hero Init methods apply the
        // matching flip to the hero objects.
        Camera.transform.rotation = Quaternion.Euler(0, 0, (PLAYER_TEAM == 0) ? 0 : 180);
        Camera.transform.position = LevelInfo.GetStartPosition();
        // These limits are read every frame by the bound clamping at the end of Update.
        cameraMaxY = LevelInfo.GetCameraMaxY();
        cameraMinY = LevelInfo.GetCameraMinY();
        cameraMaxX = LevelInfo.GetCameraMaxX();
        isTutorial = LevelInfo.IsTutorial();


        // InitPlayerHero must run first, because InitEnemyHero writes heroPlayer.gold and
        // heroPlayer.nextSkill on several levels.
        InitPlayerHero();
        InitEnemyHero();
        if (isTutorial)
            StartCoroutine(LogTutorialBeginEvent());
        else
            ArrowHint.SetActive(false);

        // hide buttons and towers
        FightButton.SetActive(false);
        // The fight button stays hidden until the first fighter is bought. Both tower groups stay
        // hidden until the round-5 tower gift switches them on.
        TowersTop.SetActive(false);
        TowersBottom.SetActive(false);
        foreach (var skillButtonObject in GameObject.FindGameObjectsWithTag("SkillButton"))
            skillButtons.Add(skillButtonObject.GetComponent<Button>());
        // Skills cannot be used before a round is running.
        DisableSkillButtons();

        // On any platform other than iPhone the settings button is removed; InitNotch tolerates
        // that through its null check. On non-farming levels the notification box's right edge is
        // then set, pulled in by 120 for tower defense.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Destroy(GameObject.Find("SettingsButton"));
            if (!LevelInfo.IsFarmingLevel())
            {
                var rightBorder = 0;
                if (LevelInfo.IsTowerDefense()) rightBorder = -120;

                var box = GameObject.Find("NotificationBox").GetComponent<RectTransform>();
                box.offsetMax = new Vector2(rightBorder, box.offsetMax.y);
            }
        }

        // Creeps for the first round. Later rounds respawn them at each round end.
        foreach (var spawn in CreepSpawns)
            spawn.SpawnCreep(instances, LevelInfo);
        // Music on the camera's AudioSource is stopped when sound is off; ToggleAudio starts it
        // again.
        if (!isSoundOn) Camera.GetComponent<AudioSource>().Stop();
        UpdateOrientation();
        UpdateScreenAlwaysOn();
    }

    /// <summary>
    /// Each frame: Escape handling, reaction to a new screen width, the round loop while Running,
    /// and then either the camera glide or, with no dialog open, drag, taps, keys, zoom and
    /// map-bound clamping.
    /// </summary>
    private void Update()
    {
        // handle input
        if (Input.GetKeyDown(KeyCode.Escape)) CloseDialogOrShowQuitDialog();

        // set ortogpaphic camera size
        if (lastWidth != Screen.width)
        {
            // Runs on the first frame, because lastWidth starts at 0, and again whenever the width
            // changes, for example on rotation.
            lastWidth = Screen.width;
            // Portrait keeps the level size; landscape scales it by height over width. Example:
            // size 5 at 1920x1080 gives 5 * 1080 / 1920 = 2.8125, so the landscape view is as tall
            // as the portrait view is wide.
            var orthograpicSize = LevelInfo.GetOrtograpicSize();
            // wider screen = narrower screen
            Camera.orthographicSize = Screen.height > Screen.width
                ? orthograpicSize
                : (float)Screen.height / Screen.width * orthograpicSize;
            // InitNotch moves the coin box and settings button to the offset of the current notch.
            InitNotch();

            // On tower defense levels every platoo is set to team 0 on each of these resize
            // frames.
            if (LevelInfo.IsTowerDefense())
                foreach (var p in instances.platoos) p.team = 0;
        }

        // Start, Pause and Done skip this block entirely, so heroes are not updated and no round
        // scoring happens.
        if (State == GameState.Running)
        {
            heroPlayer.HeroUpdate(Time.deltaTime);
            heroEnemy.HeroUpdate(Time.deltaTime);

            // First Running frame after StartNextRound: count the round, spawn every platoo's
            // unit, announce the round, enable skills and hide the fight button.
            if (!didSpawn)
            {
                roundCounter++;
                didSpawn = true;

                //spawn fighters
                foreach (var platoo in instances.platoos) platoo.SpawnUnit();
                Notification.ShowNewRoundNotification(roundCounter);

                //hide fight button and allow skill button clicking
                EnableSkillButtons();
                FightButton.SetActive(false);

                // The Fog1 object, if present, fades out when the first round starts; Fog2 is
                // removed when round 2 ends.
                if (roundCounter == 1) GameObject.Find("Fog1")?.GetComponent<FadeOutAndDestroyAnimation>().DoTheFading(0);
                AnimateToPosition(centerPosition);
            }
            else
            {
                // check if all fighters died
                var nothingLeft = true;
                // Recounted from instances.fighters every frame. A fighter's team is used as the
                // index, so teams must be 0 or 1.
                var newUnitBalance = new int[2];
                var isTreatsAvaiable = false;
                foreach (var fighter in instances.fighters)
                {
                    nothingLeft = false;
                    newUnitBalance[fighter.team]++;
                    // A living healer shortens the stall timeout for the bird from 20 to 12
                    // seconds.
                    if (fighter.Unit == FighterType.Healer) isTreatsAvaiable = true;
                }

                // Any change in either team's count, spawns included, counts as activity for the
                // stall timer.
                if (unitBalance[0] != newUnitBalance[0] || unitBalance[1] != newUnitBalance[1])
                {
                    // Trace: StartNextRound sets lastKill to -1, and the first count change at
                    // t=100 sets it to 115. With no further change, the bird comes once lastKill <
                    // t-20, that is after t=135, or after t=127 while a healer lives. Later
                    // changes set lastKill to the current time.
                    if (lastKill == -1)
                        // first kill of this round
                        lastKill = Time.time + 15;
                    else
                        lastKill = Time.time;
                    //lose interest in the bird
                    if (birdsAttacking)
                    {
                        // Once fighting resumes, a bird that has not killed anything is removed; a
                        // bird with kills stays.
                        var bird = FindObjectOfType<Bird>();
                        if (bird && bird.kills == 0)
                        {
                            birdsAttacking = false;
                            Destroy(bird.gameObject);
                        }

                        // With no Bird in the scene the bird has died, so the next stall may
                        // summon a new one.
                        if (!bird)
                            //somehow (farm) a bird died
                            birdsAttacking = false;
                    }
                }
                else if (lastKill < Time.time - 12 && isTreatsAvaiable || lastKill < Time.time - 20)
                {
                    //spawn bird
                    if (!birdsAttacking)
                    {
                        // The bird prefab is loaded and instantiated only when no bird is active.
                        // The flag set after this keeps later stalled frames from spawning more.
                        var birdPrefab = Resources.Load("Prefabs/Units/Bird") as GameObject;
                        Instantiate(birdPrefab);
                        Notification.ShowNotification("Killer bird is coming", 0);
                    }

                    birdsAttacking = true; //timeout to allow healer time to heal its minions
                }

                // The field is empty, so the round is scored from unitBalance, which still has
                // last frame's counts. Example with PLAYER_TEAM 0: a last frame of [0, 2] means
                // the enemy had survivors and wins the round.
                if (nothingLeft)
                {
                    didSpawn = false;
                    // The coin reward grows with rounds: 1 for rounds 1-4, 2 for 5-9, 3 for 10-19
                    // and 4 from round 20 on. Round 12 pays 3.
                    var coins = 1;
                    if (roundCounter > 4) coins = 2;
                    if (roundCounter > 9) coins = 3;
                    if (roundCounter > 19) coins = 4;

                    // Farming levels have no round winner. They last ten rounds, and the end of
                    // round 10 ends the match as a loss by setting the winner to ENEMY_TEAM.
                    if (LevelInfo.IsFarmingLevel())
                    {
                        if (roundCounter == 10)
                        {
                            winner = ENEMY_TEAM;
                            ShowGameOverDialog();
                        }
                        else
                        {
                            // Shows the number of the next round, for example "3/10" after round
                            // 2.
                            GameObject.Find("LevelCountText").GetComponent<Text>().text = roundCounter + 1 + "/" + 10;
                        }
                    }
                    else if (unitBalance[PLAYER_TEAM] == unitBalance[ENEMY_TEAM])
                    {
                        // Equal counts, both zero included, give a draw that pays no gold to
                        // either hero.
                        Notification.ShowNotification("Draw");
                    }
                    else if (unitBalance[PLAYER_TEAM] > unitBalance[ENEMY_TEAM])
                    {
                        // A round won by the player pays coins to the player hero; a lost round
                        // pays the same amount to the enemy hero.
                        wonRounds[PLAYER_TEAM]++;

                        heroPlayer.AddGold(coins);
                        if (isSoundOn) GameObject.Find("WinSound").GetComponent<AudioSource>().Play();
                        Notification.ShowNotification("You won the round", coins);
                    }
                    else
                    {
                        wonRounds[ENEMY_TEAM]++;

                        heroEnemy.AddGold(coins);
                        if (isSoundOn) GameObject.Find("LooseSound").GetComponent<AudioSource>().Play();
                        Notification.ShowNotification("You lost the round", 0);
                    }

                    // Both heroes' attack counters restart every round.
                    heroPlayer.numberOfAttacks = 0;
                    heroEnemy.numberOfAttacks = 0;
                    // The enemy controller's action counter drops by one per finished round.
                    enemy.enemyActions--;

                    //next round start
                    DisableSkillButtons();
                    // Back to Start: the fight button fades in and waits for StartNextRound to
                    // begin the next round.
                    State = GameState.Start;
                    FightButton.SetActive(true);
                    FightButton.GetComponent<FadeInAnimation>().DoTheFading(3);

                    if (roundCounter == 2) Destroy(GameObject.Find("Fog2"));

                    //init creeps
                    foreach (var spawn in CreepSpawns) spawn.SpawnCreep(instances, LevelInfo);

                    // At the end of round 2, if farming is still off, the player gets the farming
                    // gift dialog and the enemy 2 gold. Farming taps unlock, and the camera glides
                    // to the first sorted creep spawn.
                    if (!farmingActivated && roundCounter == 2)
                    {
                        ShowFarmingGiftDialog();
                        heroEnemy.AddGold(2);
                        farmingActivated = true;
                        AnimateToPosition(CreepSpawns[0].transform.position);
                    }
                    else if (roundCounter == 5 && !LevelInfo.IsFarmingLevel() && !LevelInfo.IsBossLevel() &&
                             !LevelInfo.IsWarlordLevel() && !LevelInfo.IsConfrontation() && !LevelInfo.IsConquerLevel() &&
                             !LevelInfo.IsDota())
                    {
                        // Round 5 on any level kind not excluded here brings the tower gift dialog
                        // and 1 gold for the enemy hero.
                        ShowTowerGiftDialog();
                        heroEnemy.AddGold(1);

                        // activate all towers for human enemy
                        if (gameObject.GetComponent<EnemyBase>().avaidableFigthers.Contains(FighterType.Archer))
                        {
                            // An enemy whose fighter list includes archers gets its towers too.
                            // Otherwise only the player's side appears: TowersBottom for team 0,
                            // TowersTop for team 1.
                            TowersTop.SetActive(true);
                            TowersBottom.SetActive(true);
                        }
                        else
                        {
                            TowersTop.SetActive(PLAYER_TEAM == 1);
                            TowersBottom.SetActive(PLAYER_TEAM == 0);
                        }
                    }
                    else
                    {
                        // Otherwise the camera returns to y -1.5 for team 0 or 1.5 for team 1.
                        AnimateToPosition(new Vector3(0, PLAYER_TEAM == 0 ? -1.5f : 1.5f, -10));
                    }

                    // tutorial arrow animation
                    if (isTutorial && tutoriaStage == TutorialStages.Skill)
                    {
                        // A round ended during the tutorial's skill step: the arrow goes back to
                        // canvas position (0, 250), the same spot OnClickFighterButton uses, and
                        // the stage returns to Fight.
                        MoveArrowToGameObject(Canvas, 0, 250);
                        tutoriaStage = TutorialStages.Fight;
                    }
                }

                //attach last units
                unitBalance = newUnitBalance;
            }
        }

        // update camera animation
        animationStart += Time.deltaTime;
        // With auto camera on and a glide pending, this frame only moves the camera. Taps, drag,
        // arrow keys and bound clamping resume once the glide ends.
        if (isAutoCameraOn && animateToPosition)
        {
            // Lerp by deltaTime*2 moves that fraction of the remaining distance each frame, about
            // 3.3 percent at 60 fps, so the approach slows near the target.
            var pos = Vector3.Lerp(transform.position, animatePosition, Time.deltaTime * 2);
            pos.z = -10;
            // The glide ends within 0.1 units of the target, or on any touch once 0.5 s have
            // passed since AnimateToPosition.
            transform.position = pos;
            //finish animator if close
            if (Vector2.Distance(transform.position, animatePosition) < 0.1f ||
                Input.touchCount > 0 && animationStart > 0.5) animateToPosition = false;
        }
        else if (!fightersDialog && !fighterInfoDialog && !fighterUpgradeDialog && !heroDialog &&
                 !destroyFighterDialog && !farmingDialog && !farmingGiftDialog && !towerGiftDialog &&
                 !finishTutorialDialog && !gameoverDialog && !quitGameDialog && !finishEverythingDialog)
        {
            // Reached only when every dialog field is null or destroyed. Unity's bool conversion
            // treats a destroyed object as false, so a closed dialog counts as absent.
            Drag.UpdateDrag();
            // After a dialog closes, the cooldown counts down frame by frame and taps are ignored
            // until it reaches zero.
            if (lastDialogClose <= 0)
                CheckClicks();
            else
                lastDialogClose -= Time.deltaTime;

            // arrow key map manipulation
            if (Input.GetKey(KeyCode.RightArrow))
                transform.Translate(new Vector3(arrowKeyNavigationSpeed * Time.deltaTime, 0, 0));
            if (Input.GetKey(KeyCode.LeftArrow))
                transform.Translate(new Vector3(-arrowKeyNavigationSpeed * Time.deltaTime, 0, 0));
            if (Input.GetKey(KeyCode.DownArrow))
                transform.Translate(new Vector3(0, -arrowKeyNavigationSpeed * Time.deltaTime, 0));
            if (Input.GetKey(KeyCode.UpArrow))
                transform.Translate(new Vector3(0, arrowKeyNavigationSpeed * Time.deltaTime, 0));

            // arrow key zoom manipulation
            if (Input.GetKey(KeyCode.Comma))
            {
                // Zooming in stops at an orthographic size of 1.5.
                Camera.orthographicSize -= 0.1f;
                Camera.orthographicSize = Mathf.Max(Camera.orthographicSize, 1.5f);
            }

            if (Input.GetKey(KeyCode.Period))
            {
                Camera.orthographicSize += 0.1f;
                // Zooming out is capped at 4.5 in portrait and 3 in landscape.
                var maxSize = 4.5f;
                if (Screen.width > Screen.height) maxSize = 3f;
                Camera.orthographicSize = Mathf.Min(Camera.orthographicSize, maxSize);
            }

            // stop at map bounds
            var bounds = OrthographicBounds(Camera);
            // Right and top edges are clamped first, then bounds are recomputed for the left and
            // bottom checks. If the view is wider than the map, the left clamp wins because it
            // runs last. Example: cameraMaxX 5, half-width 2 and camera x 4 give max.x 6, so x
            // becomes 3.
            if (bounds.max.x > cameraMaxX)
            {
                // Bounds come from Camera's transform while the correction is written to this
                // object's transform, so the two must move together. Hitting a bound also cancels
                // any glide.
                transform.position = new Vector3(cameraMaxX - bounds.extents.x, transform.position.y,
                    transform.position.z);
                ResetAnimations();
            }

            // stop at map bounds
            if (bounds.max.y > cameraMaxY)
            {
                transform.position = new Vector3(transform.position.x, cameraMaxY - bounds.extents.y,
                    transform.position.z);
                ResetAnimations();
            }

            // Recomputed so the left and bottom checks see the position after the right and top
            // corrections.
            bounds = OrthographicBounds(Camera);
            if (bounds.min.x < -cameraMaxX)
            {
                transform.position = new Vector3(-cameraMaxX + bounds.extents.x, transform.position.y,
                    transform.position.z);
                ResetAnimations();
            }

            // The bottom limit is cameraMinY rather than a mirrored maximum, so the vertical range
            // need not be symmetric.
            if (bounds.min.y < cameraMinY)
            {
                transform.position = new Vector3(transform.position.x, cameraMinY + bounds.extents.y,
                    transform.position.z);
                ResetAnimations();
            }
        }
    }

    /// <summary>
    /// Starts a glide that Update carries out only while auto camera is on. Resetting
    /// animationStart restarts the 0.5 s window in which touches cannot cancel it.
    /// </summary>
    private void AnimateToPosition(Vector3 position)
    {
        animationStart = 0;
        animatePosition = position;
        animateToPosition = true;
    }

    /// <summary>
    /// Called when a map bound is hit, so the glide stops pushing the camera against that bound.
    /// </summary>
    private void ResetAnimations()
    {
        animateToPosition = false;
    }

    /// <summary>
    /// Each skill button is switched individually; the list was filled once in Start.
    /// </summary>
    internal void DisableSkillButtons()
    {
        foreach (var button in skillButtons) button.interactable = false;
    }

    internal void EnableSkillButtons()
    {
        foreach (var button in skillButtons) button.interactable = true;
    }

    /// <summary>
    /// Builds the enemy hero from LevelInfo, applies per-level setup, and attaches one enemy
    /// controller component in each switch case. It then wires the controller to the hero, the
    /// level's fighter list and the enemy team, and sets the enemy skill icons.
    /// </summary>
    private void InitEnemyHero()
    {
        var heroInfo = HeroInfo.GetHeroInfo(LevelInfo.type);
        // The hero prefab path comes from the level type's HeroInfo.
        var hero = Instantiate(Resources.Load("Prefabs/Heroes/" + heroInfo.objectName)) as GameObject;
        hero.transform.position = LevelInfo.GetEnemyHeroPosition();
        hero.transform.rotation = Quaternion.Euler(0, 0, (PLAYER_TEAM == 0) ? 0 : 180);
        heroEnemy = hero.GetComponent<Hero>();
        // Enemy hero health, damage and regeneration come from the level, not from a HeroInfo
        // entry.
        heroEnemy.Init(LevelInfo.health, LevelInfo.damage, LevelInfo.regen);
        heroEnemy.SetupEnemySkills(LevelInfo.skills);
        heroEnemy.LevelInfo = LevelInfo;
        heroEnemy.BigHealthbar = GameObject.Find("HealthbarEnemy")?.GetComponent<RectTransform>();
        heroEnemy.BigHealthbarWrapper = GameObject.Find("HealthbarWrapperEnemy")?.GetComponent<RectTransform>();
        // SmartAttacks is added by default; Spider1 and Human1 remove it again below.
        heroEnemy.SpecialHeroUpgrades.Add(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.SmartAttacks);

        // Per-level setup. Several cases write heroPlayer fields, so the player hero must already
        // exist. The farming cases index CreepSpawns up to 18, so those scenes need at least 19
        // spawns in sorted name order.
        switch (LevelInfo.lvl)
        {
            case Level.Spider1:
                heroPlayer.nextSkill[0] = 0;
                gameObject.AddComponent<SpiderEnemy>();
                heroEnemy.SpecialHeroUpgrades.Remove(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.SmartAttacks);
                break;
            case Level.Human1:
                gameObject.AddComponent<HumanSimpleEnemy>();
                heroEnemy.SpecialHeroUpgrades.Remove(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.SmartAttacks);
                // On Human1 the enemy hero starts with 2 gold less than its default.
                heroEnemy.gold -= 2;
                break;
            case Level.Farming1:
                heroPlayer.gold = 15;
                farmingActivated = true;
                gameObject.AddComponent<SpiderEnemy>();
                // Each farming spawn gets a single level that lists the creeps it spawns.
                CreepSpawns[0].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[1].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[2].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[3].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[4].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[5].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[6].Levels = new[] { new[] { FighterType.Bat, FighterType.SpiderCrap } };
                CreepSpawns[7].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[8].Levels = new[] { new[] { FighterType.Bat, FighterType.Bat, FighterType.Bat } };
                CreepSpawns[9].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[10].Levels = new[] { new[] { FighterType.SpiderCrap } };
                CreepSpawns[11].Levels = new[] { new[] { FighterType.Scorpion } };
                CreepSpawns[12].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[13].Levels = new[] { new[] { FighterType.Scorpion } };
                CreepSpawns[14].Levels = new[] { new[] { FighterType.Golem } };
                CreepSpawns[15].Levels = new[] { new[] { FighterType.BloodyEye, FighterType.BloodyEye } };
                CreepSpawns[16].Levels = new[] { new[] { FighterType.BloodyEye, FighterType.BloodyEye } };
                CreepSpawns[17].Levels = new[] { new[] { FighterType.Golem } };

                // Spawn 18 gets one level with no creeps.
                CreepSpawns[18].Levels = new[] { new FighterType[0] };
                // Farming levels move the enemy hero, overriding GetEnemyHeroPosition.
                hero.transform.position = new Vector3(0, 3.7f, 0);
                break;
            case Level.Farming2:
                heroPlayer.gold = 12;
                farmingActivated = true;
                gameObject.AddComponent<SpiderEnemy>();
                CreepSpawns[0].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[1].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[2].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[3].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[4].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[5].Levels = new[] { new[] { FighterType.Bat } };
                CreepSpawns[6].Levels = new[] { new[] { FighterType.Bat, FighterType.SpiderCrap } };
                CreepSpawns[7].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[8].Levels = new[] { new[] { FighterType.Bat, FighterType.BloodyEye, FighterType.Bat } };
                CreepSpawns[9].Levels = new[] { new[] { FighterType.BloodyEye } };
                CreepSpawns[10].Levels = new[] { new[] { FighterType.SpiderCrap } };
                CreepSpawns[11].Levels = new[] { new[] { FighterType.Scorpion } };
                CreepSpawns[12].Levels = new[] { new[] { FighterType.SpiderCrap } };
                CreepSpawns[13].Levels = new[] { new[] { FighterType.Scorpion } };
                CreepSpawns[14].Levels = new[] { new[] { FighterType.Golem } };
                CreepSpawns[15].Levels = new[] { new[] { FighterType.BloodyEye, FighterType.Scorpion } };
                CreepSpawns[16].Levels = new[] { new[] { FighterType.BloodyEye, FighterType.SpiderCrap } };
                CreepSpawns[17].Levels = new[] { new[] { FighterType.Golem } };
                CreepSpawns[18].Levels = new[] { new FighterType[0] };
                hero.transform.position = new Vector3(0, 3.7f, 0);
                break;
            case Level.Boss1:
                heroPlayer.gold = 8;
                heroEnemy.gold = 8;
                farmingActivated = true;
                gameObject.AddComponent<HumanEnemy>();
                break;
            case Level.Boss2:
                heroPlayer.gold = 8;
                heroEnemy.gold = 8;
                farmingActivated = true;
                gameObject.AddComponent<HumanEnemy>();
                break;
            case Level.Warloard1:
                heroPlayer.gold = 12;
                heroEnemy.gold = 12;
                farmingActivated = true;
                gameObject.AddComponent<HumanEnemy>();
                // On Warloard1, spawns 0 to 3 step through five levels of one creep each, from Bat
                // up to Golem.
                CreepSpawns[0].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem }
                };
                CreepSpawns[1].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem }
                };
                CreepSpawns[2].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem }
                };
                CreepSpawns[3].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem }
                };
                break;
            case Level.Warloard2:
                heroPlayer.gold = 12;
                heroEnemy.gold = 12;
                farmingActivated = true;
                gameObject.AddComponent<HumanEnemy>();
                // Warloard2 repeats that list and adds two more Golem levels, seven in all.
                CreepSpawns[0].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem }
                };
                CreepSpawns[1].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem }
                };
                CreepSpawns[2].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem }
                };
                CreepSpawns[3].Levels = new[]
                {
                    new[] { FighterType.Bat },
                    new[] { FighterType.BloodyEye },
                    new[] { FighterType.SpiderCrap },
                    new[] { FighterType.Scorpion },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem },
                    new[] { FighterType.Golem }
                };
                break;
            case Level.Confrontation1:
                // Confrontation1 leaves both heroes' gold at their defaults.
                farmingActivated = true;
                gameObject.AddComponent<HumanEnemy>();
                break;
            case Level.Confrontation2:
                heroPlayer.gold = 5;
                heroEnemy.gold = 7;
                farmingActivated = true;
                gameObject.AddComponent<HumanEnemy>();
                break;
            // Both Conquer levels share this setup and keep the default gold.
            case Level.Conquer1:
            case Level.Conquer2:
                gameObject.AddComponent<ConquerEnemy>();
                farmingActivated = true;
                break;
            case Level.Dota1:
                heroPlayer.gold = 8;
                heroEnemy.gold = 8;
                gameObject.AddComponent<HumanEnemy>();
                farmingActivated = true;
                break;
            case Level.Dota2:
                heroPlayer.gold = 8;
                heroEnemy.gold = 10;
                gameObject.AddComponent<HumanEnemy>();
                farmingActivated = true;

                // On Dota2 the enemy defense towers, found by name, get upgrades; tower 3 gets
                // both a lightning and an arrow upgrade.
                GameObject.Find("DefenseTowerEnemy1").GetComponent<DefenseTower>()
                    .AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseLightningHit1));
                GameObject.Find("DefenseTowerEnemy2").GetComponent<DefenseTower>()
                    .AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseLightningHit1));
                GameObject.Find("DefenseTowerEnemy3").GetComponent<DefenseTower>()
                    .AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseLightningHit1));
                GameObject.Find("DefenseTowerEnemy3").GetComponent<DefenseTower>()
                    .AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArrowHit1));
                GameObject.Find("DefenseTowerEnemy4").GetComponent<DefenseTower>()
                    .AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArrowHit1));
                GameObject.Find("DefenseTowerEnemy5").GetComponent<DefenseTower>()
                    .AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseArrowHit1));
                break;
            default:
                // Any level without its own case gets a HumanEnemy and default gold.
                gameObject.AddComponent<HumanEnemy>();
                break;
        }

        // GetComponent finds the controller the switch just added. Its team is the opposite of
        // PLAYER_TEAM, the same value as ENEMY_TEAM.
        enemy = GetComponent<EnemyBase>();
        enemy.Hero = heroEnemy;
        enemy.avaidableFigthers = LevelInfo.figthers;
        enemy.team = (PLAYER_TEAM == 0) ? 1 : 0;

        // set skill images
        var i = 0;
        // Skill icons go on the enemy hero's transform children from index 2 upward, one per level
        // skill, so the prefab needs at least 2 + skill-count children.
        foreach (var skill in LevelInfo.skills)
        {
            var skillInfo = SkillInfo.GetSkillInfo(skill);
            heroEnemy.unitTransform.GetChild(2 + i).GetComponent<SpriteRenderer>().sprite =
                Resources.Load<Sprite>("UI/" + skillInfo.images[0]);
            i++;
        }
    }

    /// <summary>
    /// The hero id comes from the PlayerPrefs key "hero", which returns 0 when never saved. Tower
    /// defense levels always use the statue hero instead.
    /// </summary>
    private void InitPlayerHero()
    {
        var heroId = PlayerPrefs.GetInt("hero");
        if (LevelInfo.IsTowerDefense())
            heroId = (int)HeroMenu.Hero.StatuePlayer;
        var heroInfo = HeroInfo.GetHeroInfoById(heroId);
        var hero = Instantiate(Resources.Load("Prefabs/Heroes/" + heroInfo.objectName)) as GameObject;
        hero.transform.position = LevelInfo.GetPlayerHeroPosition();
        // The player hero's rotation is the opposite of the enemy's: 180 for team 0, 0 for team 1.
        hero.transform.rotation = Quaternion.Euler(0, 0, (PLAYER_TEAM == 0) ? 180 : 0);
        heroPlayer = hero.GetComponent<Hero>();
        heroPlayer.Init(heroInfo);
        heroPlayer.LevelInfo = LevelInfo;
        heroPlayer.SetupSkills();
        // The null-conditional lookups leave the big bars null in scenes without these healthbar
        // objects.
        heroPlayer.BigHealthbar = GameObject.Find("HealthbarPlayer")?.GetComponent<RectTransform>();
        heroPlayer.BigHealthbarWrapper = GameObject.Find("HealthbarWrapperPlayer")?.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Shifts the coin box and settings button down by 40 percent of the notch height in canvas
    /// units. Example: a 100 px notch at scale factor 2 gives 20 units. On the first call
    /// notchOffset is 0, so both move down 20; a later call with no notch gives -20 and moves them
    /// back.
    /// </summary>
    private void InitNotch()
    {
        const float topOffset = 0.4f;
        // Height between the top of the safe area and the top of the screen, divided by the canvas
        // scale factor to get canvas units.
        var notch = (Screen.height - Screen.safeArea.yMax) / GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor;
        notch *= topOffset;
        // Only the change since the last call is applied, so repeated calls do not add up.
        notch -= notchOffset;
        notchOffset += notch;

        GameObject.Find("CoinBox").GetComponent<RectTransform>().anchoredPosition += Vector2.down * notch;

        var settingsButton = GameObject.Find("SettingsButton");
        if (settingsButton) settingsButton.GetComponent<RectTransform>().anchoredPosition += Vector2.down * notch;
    }

    /// <summary>
    /// Visible area around the camera: height is twice the orthographic size and width is height
    /// times the aspect ratio. Example: size 4 on 1080x1920 gives 8 by 4.5. Depth is 0, so only the
    /// x and y limits matter.
    /// </summary>
    private static Bounds OrthographicBounds(Camera camera)
    {
        var screenAspect = (float)Screen.width / Screen.height;
        var cameraHeight = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }

    /// <summary>
    /// Turns a press and release on the same world object into a dialog. Multi-touch and any press
    /// or release over UI are ignored. A release farther than half the screen dpi from the press,
    /// for example 160 px at 320 dpi, counts as a drag and does nothing.
    /// </summary>
    private void CheckClicks()
    {
        if (Input.touches.Length > 1)
            return;

        var fingerId = -1;
        // A fingerId of -1 makes the event system check the mouse pointer; with exactly one touch,
        // that touch's id is checked instead.
        if (Input.touches.Length == 1) fingerId = Input.GetTouch(0).fingerId;

        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject(fingerId))
        {
            touchStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // A raycast with a zero direction only tests the collider under the point.
            var hit = Physics2D.Raycast(Camera.ScreenToWorldPoint(touchStartPosition), Vector2.zero);
            if (hit)
                gameObjectOnButtonDown = hit.transform.gameObject;
        }

        if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject(fingerId))
        {
            var touchEndPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (Vector2.Distance(touchStartPosition, touchEndPosition) > UserSettings.GetDpi() / 2) return;


            var hit = Physics2D.Raycast(Camera.ScreenToWorldPoint(touchEndPosition), Vector2.zero);

            // The press and release objects are matched by name, not by reference.
            if (hit && gameObjectOnButtonDown && gameObjectOnButtonDown.name.Equals(hit.transform.gameObject.name))
            {
                if (hit.transform.gameObject.tag.Equals("Platoo"))
                {
                    var platoo = hit.transform.gameObject.GetComponent<Platoo>();
                    // Own platoos respond on the mid lane always, and on side lanes only once
                    // farming is on. An empty platoo opens the buy dialog and an occupied one the
                    // upgrade dialog.
                    if (platoo.team == heroPlayer.team&& (platoo.isMidLane || farmingActivated))
                    {
                        if (platoo.unit == FighterType.None)
                            ShowFightersDialog(platoo);
                        else
                            ShowFighterUpgradeDialog(platoo);
                        return;
                    }
                }
                else if (hit.transform.gameObject.tag.Equals("Defense"))
                {
                    var defenseTower = hit.transform.gameObject.GetComponent<DefenseTower>();
                    if (defenseTower.team == heroPlayer.team)
                    {
                        ShowDefenseUpgradeDialog(defenseTower);
                        return;
                    }
                }
                else if (hit.transform.gameObject.name.Equals("CampFire0"))
                {
                    // The object named CampFire0 opens the player hero's dialog.
                    ShowHeroDialog();
                    return;
                }
                else if (hit.transform.gameObject.tag.Equals("CreepSpawn"))
                {
                    var creepSpawn = hit.transform.gameObject.GetComponent<CreepSpawn>();
                    // Farming dialogs open only for the opponent's spawns, and only after farming
                    // has been unlocked.
                    if (creepSpawn.Team != heroPlayer.team && farmingActivated)
                    {
                        ShowFarmingDialog(creepSpawn);
                        return;
                    }
                }
                else if (hit.transform.gameObject.tag.Equals("Golem"))
                {
                    // A tap on a golem opens the farming dialog of the spawn it belongs to.
                    var creepSpawn = hit.transform.gameObject.GetComponent<Golem>().creepSpawn;
                    if (creepSpawn.Team != heroPlayer.team && farmingActivated) ShowFarmingDialog(creepSpawn);
                }
            }
        }
    }

    /// <summary>
    /// Perfect-game check: the player won, the enemy won no round, and the level's perfect flag is
    /// not yet saved. Farming levels also need at most 6 or 7 rounds and the tower defense levels
    /// at least 10 or 2 lifes; any other level qualifies on the base test. Once ShowGameOverDialog
    /// saves the flag, later calls return false.
    /// </summary>
    private bool IsUntouchableAchievements()
    {
        if (winner == 0 && wonRounds[1] == 0 && !UserSettings.GetPerfectUnlocked(LevelInfo.id))
        {
            if (LevelInfo.lvl == Level.Farming1)
            {
                if (roundCounter <= 6) return true;
            }
            else if (LevelInfo.lvl == Level.Farming2)
            {
                if (roundCounter <= 7) return true;
            }
            else if (LevelInfo.lvl == Level.TowerDefense1)
            {
                if (Lifes >= 10) return true;
            }
            else if (LevelInfo.lvl == Level.TowerDefense2)
            {
                if (Lifes >= 2) return true;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the player won and the level is not yet in the saved unlocked list. It turns false
    /// once ShowGameOverDialog saves the level, so every check must come before that save.
    /// </summary>
    private bool IsFirstWinOfLevel()
    {
        var unlockedLevels = UserSettings.GetUnlockedLevels();
        return winner == 0 && !unlockedLevels.Contains(LevelInfo.lvl);
    }

    /// <summary>
    /// Only the first call acts, because winner is still -1. The winner's round count is raised
    /// before the dialog reads wonRounds, and State becomes Done after the dialog so the round loop
    /// stops.
    /// </summary>
    public void SetGameOver(int winnerTeam)
    {
        if (winner == -1)
        {
            wonRounds[winnerTeam]++;
            winner = winnerTeam;
            ShowGameOverDialog();
            State = GameState.Done;
        }
    }

    /// <summary>
    /// Ends the tutorial when a skill is used during the Skill stage: the UI arrow is destroyed and
    /// the finish dialog follows one second later.
    /// </summary>
    public void ActivactedSkill()
    {
        if (isTutorial && tutoriaStage == TutorialStages.Skill)
        {
            Destroy(GameObject.Find("ArrowHintUI"));
            StartCoroutine(ShowFinishTutorialDialogDelayed());
        }
    }

    /// <summary>
    /// Logs a level_end analytics event with the level id, seconds since load, coins awarded and
    /// whether the player won. The coroutine then yields once and ends.
    /// </summary>
    private IEnumerator LogLevelFinish(int rewardTotal)
    {
        var parameters = new[]
        {
            new Parameter("level", LevelInfo.id),
            new Parameter("time", Time.timeSinceLevelLoad),
            new Parameter("reward", rewardTotal),
            new Parameter("winner", winner == 0 ? "yes" : "no")
        };
        Analytics.LogEvent("level_end", parameters);
        yield return 0;
    }

    /// <summary>
    /// Logs the tutorial-begin analytics event from a coroutine that yields once and ends.
    /// </summary>
    private static IEnumerator LogTutorialBeginEvent()
    {
        Analytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
        yield return 0;
    }

    // actions
    private void OnClickFighterButton(Platoo platoo, FighterType unit)
    {
        // Extras are reset before the cost is read, just as the buy dialog does when it shows
        // prices.
        var fighterInfo = FighterInfo.GetFighterInfo(unit);
        fighterInfo.ResetExtras();
        // When RemoveGold reports failure nothing is bought and the dialog stays open.
        if (heroPlayer.RemoveGold(fighterInfo.cost))
        {
            // A side-lane purchase raises the cost of every opposing spawn on the same lane by the
            // fighter's price.
            platoo.SetUnit(unit);

            // update creep cost for side lanes
            if (!platoo.isMidLane)
                foreach (var cs in CreepSpawns)
                    if (cs.Lane == platoo.lane && cs.Team != platoo.team)
                        cs.IncreaseCost(fighterInfo.cost);

            //calculate if full house
            var full = true;
            // Full house means every platoo of PLAYER_TEAM holds a unit, checked after this
            // purchase.
            foreach (var p in instances.platoos)
            {
                if (p.team != PLAYER_TEAM) continue;
                if (p.unit == FighterType.None)
                {
                    full = false;
                    break;
                }
            }

            // The 5 gold bonus is paid at most once per match.
            if (full && !platoosOccupiedBonusDone)
            {
                platoosOccupiedBonusDone = true;
                var bonus = 5;
                heroPlayer.AddGold(bonus);
                Notification.ShowNotification("Full house bonus", bonus);
            }

            // Same 0.2 s tap cooldown as CloseDialog, since this purchase destroys the dialog
            // directly.
            lastDialogClose = 0.2f;
            Destroy(fightersDialog);
            if (isSoundOn) GameObject.Find("BuildSound").GetComponent<AudioSource>().Play();

            // The first purchase while waiting in Start shows the fight button; tower defense
            // levels never show it here.
            if (!LevelInfo.IsTowerDefense() && !FightButton.activeSelf && State == GameState.Start)
            {
                FightButton.SetActive(true);
                FightButton.GetComponent<FadeInAnimation>().DoTheFading(0);
            }
        }

        // tutorial arrow animation
        if (isTutorial && tutoriaStage == TutorialStages.BuyFighter)
        {
            // The tutorial moves from BuyFighter to Fight whether or not the purchase went
            // through.
            MoveArrowToGameObject(Canvas, 0, 250);
            tutoriaStage = TutorialStages.Fight;
        }
    }

    /// <summary>
    /// A paid upgrade rebuilds the dialog after DestroyImmediate. Destroy waits until the end of
    /// the frame, and ShowFighterUpgradeDialog finds its parts by name, so the old dialog would
    /// still be found.
    /// </summary>
    private void OnClickUpgradeButton(Platoo platoo, UpgradeInfo info)
    {
        if (heroPlayer.RemoveGold(info.cost))
        {
            platoo.upgrades.Add(info.type);
            DestroyImmediate(fighterUpgradeDialog);
            ShowFighterUpgradeDialog(platoo);
            // The showcase unit is refreshed; side-lane upgrades also raise the cost of the
            // opponent's spawns on that lane by the upgrade price.
            platoo.SetupUpgradesForShowOffUnit();

            // update creep cost for side lanes
            if (!platoo.isMidLane)
                foreach (var cs in CreepSpawns)
                    if (cs.Lane == platoo.lane && cs.Team != platoo.team)
                        cs.IncreaseCost(info.cost);

            PlayClickSound();
        }
    }

    /// <summary>
    /// Same rebuild pattern for defense towers, with no change to creep costs.
    /// </summary>
    private void OnClickUpgradeButton(DefenseTower defenseTower, UpgradeInfo info)
    {
        if (heroPlayer.RemoveGold(info.cost))
        {
            defenseTower.AddUpgrade(info);
            DestroyImmediate(fighterUpgradeDialog);
            ShowDefenseUpgradeDialog(defenseTower);

            PlayClickSound();
        }
    }

    /// <summary>
    /// CloseFighterUpgradeDialog already closes the destroy confirmation as well.
    /// </summary>
    private void OnClickDestroyYesButton(Platoo platoo)
    {
        platoo.RemoveUnit();
        CloseFighterUpgradeDialog();
        CloseDestroyFighterDialog();
        PlayClickSound();
    }

    private void OnClickDestroyYesButton(DefenseTower defenseTower)
    {
        defenseTower.Kill(-1);
        CloseFighterUpgradeDialog();
        CloseDestroyFighterDialog();
        PlayClickSound();
    }

    /// <summary>
    /// Places a free Swordman on the player's first empty side-lane platoo that is not a tower. If
    /// none is free, nothing is placed and the dialog still closes.
    /// </summary>
    private void OnClickFarmingGiftOnFarm()
    {
        foreach (var p in instances.platoos)
        {
            if (p.team != PLAYER_TEAM || p.isMidLane || p.isTower || p.unit != FighterType.None) continue;
            p.SetUnit(FighterType.Swordman);
            break;
        }

        CloseFarmingGiftDialog();
        PlayClickSound();
    }

    /// <summary>
    /// Same gift, but placed on the first empty mid-lane platoo that is not a tower.
    /// </summary>
    private void OnClickFarmingGiftOnHero()
    {
        foreach (var p in instances.platoos)
        {
            if (p.team != PLAYER_TEAM || !p.isMidLane || p.isTower || p.unit != FighterType.None) continue;
            p.SetUnit(FighterType.Swordman);
            break;
        }

        CloseFarmingGiftDialog();
        PlayClickSound();
    }

    /// <summary>
    /// Archer gift on the player's first empty mid-lane platoo that is not a tower.
    /// </summary>
    private void OnClickTowerGiftOnHero()
    {
        foreach (var p in instances.platoos)
        {
            if (p.team != PLAYER_TEAM || !p.isMidLane || p.isTower || p.unit != FighterType.None) continue;
            p.SetUnit(FighterType.Archer);
            break;
        }

        CloseTowerGiftDialog();
        PlayClickSound();
    }

    /// <summary>
    /// Archer gift on the player's first empty tower platoo.
    /// </summary>
    private void OnClickTowerGiftOnTower()
    {
        foreach (var p in instances.platoos)
        {
            if (p.team == PLAYER_TEAM && p.isTower && p.unit == FighterType.None)
            {
                p.SetUnit(FighterType.Archer);
                break;
            }
        }

        CloseTowerGiftDialog();
        PlayClickSound();
    }

    // Dialogs
    private void ShowDefenseUpgradeDialog(DefenseTower defenseTower)
    {
        // Defense towers reuse the fighter upgrade prefab, with the info text and options boxes
        // removed. Every later Find relies on this dialog being the only active object with these
        // names.
        fighterUpgradeDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FighterUpgradeDialog")) as GameObject;
        var ownedBox = GameObject.Find("ContentBoxOwnedUpgrades");
        var availableBox = GameObject.Find("ContentBoxAvaidableUpgrades");
        var options = GameObject.Find("ContentBoxOptions");

        Destroy(GameObject.Find("ContentBoxInfoText"));
        Destroy(options);

        // full with content and remove unused boxes
        foreach (var text in fighterUpgradeDialog.GetComponentsInChildren<Text>())
        {
            if (text.name.Equals("TitleText"))
                text.text = "Defense";
            else if (text.name.Equals("UnitHealth"))
            {
                // The health text is handed to the tower through uiUpdateHealth.
                text.text = $"{(int)defenseTower.health}";
                defenseTower.uiUpdateHealth = text.GetComponent<HealthUpdate>();
            }
            else if (text.name.Equals("UnitDamage"))
                text.text = $"{defenseTower.damage}";
            else if (text.name.Equals("UnitArmor"))
                text.text = $"{defenseTower.arrowHitMultiplier + 1}";
            else if (text.name.Equals("UnitKills"))
            {
                // Zero means no further upgrade, so only the count is shown; otherwise it reads
                // like "Kills: 3/5".
                if (defenseTower.GetNextHeroUpgradeKills() == 0)
                    text.text = "Kills: " + defenseTower.kills;
                else
                    text.text = "Kills: " + defenseTower.kills + "/" + defenseTower.GetNextHeroUpgradeKills();
            }
            else if (text.name.Equals("UnitLifesteal"))
                text.text = $"{defenseTower.armor}";
            else if (text.name.Equals("UnitFire"))
            {
                // The fire and lightning values are written and shown only when the tower has that
                // multiplier.
                if (defenseTower.fireHitMultiplier > 0)
                {
                    text.text = $"{defenseTower.fireHitMultiplier}";
                    text.enabled = true;
                }
            }
            else if (text.name.Equals("UnitLightning"))
            {
                if (defenseTower.lightningHitMultiplier > 0)
                {
                    text.text = $"{defenseTower.lightningHitMultiplier}";
                    text.enabled = true;
                }
            }
        }

        foreach (var image in fighterUpgradeDialog.GetComponentsInChildren<Image>())
        {
            if (image.name.Equals("FigtherImage"))
                image.sprite = Resources.LoadAll<Sprite>("Units/preview")[30];
            else if (image.name.Equals("WeaponImage"))
                image.sprite =
                    Resources.LoadAll<Sprite>("Units/items")[FighterInfo.GetWeaponResourceIndexByType(FighterInfo.Weapon
                        .SWORD)];
            else if (image.name.Equals("ArmorImage"))
                image.sprite = Resources.LoadAll<Sprite>("Units/items")[43];
            else if (image.name.Equals("NextHeroUpgradeProgress"))
            {
                // Fill ratio of kills to the next threshold; past the last threshold the bar is full.
                var progress = (float)defenseTower.kills / defenseTower.GetNextHeroUpgradeKills();
                // The float division by zero above yields infinity or NaN without throwing, and
                // this line replaces it with 1.
                if (defenseTower.GetNextHeroUpgradeKills() == 0) progress = 1;
                image.transform.localScale = new Vector3(progress, 1, 1);
            }
            else if (image.name.Equals("LifestealImage"))
            {
                image.sprite = Resources.LoadAll<Sprite>("Units/items")[1];
            }
            else if (image.name.Equals("LightningImage"))
            {
                if (defenseTower.lightningHitMultiplier > 0) image.enabled = true;
            }
            else if (image.name.Equals("FireImage"))
            {
                if (defenseTower.fireHitMultiplier > 0) image.enabled = true;
            }
        }

        // Tower defense levels lose the destroy button.
        if (LevelInfo.IsTowerDefense()) Destroy(GameObject.Find("DestroyButton"));

        // Existing listeners are cleared so that only the confirmation dialog opens.
        foreach (var button in fighterUpgradeDialog.GetComponentsInChildren<Button>())
            if (button.name.Equals("DestroyButton"))
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => { ShowDestroyFighterDialog(defenseTower); });
            }

        // Owned upgrades are removed from the tower's list before items are built.
        var availableUpgrades = defenseTower.AvailableUpgrades;
        availableUpgrades.RemoveAll(upgrade => defenseTower.upgrades.Contains(upgrade));

        // load available upgrades
        if (defenseTower.AvailableUpgrades.Count == 0)
        {
            availableBox.SetActive(false);
        }
        else
        {
            // Each item clones the UpgradeItem template found by name into the box; scale is reset
            // to 1 after parenting.
            foreach (var type in availableUpgrades)
            {
                var upInfo = UpgradeInfo.GetUpgradeInfo(type);
                var upgradeItem = Instantiate(GameObject.Find("UpgradeItem"), availableBox.transform);
                upgradeItem.transform.localScale = new Vector3(1, 1, 1);

                // fill layout
                foreach (var t in upgradeItem.GetComponentsInChildren<Text>())
                {
                    if (t.name.Equals("UpgradeValueText"))
                        t.text = upInfo.title + " +" + upInfo.value;
                    else if (t.name.Equals("UpgradeCostText"))
                        t.text = $"{upInfo.cost}";
                }

                foreach (var image in upgradeItem.GetComponentsInChildren<Image>())
                    if (image.name.Equals("UpgradeImage"))
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[upInfo.resourceIndex];

                // foreach creates a fresh upInfo each iteration, so each button's lambda buys its
                // own upgrade.
                upgradeItem.GetComponentInChildren<Button>().onClick
                    .AddListener(() => { OnClickUpgradeButton(defenseTower, upInfo); });
                upgradeItem.GetComponent<CostTint>().enabled = true;
                upgradeItem.GetComponent<CostTint>().cost = upInfo.cost;
                // CostTint gets the price and the player's current gold.
                upgradeItem.GetComponent<CostTint>().UpdateCost(heroPlayer.gold);
            }

            // update size of grid layout
            var size = availableBox.GetComponent<RectTransform>().sizeDelta;
            // Rows of three at 110 each; (n + 2) / 3 rounds up, so 4 upgrades give 2 rows and a
            // height of 220.
            availableBox.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,
                110 * ((defenseTower.AvailableUpgrades.Count + 2) / 3));
        }

        // load owned upgrades
        if (defenseTower.upgrades.Count == 0)
        {
            ownedBox.SetActive(false);
        }
        else
        {
            // Children are cleared before the owned items are added.
            foreach (Transform child in ownedBox.transform)
                Destroy(child.gameObject);

            foreach (var type in defenseTower.upgrades)
            {
                var upInfo = UpgradeInfo.GetUpgradeInfo(type);
                var upgradedItem = Instantiate(GameObject.Find("UpgradedItem"), ownedBox.transform);
                upgradedItem.transform.localScale = new Vector3(1, 1, 1);

                // fill layout
                foreach (var image in upgradedItem.GetComponentsInChildren<Image>())
                    if (image.name.Equals("UpgradeImage"))
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[upInfo.resourceIndex];

                foreach (var t in upgradedItem.GetComponentsInChildren<Text>())
                    if (t.name.Equals("UpgradeText"))
                        t.text = "+" + upInfo.value + " " + upInfo.title;
            }

            // update size of grid layout
            var size = ownedBox.GetComponent<RectTransform>().sizeDelta;
            // Rows of two at 40 plus 20: 3 owned upgrades give 2 rows and a height of 100.
            ownedBox.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,
                40 * ((defenseTower.upgrades.Count + 1) / 2) + 20);
        }

        // This close button also closes any open destroy confirmation.
        GameObject.Find("FighterUpgradeCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseFighterUpgradeDialog);
        PlayClickSound();
    }

    /// <summary>
    /// Builds the upgrade dialog for a platoo from FighterInfo with its upgrades applied. It is
    /// also called to rebuild after every purchase or hunter choice, each time after the previous
    /// dialog was destroyed immediately.
    /// </summary>
    private void ShowFighterUpgradeDialog(Platoo platoo)
    {
        fighterUpgradeDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FighterUpgradeDialog")) as GameObject;
        var ownedBox = GameObject.Find("ContentBoxOwnedUpgrades");
        var availableBox = GameObject.Find("ContentBoxAvaidableUpgrades");
        var progressBox = GameObject.Find("ContentBoxUpgradeProgress");
        var options = GameObject.Find("ContentBoxOptions");
        var infoBox = GameObject.Find("ContentBoxInfoText");

        var fighterInfo = FighterInfo.GetFighterInfoWithUpgrades(platoo.unit, platoo.upgrades);
        var infoText = GameObject.Find("InfoText");
        infoText.GetComponent<Text>().text = fighterInfo.description;
        // The layout is forced so the text's height reflects the new description before the info
        // box is sized to it plus 30.
        LayoutRebuilder.ForceRebuildLayoutImmediate(infoText.GetComponent<RectTransform>());
        var size = infoBox.GetComponent<RectTransform>().sizeDelta;
        infoBox.GetComponent<RectTransform>().sizeDelta =
            new Vector2(size.x, infoText.GetComponent<RectTransform>().sizeDelta.y + 30);

        // Healing fighters get no upgrade progress box.
        progressBox.SetActive(fighterInfo.weaponType != FighterInfo.Weapon.HEAL);

        // fill options
        if (platoo.unit == FighterType.Hunter)
        {
            // Hunters get one option per possible target. UpdateSelected receives whether the
            // option differs from the current target, and a click rebuilds the dialog through
            // SelectFighterOption.
            var targets = platoo.GetHunterTargets();
            var optionsBox = GameObject.Find("FighterOptions");
            foreach (var enemyFighter in targets)
            {
                var enemyInfo = FighterInfo.GetFighterInfo(enemyFighter);
                var targetOption = Instantiate(Resources.Load("Prefabs/Dialogs/FighterUpgradeOption"),
                    optionsBox.transform) as GameObject;
                targetOption.GetComponent<SelectableTint>().UpdateSelected(platoo.hunterTarget != enemyFighter);
                targetOption.GetComponent<Button>().onClick.AddListener(() =>
                    SelectFighterOption(enemyFighter, platoo));
                targetOption.transform.localScale = new Vector3(1, 1, 1);
                foreach (var image in targetOption.GetComponentsInChildren<Image>())
                    if (image.name.Equals("FighterImage"))
                        image.sprite = Resources.LoadAll<Sprite>("Units/preview")[enemyInfo.previewImageIndex];
            }

            size = options.GetComponent<RectTransform>().sizeDelta;
            // The options box is 100 per row of three plus 60, so 4 targets give 260.
            options.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, 100 * ((targets.Count + 2) / 3) + 60);
        }
        else
        {
            Destroy(options);
        }

        foreach (var text in fighterUpgradeDialog.GetComponentsInChildren<Text>())
        {
            if (text.name.Equals("TitleText"))
                text.text = fighterInfo.title;
            else if (text.name.Equals("UnitHealth"))
            {
                text.text = $"{fighterInfo.GetHealth()}";
            }
            else if (text.name.Equals("UnitDamage"))
            {
                // Damage slot: bee-aura fighters show how many BeeSpawn objects exist in the
                // scene, undead fighters their hit multiplier plus 1, and all others their damage.
                if (fighterInfo.weaponType == FighterInfo.Weapon.BEEAURA)
                    text.text = $"{FindObjectsOfType(typeof(BeeSpawn)).Length}";
                else if (fighterInfo.weaponType == FighterInfo.Weapon.UNDEAD)
                    text.text = $"{fighterInfo.GetHitmultiplier() + 1}";
                else
                    text.text = $"{fighterInfo.GetDamage()}";
            }
            else if (text.name.Equals("UnitArmor"))
            {
                text.enabled = true;
                // Armor slot: bow, fire and lightning fighters show hit multiplier plus 1; others
                // show armor, and the slot is hidden when armor is 0.
                if (fighterInfo.weaponType == FighterInfo.Weapon.BOW ||
                    fighterInfo.weaponType == FighterInfo.Weapon.FIRE ||
                    fighterInfo.weaponType == FighterInfo.Weapon.LIGHTNING)
                    text.text = $"{fighterInfo.GetHitmultiplier() + 1}";
                else
                {
                    if (fighterInfo.GetArmor() == 0)
                        text.enabled = false;
                    else
                        text.text = $"{fighterInfo.GetArmor()}";
                }
            }
            else if (text.name.Equals("UnitKills"))
            {
                if (platoo.GetNextHeroUpgradeKills() == 0)
                    text.text = "Kills: " + platoo.kills;
                else
                    text.text = "Kills: " + platoo.kills + "/" + platoo.GetNextHeroUpgradeKills();
            }
            else if (text.name.Equals("UnitLifesteal"))
            {
                text.enabled = fighterInfo.GetLifesteal() > 0;
                text.text = $"{fighterInfo.GetLifesteal()}";
            }
            else if (text.name.Equals("UnitFire"))
            {
                text.enabled = true;
                // The fire slot appears only with FireBow1 or FireSword1 owned, showing a fixed
                // value.
                if (platoo.upgrades.Contains(UpgradeType.FireBow1) || platoo.upgrades.Contains(UpgradeType.FireSword1))
                    text.text = "3";
                else
                    text.enabled = false;
            }
        }

        foreach (var image in fighterUpgradeDialog.GetComponentsInChildren<Image>())
        {
            if (image.name.Equals("FigtherImage"))
                image.sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
            else if (image.name.Equals("WeaponImage"))
                image.sprite = Resources.LoadAll<Sprite>("Units/items")[fighterInfo.weaponImageIndex];
            else if (image.name.Equals("ArmorImage"))
            {
                image.enabled = true;
                // The armor icon is chosen by weapon type first and by armor only for other
                // weapons.
                if (fighterInfo.weaponType == FighterInfo.Weapon.FIRE)
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[45];
                else if (fighterInfo.weaponType == FighterInfo.Weapon.BOW)
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[43];
                else if (fighterInfo.weaponType == FighterInfo.Weapon.LIGHTNING)
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[46];
                else if (fighterInfo.GetArmor() > 0)
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[1];
                else if (fighterInfo.GetArmor() == 0) image.enabled = false;
            }
            else if (image.name.Equals("NextHeroUpgradeProgress"))
            {
                var progress = (float)platoo.kills / platoo.GetNextHeroUpgradeKills();
                // Same zero-kills handling as in the defense dialog: the float division cannot
                // throw, and this line sets a full bar.
                if (platoo.GetNextHeroUpgradeKills() == 0) progress = 1;

                image.transform.localScale = new Vector3(progress, 1, 1);
            }
            else if (image.name.Equals("LifestealImage"))
            {
                image.enabled = fighterInfo.GetLifesteal() > 0;
            }
            else if (image.name.Equals("FireImage"))
            {
                if (platoo.upgrades.Contains(UpgradeType.FireBow1) || platoo.upgrades.Contains(UpgradeType.FireSword1))
                    image.enabled = true;
            }
        }

        foreach (var button in fighterUpgradeDialog.GetComponentsInChildren<Button>())
            if (button.name.Equals("DestroyButton"))
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => { ShowDestroyFighterDialog(platoo); });
            }

        // A new list copied from the fighter's upgrades, minus the ones the platoo already owns.
        var availableUpgrades = new List<UpgradeType>();
        availableUpgrades.AddRange(fighterInfo.upgrades.ToArray());
        availableUpgrades.RemoveAll(upgrade => platoo.upgrades.Contains(upgrade));

        // load available upgrades
        if (availableUpgrades.Count == 0)
        {
            availableBox.SetActive(false);
        }
        else
        {
            // Destroy is deferred until the end of the frame, so the template found by name below
            // can still be cloned in this loop even if it is one of these children.
            foreach (Transform child in availableBox.transform)
                Destroy(child.gameObject);

            foreach (var type in availableUpgrades)
            {
                var upInfo = UpgradeInfo.GetUpgradeInfo(type);
                var upgradeItem = Instantiate(GameObject.Find("UpgradeItem"), availableBox.transform);
                upgradeItem.transform.localScale = new Vector3(1, 1, 1);

                // fill layout
                foreach (var t in upgradeItem.GetComponentsInChildren<Text>())
                {
                    if (t.name.Equals("UpgradeValueText"))
                    {
                        // CriticalSword1's value is a percentage, so a percent sign is added.
                        if (upInfo.type == UpgradeType.CriticalSword1)
                            t.text = upInfo.title + " +" + upInfo.value + "%";
                        else
                            t.text = upInfo.title + " +" + upInfo.value;
                    }
                    else if (t.name.Equals("UpgradeCostText"))
                    {
                        t.text = $"{upInfo.cost}";
                    }
                }

                foreach (var image in upgradeItem.GetComponentsInChildren<Image>())
                    if (image.name.Equals("UpgradeImage"))
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[upInfo.resourceIndex];

                // Each button captures this iteration's upInfo and buys that upgrade for this
                // platoo.
                upgradeItem.GetComponentInChildren<Button>().onClick
                    .AddListener(() => { OnClickUpgradeButton(platoo, upInfo); });

                var costTint = upgradeItem.GetComponent<CostTint>();
                costTint.enabled = true;
                costTint.cost = upInfo.cost;
                costTint.UpdateCost(heroPlayer.gold);
            }

            // update size of grid layout
            size = availableBox.GetComponent<RectTransform>().sizeDelta;
            // Same row calculation as the defense dialog: 110 per row of three.
            availableBox.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, 110 * ((availableUpgrades.Count + 2) / 3));
        }

        // load owned upgrades
        if (platoo.upgrades.Count == 0)
        {
            ownedBox.SetActive(false);
        }
        else
        {
            ownedBox.SetActive(true);
            foreach (Transform child in ownedBox.transform)
                Destroy(child.gameObject);

            foreach (var type in platoo.upgrades)
            {
                var upInfo = UpgradeInfo.GetUpgradeInfo(type);
                var upgradedItem = Instantiate(GameObject.Find("UpgradedItem"), ownedBox.transform);
                upgradedItem.transform.localScale = new Vector3(1, 1, 1);

                // fill layout
                foreach (var image in upgradedItem.GetComponentsInChildren<Image>())
                    if (image.name.Equals("UpgradeImage"))
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[upInfo.resourceIndex];

                foreach (var t in upgradedItem.GetComponentsInChildren<Text>())
                    if (t.name.Equals("UpgradeText"))
                    {
                        if (upInfo.type == UpgradeType.CriticalSword1)
                            t.text = "+" + upInfo.value + "% " + upInfo.title;
                        else
                            t.text = "+" + upInfo.value + " " + upInfo.title;
                    }
            }

            // update size of grid layout
            size = ownedBox.GetComponent<RectTransform>().sizeDelta;
            ownedBox.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,
                40 * ((platoo.upgrades.Count + 1) / 2) + 20);
        }

        GameObject.Find("FighterUpgradeCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseFighterUpgradeDialog);

        PlayClickSound();
    }

    /// <summary>
    /// Stores the chosen hunter target, then rebuilds the dialog so the selection tint updates.
    /// </summary>
    private void SelectFighterOption(FighterType fighterType, Platoo platoo)
    {
        platoo.hunterTarget = fighterType;

        DestroyImmediate(fighterUpgradeDialog);
        ShowFighterUpgradeDialog(platoo);
    }

    /// <summary>
    /// A second open while a confirmation exists is ignored. Yes removes the platoo's unit.
    /// </summary>
    private void ShowDestroyFighterDialog(Platoo platoo)
    {
        if (destroyFighterDialog) return;

        destroyFighterDialog = Instantiate(Resources.Load("Prefabs/Dialogs/DestroyFighterDialog")) as GameObject;

        foreach (var button in destroyFighterDialog.GetComponentsInChildren<Button>())
            if (button.name.Equals("DestroyFighterYesButton"))
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => { OnClickDestroyYesButton(platoo); });
            }

        GameObject.Find("DestroyFighterCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseDestroyFighterDialog);

        PlayClickSound();
    }

    /// <summary>
    /// Tower variant of the confirmation: Yes calls the tower's Kill.
    /// </summary>
    private void ShowDestroyFighterDialog(DefenseTower defenseTower)
    {
        if (destroyFighterDialog) return;

        destroyFighterDialog = Instantiate(Resources.Load("Prefabs/Dialogs/DestroyFighterDialog")) as GameObject;

        foreach (var button in destroyFighterDialog.GetComponentsInChildren<Button>())
            if (button.name.Equals("DestroyFighterYesButton"))
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => { OnClickDestroyYesButton(defenseTower); });
            }

        GameObject.Find("DestroyFighterCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseDestroyFighterDialog);

        PlayClickSound();
    }

    /// <summary>
    /// Builds the hero dialog: stats, upgrade progress and one row per skill with its three level
    /// values and images.
    /// </summary>
    private void ShowHeroDialog()
    {
        heroDialog = Instantiate(Resources.Load("Prefabs/Dialogs/HeroDialog")) as GameObject;
        if (LevelInfo.IsTowerDefense())
            Destroy(GameObject.Find("SkillInfoMenuItem").gameObject);

        foreach (var text in heroDialog.GetComponentsInChildren<Text>())
            if (text.name.Equals("SkillHealth"))
            {
                // The health text is registered with the hero so it can be updated while the
                // dialog is open.
                heroPlayer.UiHealthUpdate = text.GetComponent<HealthUpdate>();
                text.text = $"{heroPlayer.health}/{heroPlayer.maxHealth}";
            }
            else if (text.name.Equals("SkillDamage"))
            {
                text.text = $"{heroPlayer.damage}";
            }
            else if (text.name.Equals("SkillRegeneration"))
            {
                text.text = $"{heroPlayer.regeneration}";
            }
            else if (text.name.Equals("SkillKills"))
            {
                // 0 means no further upgrade, so only the kill count is shown and the progress
                // bar is full.
                if (heroPlayer.KillsNeededForNextUpgrade() == 0)
                    text.text = "Kills: " + heroPlayer.kills;
                else
                    text.text = "Kills: " + heroPlayer.kills + "/" +
                                heroPlayer.KillsNeededForNextUpgrade();
            }

        foreach (var image in heroDialog.GetComponentsInChildren<Image>())
            if (image.name.Equals("NextHeroUpgradeProgress"))
            {
                var progress = (float)heroPlayer.kills / heroPlayer.KillsNeededForNextUpgrade();
                // Zero kills needed means a full bar; the float division above does not throw.
                if (heroPlayer.KillsNeededForNextUpgrade() == 0) progress = 1;
                image.transform.localScale = new Vector3(progress, 1, 1);
            }

        // Current skill level, 0 to 2. Level images other than the current one are tinted #858585.
        var level = heroPlayer.GetCurrectSkillLevel();
        var skillsPanel = GameObject.Find("SkillsPanel");
        foreach (var skill in heroPlayer.SkillTypes)
        {
            var skillDialogItem = Instantiate(Resources.Load("Prefabs/Dialogs/HeroDialogSkillRow"),
                skillsPanel.transform) as GameObject;
            skillDialogItem.transform.localScale = new Vector3(1, 1, 1);
            var skillInfo = SkillInfo.GetSkillInfo(skill);
            var fighterInfo = skillInfo.GetFighterInfo();

            foreach (var text in skillDialogItem.GetComponentsInChildren<Text>())
                if (text.name.Equals("SkillLevel0Text"))
                {
                    // Renew and Skelotons hide their three per-level values.
                    if (skill == SkillType.Renew || skill == SkillType.Skelotons)
                        text.gameObject.SetActive(false);
                    else
                        text.text = $"{skillInfo.GetValue(0)}";
                }
                else if (text.name.Equals("SkillLevel1Text"))
                {
                    if (skill == SkillType.Renew || skill == SkillType.Skelotons)
                        text.gameObject.SetActive(false);
                    else
                        text.text = $"{skillInfo.GetValue(1)}";
                }
                else if (text.name.Equals("SkillLevel2Text"))
                {
                    if (skill == SkillType.Renew || skill == SkillType.Skelotons)
                        text.gameObject.SetActive(false);
                    else
                        text.text = $"{skillInfo.GetValue(2)}";
                }
                else if (text.name.Equals("SkillLevelNameText"))
                {
                    text.text = skillInfo.name;
                }
                else if (text.name.Equals("SkillLevelDescriptionText"))
                {
                    // Skills backed by a fighter show its health and damage instead of a
                    // description.
                    if (fighterInfo != null)
                        text.gameObject.SetActive(false);
                    else
                        text.text = skillInfo.description;
                }
                else if (text.name.Equals("SkillLevelTimeText"))
                {
                    text.text = $"{skillInfo.time}s";
                }
                else if (text.name.Equals("SkillHealthText"))
                {
                    if (fighterInfo != null)
                        text.text = $"{fighterInfo.GetHealth()}";
                    else
                        text.gameObject.SetActive(false);
                }
                else if (text.name.Equals("SkillDamageText"))
                {
                    if (fighterInfo != null)
                        text.text = $"{fighterInfo.GetDamage()}";
                    else
                        text.gameObject.SetActive(false);
                }

            foreach (var image in skillDialogItem.GetComponentsInChildren<Image>())
                if (image.name.Equals("Level0"))
                {
                    image.sprite = Resources.Load<Sprite>("UI/" + skillInfo.GetImage(0));
                    if (level != 0)
                    {
                        ColorUtility.TryParseHtmlString("#858585FF", out var color);
                        image.color = color;
                    }
                }
                else if (image.name.Equals("Level1"))
                {
                    image.sprite = Resources.Load<Sprite>("UI/" + skillInfo.GetImage(1));
                    if (level != 1)
                    {
                        ColorUtility.TryParseHtmlString("#858585FF", out var color);
                        image.color = color;
                    }
                }
                else if (image.name.Equals("Level2"))
                {
                    image.sprite = Resources.Load<Sprite>("UI/" + skillInfo.GetImage(2));
                    if (level != 2)
                    {
                        ColorUtility.TryParseHtmlString("#858585FF", out var color);
                        image.color = color;
                    }
                }
                else if (image.name.Equals("EffectTypeImage"))
                {
                    // Creep-summoning skills show frame 0 of that creep's sprite sheet; other
                    // skills use their imgIndex into the items sheet.
                    if (skill == SkillType.Crab)
                        image.sprite = Resources.LoadAll<Sprite>("Units/creep_spidercrap")[0];
                    else if (skill == SkillType.Rat)
                        image.sprite = Resources.LoadAll<Sprite>("Units/creep_rat")[0];
                    else if (skill == SkillType.Skelotons)
                        image.sprite = Resources.LoadAll<Sprite>("Units/unit_skeloton")[0];
                    else if (skill == SkillType.Scorpion)
                        image.sprite = Resources.LoadAll<Sprite>("Units/creep_scorpion")[0];
                    else if (skill == SkillType.Bats)
                        image.sprite = Resources.LoadAll<Sprite>("Units/creep_bat")[0];
                    else if (skill == SkillType.BloodyEye)
                        image.sprite = Resources.LoadAll<Sprite>("Units/creep_bloodeye")[0];
                    else
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[skillInfo.imgIndex];
                }
        }

        GameObject.Find("HeroDialogCloseButton").GetComponent<Button>().onClick.AddListener(CloseHeroDialog);
        PlayClickSound();
    }

    /// <summary>
    /// Info popup for one fighter type, opened from an item's first button in the buy dialog.
    /// </summary>
    private void ShowFighterInfoDialog(FighterInfo fighterInfo)
    {
        fighterInfoDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FighterInfoDialog")) as GameObject;
        GameObject.Find("FighterInfoText").GetComponent<Text>().text = fighterInfo.title;
        GameObject.Find("UnitTypeText").GetComponent<Text>().text = fighterInfo.GetWeaponType();
        GameObject.Find("UnitEffectivityText").GetComponent<Text>().text = fighterInfo.description;
        GameObject.Find("UnitImage").GetComponent<Image>().sprite =
            Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];

        GameObject.Find("FighterInfoCloseButton").GetComponent<Button>().onClick.AddListener(CloseFighterInfoDialog);
        PlayClickSound();
    }

    /// <summary>
    /// The first tutorial step ends here: the hint arrow hides and the stage moves to BuyFighter.
    /// </summary>
    private void ShowFightersDialog(Platoo platoo)
    {
        if (isTutorial && tutoriaStage == TutorialStages.ClickPlatoo)
        {
            ArrowHint.SetActive(false);
            tutoriaStage = TutorialStages.BuyFighter;
        }

        fightersDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FightersDialog")) as GameObject;

        //load unlocked fighteres
        var unlockedFighters = UserSettings.GetUnlockedFighters();

        //filter by matches with enemy
        if (!LevelInfo.IsWarlordLevel() && !LevelInfo.IsDota())
        {
            // Warlord and Dota levels offer every unlocked fighter. Farming levels drop the
            // healer, bee princess, fire mage, balista and catapult.
            if (LevelInfo.IsFarmingLevel())
                unlockedFighters.RemoveAll(it => it == FighterType.Healer | it == FighterType.BeePrincess ||
                                                 it == FighterType.FireMage || it == FighterType.Balista ||
                                                 it == FighterType.Catapult);
            else if (!platoo.isMidLane) //filter for siege fighters on lane 4,5,7
                unlockedFighters.RemoveAll(it => it != FighterType.Kingsguard && it != FighterType.Catapult &&
                                                 it != FighterType.Swordman && it != FighterType.Tank);
        }

        // Tower platoos accept only Archer, FireMage and ElectroMage on every level.
        if (platoo.isTower)
            unlockedFighters.RemoveAll(it => it != FighterType.Archer && it != FighterType.FireMage &&
                                             it != FighterType.ElectroMage);

        var holder = GameObject.Find("FighterPanel");
        // Items follow the GetAllFighters order and skip fighters that are not unlocked or were
        // filtered out.
        foreach (var fighter in FighterInfo.GetAllFighters())
        {
            if (!unlockedFighters.Contains(fighter))
                continue;

            // create items
            var fightersDialogItem =
                Instantiate(Resources.Load("Prefabs/Dialogs/FightersDialogItem"), holder.transform) as GameObject;
            fightersDialogItem.transform.localScale = new Vector3(1, 1, 1);

            // init values
            var fighterInfo = FighterInfo.GetFighterInfo(fighter);
            fighterInfo.ResetExtras();
            FighterInfo.FillLayout(fightersDialogItem, fighterInfo);

            // set listeners
            // The item prefab's first button opens the info dialog and the second buys, so the
            // child order in the prefab matters.
            fightersDialogItem.GetComponentsInChildren<Button>()[0].onClick
                .AddListener(() => { ShowFighterInfoDialog(fighterInfo); });
            fightersDialogItem.GetComponentsInChildren<Button>()[1].onClick
                .AddListener(() => { OnClickFighterButton(platoo, fighter); });

            // The tint compares the fighter's cost with the player's current gold.
            var costTint = fightersDialogItem.GetComponentInChildren<CostTint>();
            costTint.enabled = true;
            costTint.cost = fighterInfo.cost;
            costTint.UpdateCost(heroPlayer.gold);

            // tutorial arrow animation
            if (fighter == FighterType.Swordman && isTutorial && tutoriaStage == TutorialStages.BuyFighter)
                MoveArrowToGameObject(fightersDialogItem, 0f, 140f);
        }

        GameObject.Find("FightersCloseButton").GetComponent<Button>().onClick.AddListener(CloseFightersDialog);
        PlayClickSound();
    }

    /// <summary>
    /// Shows a spawn's current creeps, or a preview of its next level, with its spent and income
    /// totals.
    /// </summary>
    private void ShowFarmingDialog(CreepSpawn creepSpawn)
    {
        farmingDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FarmingDialog")) as GameObject;
        var preview = false;

        //load golems
        var golems = new List<FighterType>();
        // Only living creeps are listed; destroyed ones compare as null in Unity.
        foreach (var creep in creepSpawn.creeps)
        {
            if (creep)
            {
                golems.Add(creep.GetComponent<Golem>().type);
            }
        }

        // With no creep alive and a level left, that level's creeps are previewed.
        if (golems.Count == 0 && creepSpawn.level < creepSpawn.Levels.Length)
        {
            preview = true;
            golems.AddRange(creepSpawn.Levels[creepSpawn.level]);
        }

        int padding;
        // A cleared spawn shows a message and uses a taller padding of 135.
        if (golems.Count == 0)
        {
            GameObject.Find("FarmingLevelText").GetComponent<Text>().text = "Congratulation,\nyou cleared this farm.";
            padding = 135;
            var size = GameObject.Find("FarmingLevelText").GetComponent<RectTransform>().sizeDelta;
            GameObject.Find("FarmingLevelText").GetComponent<RectTransform>().sizeDelta =
                new Vector2(size.x, padding - 5);
        }
        else
        {
            string levelText;
            // A preview reads "Next Level 3" when the spawn's level is 2; otherwise it reads
            // "Level 2".
            if (preview)
                levelText = "Next Level " + (creepSpawn.level + 1);
            else
                levelText = "Level " + creepSpawn.level;

            GameObject.Find("FarmingLevelText").GetComponent<Text>().text = levelText;
            padding = 65;
        }

        // Totals spent on and earned by this spawn.
        GameObject.Find("FarmingSpentText").GetComponent<Text>().text = $"{creepSpawn.cost}";
        GameObject.Find("FarmingIncomeText").GetComponent<Text>().text = $"{creepSpawn.income}";

        var holder = GameObject.Find("GolemPanel");
        foreach (var fighter in golems)
        {
            var golemDialogItem =
                Instantiate(Resources.Load("Prefabs/Dialogs/FarmingDialogUnitItem"), holder.transform) as GameObject;
            golemDialogItem.transform.localScale = new Vector3(1, 1, 1);
            var fighterInfo = FighterInfo.GetFighterInfo(fighter);
            foreach (var text in golemDialogItem.GetComponentsInChildren<Text>())
                if (text.name.Equals("UnitHealth"))
                {
                    text.text = $"{fighterInfo.GetHealth()}";
                }
                else if (text.name.Equals("UnitDamage"))
                {
                    text.text = $"{fighterInfo.GetDamage()}";
                }
                else if (text.name.Equals("UnitTitle"))
                {
                    text.text = fighterInfo.title;
                }

            foreach (var image in golemDialogItem.GetComponentsInChildren<Image>())
                if (image.name.Equals("FigtherImage"))
                    image.sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
                else if (image.name.Equals("WeaponImage"))
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[fighterInfo.weaponImageIndex];
        }

        // Height is padding plus 195 per row of two: 3 creeps give 65 + 390 = 455, and a cleared
        // spawn gives 135.
        var creepsBoxSize = GameObject.Find("ContentBoxCreeps").GetComponent<RectTransform>().sizeDelta;
        GameObject.Find("ContentBoxCreeps").GetComponent<RectTransform>().sizeDelta =
            new Vector2(creepsBoxSize.x, padding + 195 * ((golems.Count + 1) / 2));

        GameObject.Find("FarmingDialogCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseFarmingDialog);
        PlayClickSound();
    }

    /// <summary>
    /// Open dialogs are closed first so their names do not clash with the game-over dialog's
    /// lookups.
    /// </summary>
    private void ShowGameOverDialog()
    {
        //close open dialogs
        CloseFarmingDialog();
        CloseFightersDialog();
        CloseHeroDialog();
        CloseFighterUpgradeDialog();

        gameoverDialog = Instantiate(Resources.Load("Prefabs/Dialogs/GameoverDialog")) as GameObject;

        // calulate coins
        var coins = IsFirstWinOfLevel() ? LevelInfo.reward : 0;
        // Coins are the level reward on a first win plus 50 for a perfect game. Example: reward 30
        // on a first perfect win pays 80; a perfect win on an already won level pays 50.
        if (IsUntouchableAchievements()) coins += 50;

        // unit of the match
        Platoo unitOfTheMatch = null;
        // Unit of the match is the platoo with the most kills. Because the test is >=, ties go to
        // the later platoo in the list, and it can belong to either team.
        foreach (var platoo in instances.platoos)
            if (unitOfTheMatch == null || platoo.kills >= unitOfTheMatch.kills)
                unitOfTheMatch = platoo;

        // das new skill?
        var skillUnlocked = false;
        // The skill reward is saved only on a player win, only if it is not None and not already
        // unlocked.
        if (!UserSettings.GetUnlockedSkills().Contains(LevelInfo.skillreward) &&
            LevelInfo.skillreward != SkillType.None && winner == 0)
        {
            skillUnlocked = true;
            UserSettings.SaveUnlockSkill(LevelInfo.skillreward);
        }

        // das new unit?
        var unitUnlocked = false;
        if (!UserSettings.GetUnlockedFighters().Contains(LevelInfo.unitReward) &&
            LevelInfo.unitReward != FighterType.None && winner == 0)
        {
            unitUnlocked = true;
            UserSettings.SaveUnlockFighter(LevelInfo.unitReward);
        }


        // fill gameover menu
        foreach (var image in gameoverDialog.GetComponentsInChildren<Image>())
            if (image.name.Equals("SkillUnlockedImage"))
            {
                if (skillUnlocked)
                {
                    var skillInfo = SkillInfo.GetSkillInfo(LevelInfo.skillreward);
                    image.sprite = Resources.Load<Sprite>("UI/" + skillInfo.images[0]);
                }
                else
                {
                    Destroy(image.gameObject);
                }
            }
            else if (image.name.Equals("UnlockFighterImage"))
            {
                if (unitUnlocked)
                {
                    var fighterInfo = FighterInfo.GetFighterInfo(LevelInfo.unitReward);
                    image.sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
                }
                else
                {
                    Destroy(image.gameObject);
                }
            }
            else if (image.name.Equals("UnitOfTheMatchBarImage"))
            {
                // The bar turns green only when the unit of the match is the player's.
                if (unitOfTheMatch && unitOfTheMatch.team == heroPlayer.team)
                    image.sprite = Resources.Load<Sprite>("UI/bar_green_top");
            }
            else if (image.name.Equals("UnitOfTheMatchImage"))
            {
                if (unitOfTheMatch)
                {
                    var fighterInfo = FighterInfo.GetFighterInfo(unitOfTheMatch.unit);
                    image.sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
                }
            }

        foreach (var text in gameoverDialog.GetComponentsInChildren<Text>())
            if (text.name.Equals("GameoverTitleText"))
            {
                // "Drama" is set for winner 1, but the later "You lost" assignment replaces the
                // title for any winner other than 0.
                if (winner == 1)
                    text.text = "Drama";
            }
            else if (text.name.Equals("GameoverRewardHeader"))
            {
                if (winner == 1 || coins == 0)
                    Destroy(text.gameObject);
            }
            else if (text.name.Equals("GameoverRewardText"))
            {
                // Shows the level's reward value, not the coins computed above.
                text.text = $"{LevelInfo.reward}";
            }
            else if (text.name.Equals("GameOverTrophyText"))
            {
                // The trophy text names the condition that was met on the two farming and two
                // tower defense levels.
                if (IsUntouchableAchievements())
                {
                    if (LevelInfo.lvl == Level.Farming1)
                        text.text =
                            "You finished the game within 6 rounds and earn 50 extra coins";
                    else if (LevelInfo.lvl == Level.Farming2)
                        text.text =
                            "You finished the game within 7 rounds and earn 50 extra coins";
                    else if (LevelInfo.lvl == Level.TowerDefense1)
                        text.text =
                            "You finished the game with at least 10 lifes left and earn 50 extra coins";
                    else if (LevelInfo.lvl == Level.TowerDefense2)
                        text.text =
                            "You finished the game with at least 2 lifes left and earn 50 extra coins";
                }
                else
                    Destroy(text.gameObject);
            }
            else if (text.name.Equals("RewardLevelUnlockedText"))
            {
                if (IsUntouchableAchievements())
                    text.text = "+" + 50;
                else
                    Destroy(text.gameObject);
            }
            else if (text.name.Equals("UnlockFighterHeader"))
            {
                if (!unitUnlocked) Destroy(text.gameObject);
            }
            else if (text.name.Equals("GameoverUnlockSkillHeader"))
            {
                if (!skillUnlocked) Destroy(text.gameObject);
            }
            else if (text.name.Equals("GameOverStatsFarmingText"))
            {
                // Farming stats sum income and cost over all spawns.
                if (CreepSpawns.Length == 0)
                {
                    Destroy(text.gameObject);
                }
                else
                {
                    var farmingProfit = 0;
                    var farmingCost = 0;
                    foreach (var spawn in CreepSpawns)
                    {
                        farmingProfit += spawn.income;
                        farmingCost += spawn.cost;
                    }

                    text.text = "Farming profit: " + farmingProfit + "/" + farmingCost;
                }
            }
            else if (text.name.Equals("GameOverStatsRoundsText"))
                text.text = "Rounds: " + roundCounter;
            else if (text.name.Equals("GameOverStatsTimeText"))
                text.text = "Time: " + ((int)Time.timeSinceLevelLoad / 60).ToString("00") + ":" +
                            ((int)Time.timeSinceLevelLoad % 60).ToString("00");
            else if (text.name.Equals("UnitOfTheMatchKillsText"))
                text.text = unitOfTheMatch?.kills + " Kills";

        // unlock trophies
        if (IsUntouchableAchievements())
            UserSettings.SetPerfectUnlocked(LevelInfo.id);
        else
            Destroy(GameObject.Find("GameOverTrophyGameObject"));

        // notifications
        if (!IsFirstWinOfLevel())
            Destroy(GameObject.Find("GameoverRewardGameObject"));

        // Checked before SaveUnlockedLevel, so IsFirstWinOfLevel is still true here and the saved
        // count does not yet include this level.
        if (IsFirstWinOfLevel() && UserSettings.GetUnlockedLevels().Count == 22)
            ShowFinishEverythingDialog();

        // Coins and the level unlock are saved only when the player won.
        if (winner == 0)
        {
            UserSettings.AddCoins(coins, this);
            UserSettings.SaveUnlockedLevel(LevelInfo);
        }
        else
        {
            GameObject.Find("GameoverTitleText").GetComponent<Text>().text = "You lost";
            Destroy(GameObject.Find("GameoverRewardGameObject"));
        }

        GameObject.Find("GameoverAgainButton").GetComponent<Button>().onClick.AddListener(RestartGame);
        GameObject.Find("GameoverQuitButton").GetComponent<Button>().onClick.AddListener(QuitGame);

        // The fight button is destroyed so no further round can start.
        Destroy(FightButton);

        // Analytics receive the coins actually awarded.
        StartCoroutine(LogLevelFinish(coins));
    }

    /// <summary>
    /// Extra dialog shown on top of the game-over dialog for one particular first win.
    /// </summary>
    private void ShowFinishEverythingDialog()
    {
        finishEverythingDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FinishEverytingDialog")) as GameObject;

        GameObject.Find("FinishEverythingCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseFinishEverythingDialog);
    }

    // QUIT DIALOG
    private void ShowQuitGameDialog()
    {
        // A second copy is never created. The settings toggles call DestroyImmediate first so this
        // guard sees null when they rebuild the dialog.
        if (quitGameDialog) return;

        quitGameDialog = Instantiate(Resources.Load("Prefabs/Dialogs/QuitGameDialog")) as GameObject;
        // Only a running round is paused; CloseQuitGameDialog resumes it.
        if (State == GameState.Running) State = GameState.Pause;

        GameObject.Find("QuitDialogCloseButton").GetComponent<Button>().onClick.AddListener(CloseQuitGameDialog);
        GameObject.Find("QuitButtonYes").GetComponent<Button>().onClick.AddListener(ShowLevelMenu);
        GameObject.Find("RestartButton").GetComponent<Button>().onClick.AddListener(RestartGame);
        GameObject.Find("AudioButton").GetComponent<Button>().onClick.AddListener(ToggleAudio);
        GameObject.Find("CameraAutoButton").GetComponent<Button>().onClick.AddListener(ToggleCameraAuto);
        GameObject.Find("ScreenAlwaysOnButton").GetComponent<Button>().onClick.AddListener(ToggleScreenAlwaysOn);
        var dropDown = GameObject.Find("OrientationDropdown").GetComponent<Dropdown>();
        dropDown.onValueChanged.AddListener(delegate
        {
            DropdownValueChanged(dropDown);
        });

        // The dropdown starts at the saved orientation.
        dropDown.value = UserSettings.GetOrientation();

        // Each toggle whose setting is off gets the disabled sprite.
        if (!isSoundOn)
            GameObject.Find("AudioButton").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("UI/toggle_orange_disabled");
        if (!isAutoCameraOn)
            GameObject.Find("CameraAutoButton").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("UI/toggle_orange_disabled");
        if (!UserSettings.IsScreenAlwaysOn())
            GameObject.Find("ScreenAlwaysOnButton").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("UI/toggle_orange_disabled");
        PlayClickSound();
    }

    // TUTORIAL
    private void ShowFinishTutorialDialog()
    {
        // Saves the healer unlock and shows its card; the card's button is removed so it only
        // displays the fighter.
        finishTutorialDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FinishTutorialDialog")) as GameObject;

        // unlock healer
        UserSettings.SaveUnlockFighter(FighterType.Healer);
        var healerInfo = FighterInfo.GetFighterInfo(FighterType.Healer);
        healerInfo.ResetExtras();
        var healerItem = GameObject.Find("HealerMenuItem");
        FighterInfo.FillLayout(healerItem, healerInfo);
        Destroy(healerItem.GetComponentInChildren<Button>());

        StartCoroutine(LogTutorialCompleteEvent());

        GameObject.Find("FinishTutorialCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseFinishTutorialDialog);
    }

    /// <summary>
    /// One button places a free Swordman on the mid lane and the other on a side lane.
    /// </summary>
    private void ShowFarmingGiftDialog()
    {
        farmingGiftDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FarmingGiftDialog")) as GameObject;

        // init swordman
        var swordmanInfo = FighterInfo.GetFighterInfo(FighterType.Swordman);
        swordmanInfo.ResetExtras();
        FighterInfo.FillLayout(GameObject.Find("SwordmanMenuItem"), swordmanInfo);
        Destroy(GameObject.Find("SwordmanMenuItem").GetComponentInChildren<Button>());

        GameObject.Find("FarmingGiftHeroButton").GetComponent<Button>().onClick
            .AddListener(OnClickFarmingGiftOnHero);
        GameObject.Find("FarmingGiftFarmButton").GetComponent<Button>().onClick
            .AddListener(OnClickFarmingGiftOnFarm);
    }

    /// <summary>
    /// One button places a free Archer on a mid-lane platoo and the other on a tower platoo.
    /// </summary>
    private void ShowTowerGiftDialog()
    {
        towerGiftDialog = Instantiate(Resources.Load("Prefabs/Dialogs/TowerGiftDialog")) as GameObject;

        // init archer
        var archerInfo = FighterInfo.GetFighterInfo(FighterType.Archer);
        archerInfo.ResetExtras();
        FighterInfo.FillLayout(GameObject.Find("ArcherMenuItem"), archerInfo);
        Destroy(GameObject.Find("ArcherMenuItem").GetComponentInChildren<Button>());

        GameObject.Find("TowerGiftHeroButton").GetComponent<Button>().onClick
            .AddListener(OnClickTowerGiftOnHero);
        GameObject.Find("TowerGiftTowerButton").GetComponent<Button>().onClick
            .AddListener(OnClickTowerGiftOnTower);
    }

    /// <summary>
    /// Shown instead of starting a round while the tutorial player still holds 5 or more gold.
    /// </summary>
    private void ShowTutorialGoldDialog()
    {
        tutorialGoldDialog = Instantiate(Resources.Load("Prefabs/Dialogs/TutorialGoldDialog")) as GameObject;
        GameObject.Find("TutorialGoldCloseButton").GetComponent<Button>().onClick
            .AddListener(CloseTutorialGoldDialog);
    }

    private IEnumerator LogTutorialCompleteEvent()
    {
        Analytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
        yield return 0;
    }

    // helper
    private void MoveArrowToGameObject(GameObject item, float x, float y)
    {
        // The arrow is reparented under the target, scale is reset, and it is placed at (x, y);
        // posY is also given to ArrowHintUI before it is enabled.
        var arrow = GameObject.Find("ArrowHintUI");
        arrow.transform.SetParent(item.transform);
        arrow.transform.localScale = new Vector3(1, 1, 1);
        arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        arrow.GetComponent<ArrowHintUI>().posY = y;
        arrow.GetComponent<ArrowHintUI>().enabled = true;
    }

    private void PlayClickSound()
    {
        if (isSoundOn) GameObject.Find("ClickSound").GetComponent<AudioSource>().Play();
    }

    // CLOSE DIALOGS
    private void CloseDialog(GameObject dialog)
    {
        // Every close starts the 0.2 s tap cooldown.
        Destroy(dialog);
        lastDialogClose = 0.2f;
        PlayClickSound();
    }

    private void CloseDestroyFighterDialog()
    {
        CloseDialog(destroyFighterDialog);
    }

    private void CloseQuitGameDialog()
    {
        CloseDialog(quitGameDialog);
        // Resumes only if the quit dialog had paused a running round.
        if (State == GameState.Pause) State = GameState.Running;
    }

    private void CloseFightersDialog()
    {
        CloseDialog(fightersDialog);
    }

    private void CloseFarmingGiftDialog()
    {
        CloseDialog(farmingGiftDialog);
    }

    private void CloseFinishTutorialDialog()
    {
        CloseDialog(finishTutorialDialog);
        // Sets Running unconditionally, undoing the pause set by ShowFinishTutorialDialogDelayed.
        State = GameState.Running;
    }

    private void CloseTowerGiftDialog()
    {
        CloseDialog(towerGiftDialog);
    }

    private void CloseHeroDialog()
    {
        CloseDialog(heroDialog);
    }

    private void CloseFighterInfoDialog()
    {
        CloseDialog(fighterInfoDialog);
    }

    private void CloseFarmingDialog()
    {
        CloseDialog(farmingDialog);
    }

    private void CloseTutorialGoldDialog()
    {
        CloseDialog(tutorialGoldDialog);
    }

    private void CloseFinishEverythingDialog()
    {
        CloseDialog(finishEverythingDialog);
    }

    private void CloseFighterUpgradeDialog()
    {
        // A destroy confirmation opened from this dialog is closed with it.
        CloseDestroyFighterDialog();
        CloseDialog(fighterUpgradeDialog);
    }

    // GAME RELATED
    private void ToggleAudio()
    {
        // Flips sound, saves it, passes it to the InstanceManager and starts or stops the music.
        // The quit dialog is rebuilt with DestroyImmediate so its toggle sprites show the new
        // state.
        isSoundOn = !isSoundOn;
        PlayClickSound();
        DestroyImmediate(quitGameDialog);
        ShowQuitGameDialog();
        UserSettings.SetSoundOn(isSoundOn);
        instances.isSoundOn = isSoundOn;
        PlayClickSound();
        if (!isSoundOn)
            Camera.GetComponent<AudioSource>().Stop();
        else
            Camera.GetComponent<AudioSource>().Play();
    }

    private void DropdownValueChanged(Dropdown dropdown)
    {
        UserSettings.SetOrientation(dropdown.value);
        UpdateOrientation();
    }

    private static void UpdateOrientation()
    {
        // Values other than the three known constants leave the screen orientation unchanged.
        switch (UserSettings.GetOrientation())
        {
            case UserSettings.ORIENTATION_SENSOR:
                Screen.orientation = ScreenOrientation.AutoRotation;
                break;
            case UserSettings.ORIENTATION_PORTRAIT:
                Screen.orientation = ScreenOrientation.Portrait;
                break;
            case UserSettings.ORIENTATION_LANDSCAPE:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
        }
    }

    private static void UpdateScreenAlwaysOn()
    {
        // Keeps the display awake during play when the setting is on; otherwise it falls back to
        // the system timeout.
        if (UserSettings.IsScreenAlwaysOn())
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Toggles and saves auto camera, then rebuilds the quit dialog to refresh its toggle sprite.
    /// </summary>
    private void ToggleCameraAuto()
    {
        isAutoCameraOn = !isAutoCameraOn;
        UserSettings.SetCameraAutoOn(isAutoCameraOn);
        PlayClickSound();
        DestroyImmediate(quitGameDialog);
        ShowQuitGameDialog();
    }

    /// <summary>
    /// Flips the saved setting, applies it at once, then rebuilds the quit dialog.
    /// </summary>
    private void ToggleScreenAlwaysOn()
    {
        UserSettings.SetScreenAlwaysOn(!UserSettings.IsScreenAlwaysOn());
        UpdateScreenAlwaysOn();
        PlayClickSound();
        DestroyImmediate(quitGameDialog);
        ShowQuitGameDialog();
    }

    private void RestartGame()
    {
        // Reloads the current scene, which starts the match over from Start.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        PlayClickSound();
    }

    private void ShowLevelMenu()
    {
        SceneManager.LoadScene("LevelMapScene");
        PlayClickSound();
    }

    public void ShowHeroMenu()
    {
        SceneManager.LoadScene("HeroMenuScene");
        PlayClickSound();
    }

    /// <summary>
    /// Starts the next round. The tutorial first blocks spending past a gold threshold and moves
    /// its arrow to the skill step.
    /// </summary>
    public void StartNextRound()
    {
        // avoid spending before tutorial described
        if (isTutorial)
        {
            // In the tutorial, holding 5 or more gold shows the gold dialog instead, and the round
            // does not start.
            if (heroPlayer.gold >= 5)
            {
                ShowTutorialGoldDialog();
                return;
            }

            // The fight step is done: the arrow moves to canvas position (0, 140) and the stage
            // becomes Skill.
            if (tutoriaStage == TutorialStages.Fight)
            {
                MoveArrowToGameObject(Canvas, 0f, 140f);
                tutoriaStage = TutorialStages.Skill;
            }
        }

        // Running with didSpawn false makes the next Update spawn the round. lastKill -1 marks
        // that no count change has happened yet.
        State = GameState.Running;
        lastKill = -1;
        if (isSoundOn) GameObject.Find("BellSound").GetComponent<AudioSource>().Play();
    }

    private void QuitGame()
    {
        SceneManager.LoadScene("HeroMenuScene");
    }

    /// <summary>
    /// After one second the finish dialog appears and the round pauses. isTutorial is cleared so a
    /// later skill use does not repeat this.
    /// </summary>
    private IEnumerator ShowFinishTutorialDialogDelayed()
    {
        yield return new WaitForSeconds(1);
        ShowFinishTutorialDialog();
        State = GameState.Pause;
        isTutorial = false;
    }

    /// <summary>
    /// Escape closes one dialog per press in this priority order. The gift dialogs are not in the
    /// list, so with only those open Escape opens the quit dialog.
    /// </summary>
    private void CloseDialogOrShowQuitDialog()
    {
        if (quitGameDialog)
            CloseQuitGameDialog();
        else if (destroyFighterDialog)
            CloseDestroyFighterDialog();
        else if (heroDialog)
            CloseHeroDialog();
        else if (farmingDialog)
            CloseFarmingDialog();
        else if (fightersDialog)
            CloseFightersDialog();
        else if (fighterInfoDialog)
            CloseFighterInfoDialog();
        else if (finishTutorialDialog)
            CloseFinishTutorialDialog();
        else if (fighterUpgradeDialog)
            CloseFighterUpgradeDialog();
        else if (finishEverythingDialog)
            CloseFinishEverythingDialog();
        else if (tutorialGoldDialog)
            CloseTutorialGoldDialog();
        else
            ShowQuitGameDialog();
    }
}
