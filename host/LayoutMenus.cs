/*
 * Sets up the menu scenes and the dialogs and prefabs they use. RegisterMenus stores one builder
 * per scene name in Scenes and registers the hero-menu and level-map dialogs. Each scene builder
 * makes a camera, usually a canvas, the scene's script and a Templates object holding the items
 * the script copies from. The level map is built from data: MapNodes gives each level a position
 * and the level its arrow depends on. LevelMapScene turns that table into nodes and arrows in two
 * passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Layout
{
    // Map nodes: level, the level its arrow depends on (none: the node opens itself), world position.
    private static readonly (Level lvl, Level? dep, float x, float y)[] MapNodes =
    {
        (Level.Spider1, Level.Spider1, 0, -1), (Level.Human1, Level.Spider1, 1.2f, -0.2f),
        (Level.Spider2, Level.Human1, 0, 0.6f), (Level.Boss1, Level.Spider2, -1.2f, 1.4f),
        (Level.Human2, Level.Boss1, 0, 2.2f), (Level.Farming1, Level.Human2, 1.2f, 3f),
        (Level.Spider3, Level.Farming1, 0, 3.8f), (Level.Warloard1, Level.Spider3, -1.2f, 4.6f),
        (Level.Human3, Level.Warloard1, 0, 5.4f), (Level.Spider4, Level.Human3, 1.2f, 6.2f),
        (Level.Farming2, Level.Spider4, 0, 7f), (Level.Warloard2, Level.Farming2, -1.2f, 7.8f),
        (Level.Human4, Level.Warloard2, 0, 8.6f), (Level.Boss2, Level.Human4, 1.2f, 9.4f),
        (Level.Confrontation1, Level.Boss1, -3.5f, 1.4f), (Level.Confrontation2, Level.Confrontation1, -3.5f, 2.6f),
        (Level.TowerDefense1, Level.Human2, 3.5f, 2.2f), (Level.TowerDefense2, Level.TowerDefense1, 3.5f, 3.4f),
        (Level.Conquer1, Level.Warloard1, -3.5f, 4.6f), (Level.Conquer2, Level.Conquer1, -3.5f, 5.8f),
        (Level.Dota1, Level.Boss2, 3.5f, 9.4f), (Level.Dota2, Level.Dota1, 3.5f, 10.6f),
        (Level.MemoryGoron, null, 0, 11.5f),
    };

    static void RegisterMenus()
    {
        // The scene builders are stored here, not run. StartScene is the only one written inline,
        // and it only puts the StartScene script on an empty object.
        Scenes["StartScene"] = () => Add<StartScene>(Obj("StartScene"));
        Scenes["HeroMenuScene"] = HeroMenuScene;
        Scenes["SkillMenuScene"] = SkillMenuScene;
        Scenes["LevelMapScene"] = LevelMapScene;
        Scenes["LevelMenuScene"] = LevelMenuScene;

        // Hero menu items and dialogs
        EngineHost.RegisterPrefab("Prefabs/Dialogs/SpecialUpgradeItem", () =>
        {
            var root = Obj("SpecialUpgradeItem");
            Label("UpgradeTitle", root);
            // The icon is a child of the info button rather than of the item root.
            Img("IconImage", Btn("SpecialInfoButton", root).gameObject);
            var buy = Btn("SpecialBuyButton", root).gameObject;
            Add<CostTint>(buy);
            Label("CostText", buy);
            return root;
        });
        EngineHost.RegisterPrefab("Prefabs/Dialogs/FightersDialogEmptyItem", () =>
        {
            var root = Obj("FightersDialogEmptyItem");
            root.AddComponent<Image>();
            Label("LockedTitle", Btn("LockedInfoButton", root).gameObject, "?");
            Img("FigtherImage", root);
            var buy = Btn("LockedBuyButton", root).gameObject;
            // The placeholder's price of 100 is written twice, in the CostTint and in the label
            // text. Changing one without the other makes them disagree.
            Add<CostTint>(buy, t => t.cost = 100);
            Label("LockedCostText", buy, "100");
            return root;
        });
        Dialog("CreditsDialog", d =>
        {
            Label("CreditsText", d, "Credits");
            Label("VersionText", d);
            // Btn's third argument is the click action (the scene builders pass methods such as
            // menu.Play); every dialog button here passes null.
            Btn("RateButton", d, null, "Rate");
            Btn("FeedbackButton", d, null, "Feedback");
            Btn("CreditsCloseButton", d, null, "Close");
        });
        Dialog("InfoDialog", d =>
        {
            Label("InfoText", d, "Build units on your platoos, fight rounds and defeat the enemy hero.");
            Btn("InfoDialogCloseButton", d, null, "Close");
        });
        Dialog("WelcomeBackDialog", d =>
        {
            Label("WelcomeBackText", d, "Welcome back! +50 coins");
            Btn("WelcomeBackCloseButton", d, null, "Close");
        });
        Dialog("UnlockSkillSlotDialog", d =>
        {
            Label("UnlockSkillDescriptionText", d);
            Btn("UnlockSkillSlotButton", d, null, "Unlock");
            Btn("UnlockSkillSlotCloseButton", d, null, "Close");
        });
        Dialog("UnlockFigtherDialog", d =>
        {
            Label("UnlockFigtherText", d);
            Btn("UnlockButton", d, null, "Unlock");
            Btn("UnlockFighterCloseButton", d, null, "Close");
        });
        Dialog("UnlockUpgradeDialog", d =>
        {
            Label("UpgradeDescriptionText", d);
            Btn("UnlockUpgradeButton", d, null, "Buy");
            Btn("UnlockUpgradeCloseButton", d, null, "Close");
        });

        // Level map dialog
        Dialog("LevelDialog", d =>
        {
            Label("LevelDialogTitle", d);
            Img("HeroImage", d);
            // Each stat's number label is a child of its icon, so deactivating the icon hides its
            // number too.
            Label("LifeText", Img("LifeImage", d).gameObject);
            Label("DamageText", Img("DamageImage", d).gameObject);
            Label("RegenerationText", Img("RegenImage", d).gameObject);
            Label("DescriptionText", d);
            Label("TrophyText", Img("TrophyImage", d).gameObject);
            // Both loops start at 1, giving Unit1Image to Unit6Image and Skill1Image to
            // Skill5Image; there is no Unit0Image.
            for (var i = 1; i <= 6; i++) Img("Unit" + i + "Image", d);
            for (var i = 1; i <= 5; i++) Img("Skill" + i + "Image", d);
            Label("RewardsText", d, "Rewards");
            Img("Reward1Image", d);
            Img("Reward2Image", d);
            Btn("LevelDialogFightButton", d, null, "Fight");
            Btn("LevelDialogCloseButton", d, null, "Close");
        });
    }

    // Hero menu: coins, stat upgrades, special upgrades, skill slots, fighters, play/info/credits
    private static void HeroMenuScene()
    {
        MenuCamera();
        var canvas = MenuCanvas();
        // The HeroMenu script is created before the buttons because its methods are passed to them
        // as click actions.
        var menu = Add<HeroMenu>(Obj("HeroMenu"));
        Add<AudioSource>(Obj("ClickSound"));
        // The coin counter is a child of the title image.
        Label("CoinsText", Img("TitleImage", canvas).gameObject);
        var content = MenuScroll(canvas);
        // The sections go into the scroll content in this order: stat upgrades, special upgrades,
        // skills, fighters.
        Obj("UpgradeContent", content);
        MenuGrid("SpecialUpgradeButtons", content);
        MenuGrid("SkillButtons", content);
        MenuGrid("FighterGrid", content);
        Btn("PlayButton", canvas, menu.Play, "Play");
        Btn("InfoButton", canvas, menu.ShowInfoDialog, "Info");
        Btn("CreditsButton", canvas, menu.ShowCeditsDialog, "Credits");

        // The templates are built last: the stat upgrade row and two skill button kinds. The plain
        // SkillButton gets no label.
        var templates = Obj("Templates");
        var item = Img("UpgradeButton", templates).gameObject;
        Img("IconImage", item);
        Label("Title", item);
        Label("CurrentValueText", item);
        Label("UpgradeValueText", Img("UpgradeBox", item).gameObject);
        // ButtonImage is the row's buy button, carrying the CostTint and the cost label.
        var buy = Btn("ButtonImage", item).gameObject;
        Add<CostTint>(buy);
        Label("UpgradeCostText", buy);
        Btn("SkillButton", templates);
        var extra = Btn("SkillExtraButton", templates).gameObject;
        Add<CostTint>(extra);
        Label("SkillExtraCostText", extra);
    }

    // Skill picker: one button per skill, placeholders for locked ones
    private static void SkillMenuScene()
    {
        MenuCamera();
        var canvas = MenuCanvas();
        Img("TitleImage", canvas);
        // Unlike the hero menu, nothing is added to the scroll content here, so its return value
        // is dropped.
        MenuScroll(canvas);
        Add<SkillMenu>(Obj("SkillMenu"));

        var templates = Obj("Templates");
        var b = Btn("SkillButton", templates).gameObject;
        Add<AudioSource>(b);
        foreach (var n in new[] { "SkillLevelNameText", "SkillLevelDescriptionText", "SkillLevelTimeText", "SkillHealthText", "SkillDamageText" }) Label(n, b);
        Img("EffectTypeImage", b);
        // i runs from 0 to 2, giving images Level0 to Level2, each with SkillLevel0Text to
        // SkillLevel2Text as its child. HeroDialogSkillRow uses the same names but places the
        // texts beside the images, not inside them.
        for (var i = 0; i < 3; i++) Label("SkillLevel" + i + "Text", Img("Level" + i, b).gameObject);
        // A separate placeholder template for skills that are still locked.
        Img("SkillButtonEmpty", templates);
    }

    // Level map: the camera carries the map script and drag; one tappable node and arrow per level
    private static void LevelMapScene()
    {
        var cam = MenuCamera();
        // Drag and LevelMenuMap go on the camera itself, which MenuCamera tags MainCamera.
        Add<Drag>(cam);
        Add<LevelMenuMap>(cam);
        Btn("InfoButton", MenuCanvas(), null, "Info");
        var map = Obj("Map");
        var nodes = new Dictionary<Level, GameObject>();
        foreach (var n in MapNodes)
        {
            // Pass one creates a node per MapNodes entry, named after its level and tagged
            // LevelMenuHero. Each node has a 0.8 by 0.8 collider to tap it and four child sprites:
            // Highlight at the centre, Reward1 and Reward2 below left and right, Trophy above
            // right.
            var node = Obj(n.lvl.ToString(), map, n.x, n.y, "LevelMenuHero");
            Add<SpriteRenderer>(node);
            Add<BoxCollider2D>(node, c => c.size = new Vector2(0.8f, 0.8f));
            Add<LevelMenuHero>(node, h => h.type = n.lvl);
            Add<SpriteRenderer>(Obj("Highlight", node));
            Add<SpriteRenderer>(Obj("Reward1", node, -0.2f, -0.45f));
            Add<SpriteRenderer>(Obj("Reward2", node, 0.2f, -0.45f));
            Add<SpriteRenderer>(Obj("Trophy", node, 0.35f, 0.35f));
            // Nodes are kept by level, so pass two can look up both ends of each arrow.
            nodes[n.lvl] = node;
        }
        // A separate pass lets an entry name a dependency listed after it. In one pass,
        // nodes[n.dep.Value] would throw KeyNotFoundException for such an entry.
        foreach (var n in MapNodes)
        {
            // MemoryGoron has no dependency and gets no arrow. Spider1 depends on itself, so its
            // arrow is placed on its own node.
            if (n.dep == null) continue;
            var from = nodes[n.dep.Value].transform.position;
            // The arrow sits halfway between the dependency's node and this one. For Human1 at
            // (1.2, -0.2) depending on Spider1 at (0, -1), and with Map at the origin, that is
            // (0.6, -0.6).
            var arrow = Obj("Arrow" + n.lvl, map, (from.x + n.x) / 2, (from.y + n.y) / 2);
            Add<SpriteRenderer>(arrow);
            // The arrow keeps the level it depends on and the LevelMenuHero of the node it points
            // to.
            Add<LeveMenuArrow>(arrow, a => { a.dependency = n.dep.Value; a.hero = nodes[n.lvl].GetComponent<LevelMenuHero>(); });
        }
    }

    // Level list (legacy): a button per stage, cloned from templates into a grid
    private static void LevelMenuScene()
    {
        MenuCamera();
        var canvas = MenuCanvas();
        Img("TitleImage", canvas);
        var content = MenuScroll(canvas);
        // Grid cells are 200 by 300. RectOffset takes left, right, top, bottom, so only the top
        // gets 10 padding.
        Add<GridLayoutGroup>(content, g => { g.cellSize = new Vector2(200, 300); g.padding = new RectOffset(0, 0, 10, 0); });
        Add<LevelMenu>(Obj("LevelMenu"));

        var templates = Obj("Templates");
        var b = Btn("LevelButton", templates).gameObject;
        Add<AudioSource>(b);
        Img("HeroImage", b);
        Img("TrophyImage", b);
        Label("RaceText", b);
        // The reward label starts at "100".
        Label("RewardText", b, "100");
        var rewards = Obj("Rewards", b);
        foreach (var n in new[] { "SkillRewardImage", "FighterRewardImage", "MoneyRewardImage" }) Img(n, rewards);
        var details = Obj("Details", b);
        Label("HealthText", details);
        Label("DamageText", details);
        Label("RegenText", details);
        Obj("StatIcons", details);
        Obj("Units", details);
        Obj("Skills", details);
        // The locked placeholder and the fighter image are templates of their own, siblings of
        // LevelButton rather than its children.
        Label("LockedText", Img("LevelButtonLocked", templates).gameObject, "Locked");
        Img("FigtherImage", templates);
    }

    private static GameObject MenuCamera()
    {
        // Each scene makes its own camera, tagged MainCamera.
        var cam = Obj("Main Camera", null, 0, 0, "MainCamera");
        // At z = -10 the camera sits in front of sprites at z = 0. With orthographicSize 5 (half
        // the view height) it shows 10 world units vertically.
        cam.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(cam, c => { c.orthographic = true; c.orthographicSize = 5; });
        Add<AudioSource>(cam);
        return cam;
    }

    private static GameObject MenuCanvas()
    {
        var canvas = Obj("Canvas");
        // A scale factor of 1 keeps UI sizes in plain pixels.
        Add<Canvas>(canvas, c => c.scaleFactor = 1);
        return canvas;
    }

    // ScrollView > Viewport > Content; returns Content
    private static GameObject MenuScroll(GameObject canvas)
    {
        var view = Img("ScrollView", canvas).gameObject;
        var port = Obj("Viewport", view);
        // GetComponent finds a RectTransform because the GameObject stub gives every object one. A
        // bare Unity GameObject has only a Transform, so there this would return null and the
        // assignment would throw.
        port.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1500);
        return Obj("Content", port);
    }

    private static GameObject MenuGrid(string name, GameObject parent)
    {
        var grid = Obj(name, parent);
        // Default grid settings, unlike the level list, which sets cell size and padding.
        Add<GridLayoutGroup>(grid);
        return grid;
    }
}
