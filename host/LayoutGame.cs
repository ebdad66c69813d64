using UnityEngine;
using UnityEngine.UI;

public static partial class Layout
{
    static void RegisterGameScenes()
    {
        foreach (var name in new[] { "Game", "GameFarming", "GameBoss", "GameWarlord", "GameConfrontation", "GameTowerDefense", "GameConquer", "GameDota" })
        {
            var scene = name;
            Scenes[scene] = () => GameScene(scene);
        }
    }

    // Match scenes: team 0 (the player) at the bottom, team 1 at the top; mid lane 1, side lanes 4 (left), 7 (centre), 5 (right).
    static void GameScene(string scene)
    {
        bool td = scene == "GameTowerDefense", farming = scene == "GameFarming", dota = scene == "GameDota";
        // Team 1 mirrors team 0 around the map's middle row (dota: between the heroes at -3 and 7.23).
        var middle = dota ? 2.115f : 0f;
        float Mirror(float y) => 2 * middle - y;

        // Dota: the scene's towers come first, so they have started when GameScript.Start gives the enemy's their upgrades.
        if (dota)
        {
            var defenses = new[] { (-3.5f, 0.3f, 4), (3.5f, 0.3f, 5), (0f, 0f, 1), (-1.7f, -2.5f, 1), (1.7f, -2.5f, 1) };
            for (var i = 0; i < defenses.Length; i++)
            {
                Defense("DefenseTowerPlayer" + (i + 1), defenses[i].Item1, defenses[i].Item2, 0, defenses[i].Item3);
                Defense("DefenseTowerEnemy" + (i + 1), defenses[i].Item1, Mirror(defenses[i].Item2), 1, defenses[i].Item3);
            }
        }

        // Camera (GameScript sits on it and moves it), instance manager, sounds
        var cam = Obj("Main Camera", null, 0, 0, "MainCamera");
        cam.transform.position = new Vector3(0, td ? 1.25f : -1.5f, -10);
        Add<Camera>(cam, c => { c.orthographic = true; c.orthographicSize = td ? 4.25f : 2.5f; });
        Add<AudioSource>(cam);
        Add<Drag>(cam);
        Add<DoubleTap>(cam);
        var game = Add<GameScript>(cam);
        var instances = Obj("InstanceManager");
        Add<AudioSource>(instances);
        Add<InstanceManager>(instances);
        foreach (var sound in new[] { "WinSound", "LooseSound", "BuildSound", "ClickSound", "BellSound" }) Add<AudioSource>(Obj(sound));

        // HUD
        var canvas = Obj("Canvas");
        Add<Canvas>(canvas);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        var coinBox = Obj("CoinBox", canvas);
        Add<ImageFlash>(Img("CoinFlashImage", coinBox).gameObject);
        Img("CoinProgressImage", coinBox);
        Label("GoldCountText", coinBox, "0");
        var notificationBox = Img("NotificationBox", canvas).gameObject;
        notificationBox.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 120);
        Label("NotificationText", notificationBox);
        Img("NotificationIcon", notificationBox).enabled = false;
        var fight = Btn("FightButton", canvas, null, "Fight").gameObject;
        Add<CanvasGroup>(fight);
        Add<FadeInAnimation>(fight);
        if (!td) fight.GetComponent<Button>().onClick.AddListener(game.StartNextRound);
        Btn("SettingsButton", canvas, game.ShowHeroMenu);
        Obj("SkillButtonPanel", canvas);
        Add<ArrowHintUI>(Img("ArrowHintUI", canvas).gameObject, a => a.enabled = false);
        foreach (var side in new[] { "Player", "Enemy" }) Img("Healthbar" + side, Img("HealthbarWrapper" + side, canvas).gameObject);
        if (farming) Label("LevelCountText", canvas, "1/10");

