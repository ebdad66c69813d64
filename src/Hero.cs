/*
 * Runs one side's hero. An outside caller drives it through HeroUpdate, which ticks skill
 * cooldowns and, outside tower-defense levels, also runs gold income, automatic attacks and
 * regeneration. SetupSkills (player, with UI buttons) or SetupEnemySkills (no buttons) fills the
 * cooldown arrays that every skill method reads and resets, so one of them must run before the
 * first HeroUpdate. Gold changes go through AddGold and RemoveGold, which refresh the player's
 * gold text. Kills raise the skill level at fixed thresholds and drive the upgrade bar. Kill plays
 * the die animation and then reports the other team as winner to GameScript.
 */
using System.Collections.Generic;
using System.Linq;
using Misc;
using UnityEngine;
using UnityEngine.UI;

public class Hero : Unit {
    private Animator Animator;

    /// <summary>
    /// The order of this list sets the index used in nextSkill, nextSkillMax and the three button
    /// arrays. Skill methods find their slot with FindIndex, so if a skill appears twice only its
    /// first slot is used.
    /// </summary>
    public List<SkillType> SkillTypes;
    /// <summary>
    /// Button icons, swapped when the skill level rises. All three button arrays are created only
    /// by SetupSkills, so after SetupEnemySkills they stay null. This is why skill methods check
    /// SkillButtons2 before touching it.
    /// </summary>
    private Image[] SkillButtons;
    /// <summary>
    /// Buttons whose interactable flag follows the cooldowns: off when a skill fires, on again when
    /// it is ready.
    /// </summary>
    private Button[] SkillButtons2;
    /// <summary>
    /// Child overlay images whose fill shows the share of cooldown still left.
    /// </summary>
    private Image[] SkillButtonsProgress;

    /// <summary>
    /// Start and HeroUpdate both consult it for the level mode: tower defense, farming, Dota or the
    /// specific level.
    /// </summary>
    internal LevelInfo LevelInfo;

    private Image CoinProgressImage;
    private ImageFlash coinImageFlash;
    private UnityEngine.UI.Text goldCoinText;

    private SpriteRenderer Healthbar;
    private SpriteRenderer Skillbar;
    internal HealthUpdate UiHealthUpdate;

    internal List<SpecialHeroUpgradeInfo.SpecialHeroUpgrade>
        SpecialHeroUpgrades = new List<SpecialHeroUpgradeInfo.SpecialHeroUpgrade>();

    private float dieAnimationLendgth;

    /// <summary>
    /// Amount healed to the hero and to its own towers on each regeneration tick. Init overwrites
    /// it.
    /// </summary>
    internal float regeneration = 1;
    internal int gold = 5;

    /// <summary>
    /// These three timers count down by delta and fire at zero or below. Each then adds its period
    /// instead of resetting, so any overshoot carries into the next period. With lastAttack at 2,
    /// the first attack comes after two seconds of updates.
    /// </summary>
    private float lastGoldFetch = 5;
    private float lastAttack = 2;
    private float lastRegeneration = 1;

    /// <summary>
    /// Starts at 0 and is raised by UpgradeSkill. Each skill's strength comes from
    /// SkillInfo.GetValue(skillLevel), and its icon from GetImage(skillLevel).
    /// </summary>
    public int skillLevel = 0;
    /// <summary>
    /// Remaining cooldown per skill slot; a value of zero or below means ready. nextSkillMax keeps
    /// the full cooldown and serves as the denominator for the progress fill.
    /// </summary>
    internal float[] nextSkill;
    private float[] nextSkillMax;

    /// <summary>
    /// Counts attack cycles, whether or not a target was found. Each cycle shortens the attack
    /// interval in UpdateAttacks.
    /// </summary>
    internal float numberOfAttacks;

    private Unit closestEnemy;
    /// <summary>
    /// Reset before each target scan to a value larger than any real distance or health, so the
    /// first candidate in range always replaces it. Depending on SmartAttacks, it holds either a
    /// distance or a health value.
    /// </summary>
    private float closestValue = 10000000000000;

    internal int kills;

    /// <summary>
    /// The width of BigHealthbar is scaled inside BigHealthbarWrapper by UpdateHealthbar. The
    /// wrapper is sized by InitBigHealthbars.
    /// </summary>
    internal RectTransform BigHealthbar;
    internal RectTransform BigHealthbarWrapper;

    private void Start() {
        // Side is taken from the spawn height: above y = 0 is team 1, otherwise team 0. For
        // example, a hero at y = 3.2 becomes team 1 and is named CampFire1.
        team = unitTransform.position.y > 0 ? 1 : 0;
        gameObject.name = team == 0 ? "CampFire0" : "CampFire1";
        Animator = GetComponent<Animator>();

        // Only the player hero looks up the coin flash and gold text. For the enemy these stay
        // null, and AddGold and UpdateGoldText touch them only for the player team.
        if (team == GameScript.PLAYER_TEAM) {
            coinImageFlash = GameObject.Find("CoinFlashImage").GetComponent<ImageFlash>();
            goldCoinText = GameObject.Find("GoldCountText").GetComponent<UnityEngine.UI.Text>();
        }

        if (Animator.runtimeAnimatorController) {
            // The wait before game over is the die clip's length divided by 0.5, so a 1.2 s clip
            // gives 2.4 s. If several clips match, the last one wins. If none match, the value
            // stays 0 and Die does not wait for the animation.
            foreach (var clip in Animator.runtimeAnimatorController.animationClips) {
                if (clip.name.Contains("DieAnimation")) {
                    dieAnimationLendgth = (clip.length / 0.5f);
                }
            }
        }

        CoinProgressImage = GameObject.Find("CoinProgressImage").GetComponent<Image>();

        // Child 0 is the small health bar and child 1 is the skill bar. In tower defense both are
        // destroyed. The fields then test false in Unity, which is why UpdateHealthbar,
        // UpdateUpgradebar and ChangeHealthbarSprite check them before use.
        Healthbar = unitTransform.GetChild(0).GetComponent<SpriteRenderer>();
        Skillbar = unitTransform.GetChild(1).GetComponent<SpriteRenderer>();
        if (LevelInfo.IsTowerDefense()) {
            Destroy(unitTransform.GetChild(1).gameObject);
            Destroy(unitTransform.GetChild(0).gameObject);
        }

        // Fixed reach of the hero's automatic attack, used in the range test in UpdateAttacks.
        attackDistance = 2;

        // Draws the initial gold and upgrade state. UpdateGoldText does nothing for the enemy
        // team.
        UpdateGoldText();
        UpdateUpgradebar();

        // The enemy's bar is switched to the red sprite one frame later, through the coroutine
        // below.
        if (team == GameScript.ENEMY_TEAM)
            StartCoroutine(ChangeHealthbarSprite());
    }

    /// <summary>
    /// Starts at 0, so the first Update always sizes the big health bar. After that it is resized
    /// only when the screen width changes.
    /// </summary>
    float lastWidth;
    void Update() {
        if (lastWidth != Screen.width) {
            lastWidth = Screen.width;
            InitBigHealthbars();
            UpdateHealthbar();
        }
    }

    /// <summary>
    /// Waits for the end of the frame before swapping the sprite. The Healthbar check covers levels
    /// where the bar was destroyed in Start.
    /// </summary>
    private IEnumerator<WaitForEndOfFrame> ChangeHealthbarSprite() {
        yield return new WaitForEndOfFrame();
        if (Healthbar) Healthbar.sprite = Resources.Load<Sprite>("UI/bar_red_top");
    }

    /// <summary>
    /// Cooldowns always tick. In tower defense nothing else runs here, and on farming levels there
    /// is no passive gold.
    /// </summary>
    internal void HeroUpdate(float delta) {
        UpdateUlties(delta);

        if (!LevelInfo.IsTowerDefense()) {
            if (!LevelInfo.IsFarmingLevel())
                UpdateGold(delta);
            UpdateAttacks(delta);
            UpdateRegeneration(delta);
        }
    }

    /// <summary>
    /// Sets up skill cooldowns without creating any buttons. Each cooldown starts full, so no skill
    /// is usable at the start. The button arrays stay null.
    /// </summary>
    public void SetupEnemySkills(List<SkillType> skills) {
        SkillTypes = skills;
        nextSkill = new float[SkillTypes.Count];
        nextSkillMax = new float[SkillTypes.Count];
        int a = 0;
        foreach (SkillType skill in SkillTypes) {
            var skillInfo = SkillInfo.GetSkillInfo(skill);
            nextSkill[a] = skillInfo.time;
            nextSkillMax[a] = skillInfo.time;
            a++;
        }
    }