        // World objects
        Platoo P(string name, float x, float y, int team, int lane = 1, bool mid = true, bool tower = false, GameObject parent = null, FighterType unit = FighterType.None)
        {
            var go = Obj(name, parent, x, y, "Platoo");
            Add<SpriteRenderer>(go);
            Add<BoxCollider2D>(go, c => c.size = new Vector2(0.6f, 0.6f));
            // A tower platoo holds its kill-progress bar in an extra child 0; the others get their unit as child 0.
            if (tower) Add<SpriteRenderer>(Obj("SkillProgress", Obj("TowerBars", go, 0, 0.4f), -0.5f, 0));
            return Add<Platoo>(go, p => { p.team = team; p.lane = lane; p.isMidLane = mid; p.isTower = tower; p.unit = unit; });
        }
        void Pair(string name, float x, float y, int lane = 1, bool mid = true)
        {
            P(name, x, y, 0, lane, mid);
            P("Enemy" + name, x, Mirror(y), 1, lane, mid);
            // The enemy hero's Fire trap (Trigger) on each of its front-row platoos, where a player unit that steps on it
            // stands within the reach (0.5) of the flame that Hero.Fire puts 0.15 above the platoo.
            if (y == -1.0f) Add<Trigger>(Zone("TriggerFire", x, Mirror(y) + 0.15f, 0.7f, 0.1f), t => t.skillType = SkillType.Fire);
        }
        void Mids(int columns)
        {
            for (var i = 0; i < columns * 2; i++)
                Pair("Mid" + (i + 1), (i % columns - (columns - 1) / 2f) * 0.8f, i < columns ? -1.0f : -1.7f);
        }
        void Waypoint(string name, float x, float y, int lane) => Add<Waypoint>(Obj(name, null, x, y), w => w.lane = lane);
        void Side(string name, float x, int lane)
        {
            Pair(name + "1", x, -1.0f, lane, false);
            Pair(name + "2", x, -1.7f, lane, false);
            Waypoint("Waypoint" + name, x, middle, lane);
        }
        void Farm(string name, float x, float y, int lane, params int[] teams)
        {
            var go = Obj(name, null, x, y, "CreepSpawn");
            Add<SpriteRenderer>(go);
            Add<BoxCollider2D>(go, c => { c.size = new Vector2(0.5f, 0.5f); c.isTrigger = true; });
            foreach (var team in teams) Add<CreepSpawn>(go, s => { s.Team = team; s.Lane = lane; });
        }
        // Child 0 health bar, child 1 upgrade icon slots, child 2 kill-progress bar.
        GameObject Defense(string name, float x, float y, int team, int lane)
        {
            var go = Obj(name, null, x, y, "Defense");
            Add<SpriteRenderer>(go);
            Add<BoxCollider2D>(go, c => c.size = new Vector2(0.6f, 0.6f));
            Add<Rigidbody2D>(go, r => r.constraints = RigidbodyConstraints2D.FreezeAll);
            Add<SpriteRenderer>(Obj("Healthbar", go, -0.5f, 0.45f));
            var slots = Obj("UpgradeSlots", go, 0, -0.4f);
            for (var i = 0; i < 4; i++) Add<SpriteRenderer>(Obj("Slot" + i, slots, -0.3f + 0.2f * i, 0));
            Add<SpriteRenderer>(Obj("Skillbar", go, -0.5f, 0.35f));
            Add<DefenseTower>(go, t => { t.team = team; t.lane = lane; });
            return go;
        }
        void Fog(string name, float x, float y)
        {
            var go = Obj(name, null, x, y);
            Add<SpriteRenderer>(go);
            Add<FadeOutAndDestroyAnimation>(go);
        }
        GameObject Zone(string name, float x, float y, float w, float h, string tag = null) =>
            Add<BoxCollider2D>(Obj(name, null, x, y, tag), c => { c.size = new Vector2(w, h); c.isTrigger = true; }).gameObject;

        Add<ArrowHint>(Obj("ArrowHint", null, 0, -0.65f)).gameObject.AddComponent<SpriteRenderer>();
        var towersBottom = Obj("TowersBottom");
        var towersTop = Obj("TowersTop");
        if (!td)
        {
            // Companions of the special hero upgrades (removed by the hero when not owned)
            P("PlatooDogFriend", -0.8f, -2.4f, 0, unit: FighterType.WarWolf);
            P("PlatooFlyFriend", 0.8f, -2.4f, 0, unit: FighterType.Gargoyle);
        }