    /// <summary>
    /// Loads the player's selected skills and unlocked upgrades. Each companion whose upgrade is
    /// missing is removed from instances.platoos before it is destroyed, because Destroy does not
    /// remove it from that list and loops such as Fire walk it.
    /// </summary>
    internal void SetupSkills() {
        SkillTypes = UserSettings.GetSelectedSkills();
        SpecialHeroUpgrades = UserSettings.GetUnlockedSpecialUpgrades();

        if (!SpecialHeroUpgrades.Contains(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.WarWolf)) {
            GameObject dogFriend = GameObject.Find("PlatooDogFriend");
            if (dogFriend) {
                instances.platoos.Remove(dogFriend.GetComponent<Platoo>());
                Destroy(dogFriend);
            }
        }
        if (!SpecialHeroUpgrades.Contains(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.Gargoyle)) {
            GameObject flyFriend = GameObject.Find("PlatooFlyFriend");
            if (flyFriend) {
                instances.platoos.Remove(flyFriend.GetComponent<Platoo>());
                Destroy(flyFriend);
            }
        }

        // On Dota levels, companions that are kept are moved off the mid lane.
        if (LevelInfo.IsDota()) {
            if (SpecialHeroUpgrades.Contains(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.WarWolf)) {
                GameObject dogFriend = GameObject.Find("PlatooDogFriend");
                if (dogFriend) {
                    dogFriend.GetComponent<Platoo>().isMidLane = false;
                }
            }
            if (SpecialHeroUpgrades.Contains(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.Gargoyle)) {
                GameObject flyFriend = GameObject.Find("PlatooFlyFriend");
                if (flyFriend) {
                    flyFriend.GetComponent<Platoo>().isMidLane = false;
                }
            }
        }

        // All five arrays share SkillTypes.Count as length, so one index addresses the same skill
        // in each.
        SkillButtons = new Image[SkillTypes.Count];
        SkillButtons2 = new Button[SkillTypes.Count];
        SkillButtonsProgress = new Image[SkillTypes.Count];
        nextSkill = new float[SkillTypes.Count];
        nextSkillMax = new float[SkillTypes.Count];
        var panel = GameObject.Find("SkillButtonPanel");
        var i = 0;

        foreach (SkillType skill in SkillTypes) {
            var skillInfo = SkillInfo.GetSkillInfo(skill);
            GameObject skillButton = Instantiate(Resources.Load("Prefabs/SkillButton"), panel.transform) as GameObject;
            skillButton.transform.localScale = new Vector3(1, 1, 1);
            skillButton.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/" + skillInfo.GetImage(0));
            skillButton.transform.GetComponent<Button>().interactable = true;
            // The lambda captures the foreach variable, which is fresh on each iteration in
            // current C#. Each button therefore dispatches its own skill.
            skillButton.transform.GetComponent<Button>().onClick.AddListener(() =>  OnClickSkillButton(skill) );

            SkillButtons[i] = skillButton.GetComponent<Image>();
            SkillButtons2[i] = skillButton.GetComponent<Button>();
            // Child 0 of the button prefab is the overlay image that UpdateUlties fills.
            SkillButtonsProgress[i] = skillButton.transform.GetChild(0).GetComponent<Image>();
            // Cooldowns start full, so the player's buttons open only after the skill time has
            // elapsed.
            nextSkill[i] = skillInfo.time;
            nextSkillMax[i] = skillInfo.time;
            i++;
        }
    }