        // The enemy hero's other skills (Trigger: the summon sequence) on the last steps to the hero; its Fire trap sits on
        // its platoos (Pair). Conquer places its own; tower defense's creeps only walk its path.
        if (!td && scene != "GameConquer")
            Add<Trigger>(Zone("TriggerHero", 0, (dota ? 7.23f : 2.8f) - 0.6f, 1.6f, 0.3f), t => t.skillType = SkillType.Heal);

        switch (scene)
        {
            case "Game":
            case "GameBoss":
            case "GameWarlord":
                Mids(3);
                Side("Left", -2.2f, 4);
                Farm("Farm1", -2.9f, -0.4f, 4, 1);
                Fog("Fog1", 0, 1.3f);
                Fog("Fog2", -2.9f, -0.4f);
                if (scene == "Game")
                {
                    // The three tower platoos of each side, shown by the tower gift after round 5: two beside the
                    // mid lane where the fighters meet, one before the hero where the winners head.
                    var towers = new[] { (-1.4f, -0.4f), (1.4f, -0.4f), (0f, -2.3f) };
                    for (var i = 0; i < towers.Length; i++)
                    {
                        P("Tower" + (i + 1), towers[i].Item1, towers[i].Item2, 0, tower: true, parent: towersBottom);
                        P("EnemyTower" + (i + 1), towers[i].Item1, Mirror(towers[i].Item2), 1, tower: true, parent: towersTop);
                    }
                    break;
                }
                for (var i = 1; i <= 2; i++)
                {
                    var x = i == 1 ? -1.7f : 1.7f;
                    Defense("DefenseTowerPlayer" + i, x, -2.5f, 0, i == 1 ? 4 : 5);
                    Defense("DefenseTowerEnemy" + i, x, Mirror(-2.5f), 1, i == 1 ? 4 : 5);
                }
                if (scene == "GameWarlord")
                {
                    Side("Right", 2.2f, 5);
                    Farm("Farm2", 2.9f, -0.4f, 5, 1);
                    Farm("Farm3", -2.9f, 0.4f, 4, 0);
                    Farm("Farm4", 2.9f, 0.4f, 5, 0);
                }
                break;

            case "GameConfrontation":
                Mids(4);
                Fog("Fog1", 0, 1.3f);
                Fog("Fog2", 0, 2.2f);
                break;

            case "GameFarming":
                // Only the player builds; the 19 farms (Farm01..Farm19, filled by index) get harder towards the enemy hero.
                for (var i = 0; i < 3; i++) P("Mid" + (i + 1), (i - 1) * 0.8f, -1.7f, 0);
                var lanes = new[] { ("Left", -2.2f, 4), ("Center", 0f, 7), ("Right", 2.2f, 5) };
                foreach (var (name, x, lane) in lanes)
                {
                    P(name + "1", x == 0 ? -0.4f : x, -1.0f, 0, lane, false);
                    P(name + "2", x == 0 ? 0.4f : x, x == 0 ? -1.0f : -1.7f, 0, lane, false);
                    Waypoint("Waypoint" + name, x, -0.5f, lane);
                }
                for (var i = 0; i < 19; i++)
                {
                    var (_, x, lane) = lanes[i % 3];
                    Farm("Farm" + (i + 1).ToString("00"), x + (i / 3 % 2 == 0 ? -0.35f : 0.35f), -0.1f + 0.6f * (i / 3), lane, 1);
                }
                Fog("Fog1", 0, 1.3f);
                Fog("Fog2", 0, 2.5f);
                break;

            case "GameDota":
                // Three lanes (the five towers a side are built first), two contested farms (one spawn for each team).
                Mids(3);
                Side("Left", -3.5f, 4);
                Side("Right", 3.5f, 5);
                Farm("Farm1", -5.2f, middle, 4, 1, 0);
                Farm("Farm2", 5.2f, middle, 5, 1, 0);
                Fog("Fog1", 0, middle);
                Fog("Fog2", 0, 4.8f);
                break;

            case "GameConquer":
                // Stage 0 is held by the enemy (lane 0); stages 1-3 are neutral (team -1, lane = stage) until entered.
                for (var i = 0; i < 4; i++) P("Mid" + (i + 1), -2.0f + 0.8f * i, -2.0f, 0);
                var stages = new[] { (-0.9f, -0.4f), (1.7f, 0.3f), (-1.4f, 1.6f), (0.6f, 3.6f) };
                for (var s = 0; s < stages.Length; s++)
                    for (var i = 0; i < 3; i++)
                        P("Stage" + s + (char)('A' + i), stages[s].Item1 + (i - 1) * 0.8f, stages[s].Item2, s == 0 ? 1 : -1, s == 0 ? 0 : s);
                var guards = new[] { ("DefenseTowerEnemy", -0.9f, 0.4f), ("DefenseTowerEnemy1", 1.7f, 1.1f), ("DefenseTowerEnemy2", -1.6f, 2.5f) };
                for (var s = 0; s < guards.Length; s++)
                {
                    var stage = s + 1;
                    Add<StageTrigger>(Defense(guards[s].Item1, guards[s].Item2, guards[s].Item3, 1, 1), t => t.stage = stage);
                    Fog("StageFog" + stage, stages[stage].Item1, stages[stage].Item2);
                }
                Add<Trigger>(Zone("Trigger1", -1.4f, 1.1f, 0.8f, 0.8f), t => t.skillType = SkillType.Heal);
                Add<Trigger>(Zone("Trigger2", 0.6f, 2.9f, 0.8f, 0.8f), t => t.skillType = SkillType.Heal);
                Fog("Fog1", 0, 1.3f);
                Fog("Fog2", 0, 4.5f);
                break;

            case "GameTowerDefense":
                // Enemy creeps start at HeroEnemySand, turn at the path markers and leave at the end; the player builds towers beside the path.
                Label("LevelCountText", canvas, "1/1");
                Label("HeartCountText", canvas, "0");
                Add<ImageFlash>(Img("HeartFlashImage", canvas).gameObject);
                Obj("CreepInfoGroup", canvas);
                var box = Obj("CreepInfoBox", canvas, -2000, 0);
                Add<CreepInfoBox>(box);
                Img("CreepImage", box);
                Label("CreepCountText", box);
                Label("CreepGoldCountText", box);
                var spawn = Obj("HeroEnemySand", null, -1.6f, 4.4f);
                Add<BoxCollider2D>(spawn, c => { c.size = new Vector2(0.8f, 0.8f); c.isTrigger = true; });
                var tdGame = Add<TowerDefenseGame>(spawn);
                fight.GetComponent<Button>().onClick.AddListener(tdGame.NextRound);
                var markers = new[]
                {
                    (-1.6f, 1.5f, TowerDefensePath.Direction.Right, TowerDefensePath.Direction.Top),
                    (1.6f, 1.5f, TowerDefensePath.Direction.Bottom, TowerDefensePath.Direction.Left),
                    (1.6f, -1.5f, TowerDefensePath.Direction.Left, TowerDefensePath.Direction.Top),
                    (0f, -1.5f, TowerDefensePath.Direction.Bottom, TowerDefensePath.Direction.Right),
                };
                for (var i = 0; i < markers.Length; i++)
                {
                    var m = markers[i];
                    Add<TowerDefensePath>(Zone("PathMarker" + (i + 1), m.Item1, m.Item2, 1.1f, 1.1f, "TowerDefenseDirection"),
                        p => { p.direction = m.Item3; p.oppositeDirection = m.Item4; });
                }
                // The exit is as wide as the last leg can be: a creep that stops to fight as it enters PathMarker4 turns at its edge (x 0.67).
                Add<TowerDefenseEnd>(Zone("TowerDefenseEnd", 0, -4.3f, 1.4f, 0.6f));
                // Tower spots 0.7 beside the path, four of them inside its turns, where an archer (reach 1.0) sees both legs.
                var spots = new[] { (-0.9f, 3.5f), (-2.3f, 2.8f), (-0.9f, 2.2f), (0.9f, 0.8f), (2.3f, 0f), (0.9f, -0.8f), (0.7f, -2.2f), (-0.7f, -2.7f), (-0.7f, -3.8f), (0.7f, -3.4f) };
                for (var i = 0; i < spots.Length; i++) P("TowerSpot" + (i + 1), spots[i].Item1, spots[i].Item2, 0, tower: true);
                break;
        }
    }
}