    /// <summary>
    /// For the player, GameScript is notified before the dispatch, even when the skill turns out to
    /// be on cooldown, because each skill method does its own readiness check. Skill types without
    /// a case do nothing.
    /// </summary>
    public void OnClickSkillButton(SkillType skill) {
        if (team == GameScript.PLAYER_TEAM)
            GameObject.Find("Main Camera").GetComponent<GameScript>().ActivactedSkill();
        switch (skill) {
            case SkillType.Fire: Fire(); break;
            case SkillType.Heal: Heal(); break;
            case SkillType.Thunder: Thunder(); break;
            case SkillType.Shield: Shield(); break;
            case SkillType.Skelotons: Skeletons(); break;
            case SkillType.Sword: Sword(); break;
            case SkillType.Rat: RatSkill(); break;
            case SkillType.Crab: CrapSkill(); break;
            case SkillType.Renew: RenewSkill(); break;
            case SkillType.Scorpion: ScorpionSkill(); break;
            case SkillType.Bats: BatSkill(); break;
            case SkillType.BloodyEye: BloodyEyeSkill(); break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pays one gold each time the timer runs out, then restarts it at 5 s. For the enemy, the
    /// restart is adjusted by level: Human1 gives 7 s between coins, Spider4 gives 2.5 s. Any level
    /// not listed gets 2.5 s less.
    /// </summary>
    private void UpdateGold(float delta) {
        lastGoldFetch -= delta;
        if (lastGoldFetch <= 0f) {
            AddGold(1);
            lastGoldFetch += 5f;

            if (team == GameScript.ENEMY_TEAM) {
                if (LevelInfo.lvl == Level.Human1) {
                    lastGoldFetch += 2f;
                } else if (LevelInfo.lvl == Level.Spider2) {
                    lastGoldFetch -= 1f;
                } else if (LevelInfo.lvl == Level.Human2) {
                    lastGoldFetch += 1f;
                } else if (LevelInfo.lvl == Level.Spider3) {
                    lastGoldFetch -= 1.5f;
                } else if (LevelInfo.lvl == Level.Human3) {
                    lastGoldFetch += 0f;
                } else if (LevelInfo.lvl == Level.Spider3) {
                    lastGoldFetch -= 1.5f;
                } else if (LevelInfo.lvl == Level.Human4) {
                    lastGoldFetch -= 1.5f;
                } else if (LevelInfo.lvl == Level.Spider4) {
                    lastGoldFetch -= 2.5f;
                } else if (LevelInfo.lvl == Level.Boss1) {
                    lastGoldFetch -= 1.5f;
                } else if (LevelInfo.lvl == Level.Boss2) {
                    lastGoldFetch -= 2.2f;
                } else if (LevelInfo.lvl == Level.Warloard1) {
                    lastGoldFetch -= 0f;
                } else if (LevelInfo.lvl == Level.Warloard2) {
                    lastGoldFetch -= 0.2f;
                } else if (LevelInfo.lvl == Level.Confrontation1) {
                    lastGoldFetch -= 0f;
                } else if (LevelInfo.lvl == Level.Confrontation2) {
                    lastGoldFetch -= 0.1f;
                } else if (LevelInfo.lvl == Level.Conquer1) {
                    lastGoldFetch -= 1f;
                } else if (LevelInfo.lvl == Level.Conquer2) {
                    lastGoldFetch -= 2f;
                } else if (LevelInfo.lvl == Level.Dota1) {
                    lastGoldFetch -= 0.5f;
                } else if (LevelInfo.lvl == Level.Dota2) {
                    lastGoldFetch -= 1.2f;
                } else {
                    lastGoldFetch -= 2.5f;
                }
            }
        }

        if (team == GameScript.PLAYER_TEAM) {
            // The coin fill is the remaining share of a 5 s period. With 2.5 s left the fill is
            // 0.5. For the enemy, whose period may be longer, this bar is never drawn.
            var progress = lastGoldFetch / 5;
            CoinProgressImage.fillAmount = progress;
        }
    }

    /// <summary>
    /// Every 1.5 s of updates, the hero and all towers of its own team are healed by regeneration.
    /// </summary>
    private void UpdateRegeneration(float delta) {
        lastRegeneration -= delta;
        if (lastRegeneration <= 0f) {
            lastRegeneration += 1.5f;
            Heal(regeneration);

            HealTowers();
        }
    }

    private void HealTowers() {
        foreach(DefenseTower tower in instances.defenseTowers) {
            if(tower.team == team) {
                 tower.Heal(regeneration);
            }
        }
    }

    void UpdateAttacks(float delta) {
        // While the hero is not awake, the attack timer does not run down.
        if (!IsAwake()) {
            return;
        }
        lastAttack -= delta;
        if (lastAttack <= 0f) {

            closestEnemy = null;
            closestValue = 10000000000000;
            foreach (Fighter fighter in instances.fighters) {
                if (fighter.team != team) {

                    // When an enemy's reach (attackDistance plus attackDistanceExtra) exceeds the
                    // hero's, the distance is reduced by the excess. For example, with hero reach
                    // 2 and enemy reach 3 + 0.5, the reduction is 1.5, so an enemy at 3.4 counts
                    // as 1.9 and is in range.
                    float distancet = Vector2.Distance(unitTransform.position, fighter.unitTransform.position);

                    if (fighter.attackDistance + fighter.attackDistanceExtra > attackDistance) {
                        distancet -= fighter.attackDistance + fighter.attackDistanceExtra - attackDistance;
                    }

                    if (distancet <= attackDistance) {
                        // With SmartAttacks, a healer or undead mage in range is taken without
                        // comparison, so the last such fighter in the list wins. The values 0 and
                        // 0.0001 keep enemies with positive health from displacing it. All other
                        // enemies compete on lowest health.
                        if (SpecialHeroUpgrades.Contains(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.SmartAttacks)) {
                            if (fighter.Unit == FighterType.Healer) {
                                closestValue = 0;
                                closestEnemy = fighter;
                            } else if (fighter.Unit == FighterType.UndeadMage) {
                                closestValue = 0.0001f;
                                closestEnemy = fighter;
                            } else if (fighter.health < closestValue) {
                                closestValue = fighter.health;
                                closestEnemy = fighter;
                            }
                        } else if (distancet < closestValue) {
                            closestValue = distancet;
                            closestEnemy = fighter;
                        }
                    }
                }
            }

            if (closestEnemy != null) {
                // Damage is lifted to at least armor + 1. For example, damage 3 against armor 5
                // becomes 6.
                float dmg = damage;
                if (dmg <= closestEnemy.armor) {
                    dmg = closestEnemy.armor + 1;
                }
                WhirlwindScript.GetInstance(this, closestEnemy, dmg);
                instances.PlayWindSound();
            }

            // The interval is 2 s minus 0.05 s per earlier attack cycle, with a floor of 0.5 s.
            // After 10 cycles it is 1.5 s, and it reaches the floor at 30 cycles.
            var timer = 2f;
            timer -= numberOfAttacks * 0.05f;
            if(timer < 0.5f) {
                timer = 0.5f;
            }

            lastAttack += timer;
            numberOfAttacks++;
        }
    }

    private void UpdateUlties(float delta) {
        for (int i = 0; i < nextSkill.Length; i++) {
            // Cooldowns stop at the first frame they reach zero or below, so a value <= 0 means
            // the skill is ready. Progress is drawn, and the button enabled again once the skill is
            // ready, only for the player, since only the player has buttons.
            if (nextSkill[i] > 0) {
                nextSkill[i] -= delta;

                if (team == GameScript.PLAYER_TEAM) {
                    // Example: 3 s left of a 12 s cooldown gives a fill of 0.25.
                    var progress = nextSkill[i] / nextSkillMax[i];
                    SkillButtonsProgress[i].fillAmount = progress;
                    if (nextSkill[i] <= 0) SkillButtons2[i].interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns false and leaves gold unchanged when the amount is larger than the balance. An exact
    /// amount is allowed and brings gold to 0.
    /// </summary>
    public bool RemoveGold(int amount) {
        if (amount > gold)
            return false;
        gold -= amount;
        if (team == GameScript.PLAYER_TEAM) {
            UpdateGoldText();
        }
        return true;
    }

    /// <summary>
    /// Gold is added for both teams. UpdateGoldText skips the enemy itself, and the coin flash runs
    /// only for the player.
    /// </summary>
    public void AddGold(int amount) {
        gold += amount;
        UpdateGoldText();

        if (team == GameScript.PLAYER_TEAM) {
            coinImageFlash.StartFliash();
        }
    }

    /// <summary>
    /// Also passes the new balance to every CostTint in the scene, found anew on each call.
    /// </summary>
    void UpdateGoldText() {
        if (team != GameScript.PLAYER_TEAM) {
            return;
        }

        goldCoinText.text = "" + gold;

        foreach (CostTint costTint in (CostTint[])FindObjectsOfType(typeof(CostTint))) {
            costTint.UpdateCost(gold);
        }
    }

    /// <summary>
    /// All skill methods follow this pattern: return if the skill is not selected, find its slot,
    /// act only if the cooldown is at or below zero, then restart the cooldown and disable the
    /// button. This one spawns a skeleton on each enemy fighter and tower-defense creep.
    /// </summary>
    void Skeletons() {
        if (!SkillTypes.Contains(SkillType.Skelotons)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Skelotons);
        if (nextSkill[i] <= 0) {
            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Skelotons);
            List<UpgradeType> upgrades = Fighter.GetUpgradesForSkeloton(instances, team);

            // Enemies are copied into a new list first. SpawnSkillCreep adds each new skeleton to
            // instances.towerDefenseCreeps, which would otherwise change a collection while it is
            // being enumerated.
            var units = new List<Unit>();
            units.AddRange(instances.fighters);
            units.AddRange(instances.towerDefenseCreeps);
            foreach (Unit fighter in units) {
                if (fighter.team != team) {
                    GameObject skeleton = Instantiate(Resources.Load("Prefabs/Units/SkelotonFighter")) as GameObject;
                    skeleton.transform.position = fighter.unitTransform.position;
                    SpawnSkillCreep(skeleton, FighterType.Skeloton, upgrades);
                    // This runs after SpawnSkillCreep set the team's default direction, so in
                    // tower defense each skeleton instead walks opposite to the creep it spawned
                    // on.
                    if (LevelInfo.IsTowerDefense()) {
                        skeleton.GetComponent<TowerDefenseCreep>().direction = fighter.GetComponent<TowerDefenseCreep>().GetOppositeDirection();
                    }
                }
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Sets every other skill's cooldown to 0 and enables its button, so those skills can be used
    /// at once. Then Renew starts its own cooldown.
    /// </summary>
    void RenewSkill() {
        if (!SkillTypes.Contains(SkillType.Renew)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Renew);
        if (nextSkill[i] <= 0) {
            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Renew);

            for (var j = 0; j < nextSkillMax.Length; j++) {
                if (j != i) {
                    nextSkill[j] = 0;
                    if (SkillButtons2 != null) {
                        SkillButtons2[j].interactable = true;
                    }
                }
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Spawns GetValue(skillLevel) rat creeps, all at one point a unit in front of the hero, with
    /// no upgrades.
    /// </summary>
    void RatSkill() {
        if (!SkillTypes.Contains(SkillType.Rat)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Rat);
        if (nextSkill[i] <= 0) {
            Vector3 position = new Vector3(unitTransform.position.x, unitTransform.position.y, unitTransform.position.z);
            // Team 0 sits at y at or below 0, so +1 moves toward the middle. Team 1 uses −1 for
            // the same effect.
            position.y = team == 0 ? position.y + 1 : position.y - 1;

            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Rat);
            for (int j = 0; j < skillinfo.GetValue(skillLevel); j++) {
                GameObject creep = Instantiate(Resources.Load("Prefabs/Units/RatCreep")) as GameObject;
                creep.transform.position = position;
                SpawnSkillCreep(creep, FighterType.Rat, new List<UpgradeType>());
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Same spawn pattern as RatSkill, using the SpiderScrapCreep prefab as FighterType.SpiderCrap.
    /// </summary>
    void CrapSkill() {
        if (!SkillTypes.Contains(SkillType.Crab)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Crab);
        if (nextSkill[i] <= 0) {
            Vector3 position = new Vector3(unitTransform.position.x, unitTransform.position.y, unitTransform.position.z);
            position.y = team == 0 ? position.y + 1 : position.y - 1;

            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Crab);
            for (int j = 0; j < skillinfo.GetValue(skillLevel); j++) {
                GameObject creep = Instantiate(Resources.Load("Prefabs/Units/SpiderScrapCreep")) as GameObject;
                creep.transform.position = position;
                SpawnSkillCreep(creep, FighterType.SpiderCrap, new List<UpgradeType>());
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// True only outside farming, warlord and Dota levels. Passed to InitUnit as the mid-lane flag
    /// for skill creeps.
    /// </summary>
    private bool SpawnSkillMidLane() {
        return !LevelInfo.IsFarmingLevel() && !LevelInfo.IsWarlordLevel() && !LevelInfo.IsDota();
    }
    /// <summary>
    /// Same spawn pattern, with scorpion creeps.
    /// </summary>
    void ScorpionSkill() {
        if (!SkillTypes.Contains(SkillType.Scorpion)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Scorpion);
        if (nextSkill[i] <= 0) {
            Vector3 position = new Vector3(unitTransform.position.x, unitTransform.position.y, unitTransform.position.z);
            position.y = team == 0 ? position.y + 1 : position.y - 1;

            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Scorpion);
            for (int j = 0; j < skillinfo.GetValue(skillLevel); j++) {
                GameObject creep = Instantiate(Resources.Load("Prefabs/Units/ScorpionCreep")) as GameObject;
                creep.transform.position = position;
                SpawnSkillCreep(creep, FighterType.Scorpion, new List<UpgradeType>());
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// In tower defense, the Fighter component is replaced with a TowerDefenseCreep. Its base stats
    /// come from FighterInfo without upgrades, and the upgrade list goes to Setup separately. It
    /// then heads Top for the player and Bottom otherwise, and is registered in both unit lists.
    /// Elsewhere the prefab's Fighter is initialised directly.
    /// </summary>
    private void SpawnSkillCreep(GameObject fighter, FighterType type, List<UpgradeType> upgrades) {
        if (LevelInfo.IsTowerDefense()) {
            FighterInfo finfo = FighterInfo.GetFighterInfoWithUpgrades(type, new List<UpgradeType>());

            Destroy(fighter.GetComponent<Fighter>());
            TowerDefenseCreep tdcreep = fighter.AddComponent<TowerDefenseCreep>();
            tdcreep.Setup(finfo, upgrades, team);

            tdcreep.direction = team == GameScript.PLAYER_TEAM ? TowerDefensePath.Direction.Top : TowerDefensePath.Direction.Bottom;

            instances.units.Add(tdcreep);
            instances.towerDefenseCreeps.Add(tdcreep);
        } else {
            fighter.GetComponent<Fighter>().InitUnit(instances, team, SpawnSkillMidLane(), type, upgrades);
        }
    }

    /// <summary>
    /// Same spawn pattern, with bat creeps.
    /// </summary>
    void BatSkill() {
        if (!SkillTypes.Contains(SkillType.Bats)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Bats);
        if (nextSkill[i] <= 0) {
            Vector3 position = new Vector3(unitTransform.position.x, unitTransform.position.y, unitTransform.position.z);
            position.y = team == 0 ? position.y + 1 : position.y - 1;

            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Bats);
            for (int j = 0; j < skillinfo.GetValue(skillLevel); j++) {
                GameObject creep = Instantiate(Resources.Load("Prefabs/Units/BatCreep")) as GameObject;
                creep.transform.position = position;

                SpawnSkillCreep(creep, FighterType.Bat, new List<UpgradeType>());
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Same spawn pattern, with bloody-eye creeps.
    /// </summary>
    void BloodyEyeSkill() {
        if (!SkillTypes.Contains(SkillType.BloodyEye)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.BloodyEye);
        if (nextSkill[i] <= 0) {
            Vector3 position = new Vector3(unitTransform.position.x, unitTransform.position.y, unitTransform.position.z);
            position.y = team == 0 ? position.y + 1 : position.y - 1;

            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.BloodyEye);
            for (var j = 0; j < skillinfo.GetValue(skillLevel); j++) {
                GameObject creep = Instantiate(Resources.Load("Prefabs/Units/BloodyEyeCreep")) as GameObject;
                creep.transform.position = position;

                SpawnSkillCreep(creep, FighterType.BloodyEye, new List<UpgradeType>());
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Creates one ThunderScript at the position of every enemy unit, with strength taken from the
    /// current skill level.
    /// </summary>
    void Thunder() {
        if (!SkillTypes.Contains(SkillType.Thunder)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Thunder);
        if (nextSkill[i] <= 0) {
            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Thunder);
            foreach (Unit fighter in instances.units) {
                if (fighter.team != team) {
                    ThunderScript.GetInstance(this, instances, skillinfo.GetValue(skillLevel), team, fighter.unitTransform.position);
                }
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Puts a flame 0.15 above each non-tower Platoo of this team.
    /// </summary>
    void Fire() {
        if (!SkillTypes.Contains(SkillType.Fire)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Fire);
        if (nextSkill[i] <= 0) {
            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Fire);
            foreach (Platoo platoo in instances.platoos) {
                if (platoo.team == team && !platoo.isTower) {
                    Vector3 position = platoo.transform.position;
                    FlameScript.GetInstance(instances, this, skillinfo.GetValue(skillLevel), new Vector3(position.x, position.y + 0.15f, position.z), 0.5f);
                }
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Starts a HealingScript on every unit of this team.
    /// </summary>
    void Heal() {
        if (!SkillTypes.Contains(SkillType.Heal)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Heal);
        if (nextSkill[i] <= 0) {
            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Heal);
            foreach (Unit unit in instances.units) {
                if (unit.team == team) {
                    HealingScript.GetInstance(skillinfo.GetValue(skillLevel), unit);
                }
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Gives a ShieldScript to every unit of this team.
    /// </summary>
    void Shield() {
        if (!SkillTypes.Contains(SkillType.Shield)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Shield);
        if (nextSkill[i] <= 0) {
            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Shield);
            foreach (Unit unit in instances.units) {
                if (unit.team == team) {
                    ShieldScript.GetInstance(skillinfo.GetValue(skillLevel), unit.unitTransform, unit);
                }
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Gives a SwordScript to every unit of this team.
    /// </summary>
    void Sword() {
        if (!SkillTypes.Contains(SkillType.Sword)) {
            return;
        }

        var i = SkillTypes.FindIndex(skill => skill == SkillType.Sword);
        if (nextSkill[i] <= 0) {
            SkillInfo skillinfo = SkillInfo.GetSkillInfo(SkillType.Sword);
            foreach (Unit unit in instances.units) {
                if (unit.team == team)
                    SwordScript.GetInstance(skillinfo.GetValue(skillLevel), unit.unitTransform, unit);
            }

            nextSkill[i] = skillinfo.time;
            if (SkillButtons2 != null) {
                SkillButtons2[i].interactable = false;
            }
        }
    }

    public int GetCurrectSkillLevel() {
        return skillLevel;
    }

    /// <summary>
    /// Only the player team refreshes the button icons and shows the level-up notice, because only the
    /// player hero has buttons.
    /// </summary>
    void UpgradeSkill() {
        skillLevel++;
        if (team == GameScript.PLAYER_TEAM) {
            for (int j = 0; j < SkillButtons.Length; j++) {
                var skillinfo = SkillInfo.GetSkillInfo(SkillTypes[j]);
                // Each icon is reloaded for the new level, in the same slot order as SkillTypes.
                SkillButtons[j].sprite = Resources.Load<Sprite>("UI/" + skillinfo.GetImage(skillLevel));
            }
            Notification.ShowNotification("Hero leveled up", skillLevel, 24);
        }
    }

    /// <summary>
    /// Returns the next kill threshold: 25 below 25 kills, 75 below 75 kills, and 0 once no further
    /// upgrade remains. For example, 30 kills gives 75.
    /// </summary>
    public int KillsNeededForNextUpgrade() {
        if(kills < 25) {
            return 25;
        } else if (kills < 75) {
            return 75;
        } else {
            return 0;
        }
    }

    public void Init(HeroInfo info) {
        Init(info.health, info.damage, info.regen);
    }

    /// <summary>
    /// Sets health and maxHealth together, so the hero starts at full health.
    /// </summary>
    public void Init(int h, int d, int r) {
        health = maxHealth = h;
        damage = d;
        regeneration = r;
    }

    /// <summary>
    /// The base kill logic runs first, then the death sequence starts.
    /// </summary>
    public override void Kill(int t) {
        base.Kill(t);
        StartCoroutine(Die());
    }

    IEnumerator<WaitForSeconds> Die() {
        // After the die animation, the animator is turned off so the last pose stays. The winner
        // passed on is the other team: team 1 dying reports 0.
        Animator.SetTrigger(AnimatorUtils.ID_DIE);
        yield return new WaitForSeconds(dieAnimationLendgth);
        Animator.enabled = false;
        GameObject.Find("Main Camera").GetComponent<GameScript>().SetGameOver(team == 1 ? 0 : 1);
        yield break;
    }

    /// <summary>
    /// Progress counts from zero toward the next threshold. With 30 kills it is 30/75 = 0.4, giving
    /// a width of 1.2. At 75 kills or more the threshold is 0 and the bar is empty.
    /// </summary>
    private void UpdateUpgradebar() {
        float progress = 0;
        if(KillsNeededForNextUpgrade() > 0) {
            progress = (float)kills / KillsNeededForNextUpgrade();
        }

        if (Skillbar) {
            Skillbar.size = new Vector2(progress * 3, 0.4f);
        }
    }

    /// <summary>
    /// The small bar is 3 units at full health. For example, health 45 of 90 gives a width of 1.5.
    /// The big bar uses the wrapper width minus 16, scaled by the same fraction.
    /// </summary>
    public override void UpdateHealthbar() {
        base.UpdateHealthbar();

        if (Healthbar) {
            Healthbar.size = new Vector2(health / maxHealth * 3, 0.4f);
        }

        if (BigHealthbar) {
            BigHealthbar.sizeDelta = new Vector2((BigHealthbarWrapper.sizeDelta.x - 16) * health / maxHealth, BigHealthbar.sizeDelta.y);
        }

        // Called only when a HealthUpdate has been assigned.
        UiHealthUpdate?.UpdateHealth((int)health, (int)maxHealth);
    }

    /// <summary>
    /// Adds 40% of the top unsafe inset, converted to canvas units, to the bar height. For example,
    /// screen height 2400, safeArea.yMax 2300 and scale 2 give 50 units, so the offset is 20 and
    /// the height is 58. The wrapper takes half the canvas width.
    /// </summary>
    void InitBigHealthbars() {
        var offset = ((Screen.height - Screen.safeArea.yMax)/ GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor) * 0.4f;
        if (BigHealthbarWrapper) {
            BigHealthbarWrapper.sizeDelta = new Vector2(GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta.x/2, 38 + offset);
        }
    }

    public override void IncreaseKill() {
        base.IncreaseKill();
        kills++;
        // Equality checks mean each threshold raises the skill level once, at the 25th and 75th
        // kill.
        if (kills == 25 || kills == 75) {
            UpgradeSkill();
        }
        UpdateUpgradebar();
    }
}
