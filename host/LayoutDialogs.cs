/*
 * Registers the layouts of the in-game dialogs and a few prefabs. Each Dialog call pairs a dialog
 * name with a lambda that adds named children under the dialog object d. EngineHost.RegisterPrefab
 * pairs a resource path with a factory that returns a root built without a parent. Code reaches
 * these children by name (as the transform.Find calls below do), so names are kept exactly as
 * written, odd spellings included. The local helpers Texts and Images add one label or image per
 * name. FighterItem builds the fighter card that several dialogs share.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Layout
{
    static void RegisterGameDialogs()
    {
        // Adds one label per name under parent, in the order the names are given; Images does the
        // same with images.
        void Texts(GameObject parent, params string[] names) { foreach (var n in names) Label(n, parent); }
        void Images(GameObject parent, params string[] names) { foreach (var n in names) Img(n, parent); }
        // A fighter card as FighterInfo.FillLayout fills it; buttons [0] info, [1] buy (with its CostTint)
        GameObject FighterItem(string name, GameObject parent, bool buy)
        {
            var item = Obj(name, parent);
            Btn("FighterItemInfoButton", item);
            Images(item, "FigtherImage", "WeaponImage", "ArmorImage");
            Texts(item, "UnitTitle", "UnitHealth", "UnitDamage", "UnitArmor");
            // Gift and tutorial cards pass buy false and stop here. The info button is therefore
            // always the first button, and a buy button, when present, the second.
            if (!buy) return item;
            var b = Btn("FighterItemBuyButton", item).gameObject;
            // The cost tint is attached switched off and stays inert until other code sets
            // enabled.
            Add<CostTint>(b, c => c.enabled = false);
            // The cost label is a child of the buy button, not of the card, so it is reached
            // through the button.
            Label("UnitCost", b);
            return item;
        }

        // Fighters to buy on a platoo (GameScript), fighter cards (GameScript, HeroMenu) and the fighter info
        Dialog("FightersDialog", d => { Label("FightersTitleText", d, "Fighters"); Obj("FighterPanel", d); Btn("FightersCloseButton", d); });
        // The list item is built with a null parent as a free-standing prefab root, and always
        // with a buy button.
        EngineHost.RegisterPrefab("Prefabs/Dialogs/FightersDialogItem", () => FighterItem("FightersDialogItem", null, true));
        Dialog("FighterInfoDialog", d =>
        {
            Texts(d, "FighterInfoText", "UnitTypeText", "UnitEffectivityText");
            Img("UnitImage", d);
            Btn("FighterInfoCloseButton", d);
        });

        // Upgrades of a built platoo or a defense tower: stats, hunter options, available and owned upgrades
        Dialog("FighterUpgradeDialog", d =>
        {
            Label("TitleText", d);
            Btn("FighterUpgradeCloseButton", d);
            var stats = Obj("ContentBoxStats", d);
            Images(stats, "FigtherImage", "WeaponImage", "ArmorImage", "LifestealImage", "FireImage", "LightningImage");
            Texts(stats, "UnitHealth", "UnitDamage", "UnitArmor", "UnitLifesteal", "UnitFire", "UnitLightning");
            // Find looks up the UnitHealth label that Texts created two lines earlier.
            // HealthUpdate must therefore be added after that call, or Find returns null and
            // .gameObject throws.
            Add<HealthUpdate>(stats.transform.Find("UnitHealth").gameObject);
            // Hides the fire and lightning stats by disabling their Graphic while the objects stay
            // active, so enabling the graphic shows them again. This needs Label and Img to add a
            // Graphic; otherwise GetComponent returns null and the assignment throws.
            foreach (var n in new[] { "FireImage", "LightningImage", "UnitFire", "UnitLightning" })
                stats.transform.Find(n).GetComponent<Graphic>().enabled = false;
            var progress = Obj("ContentBoxUpgradeProgress", d);
            Label("UnitKills", progress);
            Img("NextHeroUpgradeProgress", progress);
            Label("InfoText", Obj("ContentBoxInfoText", d));
            Obj("FighterOptions", Obj("ContentBoxOptions", d));
            // UpgradeItem is itself the tappable item, so it gets its own Image, Button and
            // disabled CostTint instead of going through Btn.
            var item = Obj("UpgradeItem", Obj("ContentBoxAvaidableUpgrades", d));
            Add<Image>(item); Add<Button>(item); Add<CostTint>(item, c => c.enabled = false);
            Img("UpgradeImage", item);
            Texts(item, "UpgradeValueText", "UpgradeCostText");
            var owned = Obj("UpgradedItem", Obj("ContentBoxOwnedUpgrades", d));
            Img("UpgradeImage", owned);
            Label("UpgradeText", owned);
            Btn("DestroyButton", d);
        });
        // A single selectable tile: image, button and SelectableTint sit on the root, with the
        // fighter picture as its child.
        Dialog("FighterUpgradeOption", d => { Add<Image>(d); Add<Button>(d); Add<SelectableTint>(d); Img("FighterImage", d); });
        Dialog("DestroyFighterDialog", d =>
        {
            Label("DestroyFighterText", d, "Destroy this unit?");
            Btn("DestroyFighterYesButton", d);
            Btn("DestroyFighterCloseButton", d);
        });

        // The player's hero with one row per skill
        Dialog("HeroDialog", d =>
        {
            Texts(d, "SkillHealth", "SkillDamage", "SkillRegeneration", "SkillKills");
            // Same order rule as in FighterUpgradeDialog: SkillHealth must already exist when Find
            // looks for it.
            Add<HealthUpdate>(d.transform.Find("SkillHealth").gameObject);
            Img("NextHeroUpgradeProgress", d);
            // SkillsPanel sits two levels below the dialog, inside SkillInfoMenuItem.
            Obj("SkillsPanel", Obj("SkillInfoMenuItem", d));
            Btn("HeroDialogCloseButton", d);
        });
        Dialog("HeroDialogSkillRow", d =>
        {
            // Level0 to Level2 pair with SkillLevel0Text to SkillLevel2Text. In this row both are
            // direct children of the row, side by side.
            Images(d, "Level0", "Level1", "Level2", "EffectTypeImage");
            Texts(d, "SkillLevelNameText", "SkillLevelDescriptionText", "SkillLevelTimeText", "SkillLevel0Text",
                "SkillLevel1Text", "SkillLevel2Text", "SkillHealthText", "SkillDamageText");
        });

        // A farm: level, cost, income and its creeps
        Dialog("FarmingDialog", d =>
        {
            Texts(d, "FarmingLevelText", "FarmingSpentText", "FarmingIncomeText");
            Obj("GolemPanel", Obj("ContentBoxCreeps", d));
            Btn("FarmingDialogCloseButton", d);
        });
        Dialog("FarmingDialogUnitItem", d =>
        {
            Images(d, "FigtherImage", "WeaponImage");
            Texts(d, "UnitTitle", "UnitHealth", "UnitDamage");
        });

        // End of the match
        Dialog("GameoverDialog", d =>
        {
            Label("GameoverTitleText", d, "You won");
            // The reward labels share one parent object, so deactivating it hides both of them.
            var reward = Obj("GameoverRewardGameObject", d);
            Label("GameoverRewardHeader", reward, "Reward");
            Label("GameoverRewardText", reward);
            var trophy = Obj("GameOverTrophyGameObject", d);
            Label("GameOverTrophyText", trophy, "You won every round and earn 50 extra coins");
            Label("RewardLevelUnlockedText", trophy);
            Label("UnlockFighterHeader", d, "New unit");
            Img("UnlockFighterImage", d);
            Label("GameoverUnlockSkillHeader", d, "New skill");
            Img("SkillUnlockedImage", d);
            Texts(d, "GameOverStatsRoundsText", "GameOverStatsTimeText", "GameOverStatsFarmingText");
            Images(d, "UnitOfTheMatchBarImage", "UnitOfTheMatchImage");
            Label("UnitOfTheMatchKillsText", d);
            Btn("GameoverAgainButton", d);
            Btn("GameoverQuitButton", d);
        });
        Dialog("FinishEverytingDialog", d => { Label("FinishEverythingText", d, "You finished every level"); Btn("FinishEverythingCloseButton", d); });

        // Settings and quit
        Dialog("QuitGameDialog", d =>
        {
            // All six settings controls are plain buttons made in one loop; only the orientation
            // control is a Dropdown.
            foreach (var n in new[] { "QuitDialogCloseButton", "QuitButtonYes", "RestartButton", "AudioButton", "CameraAutoButton", "ScreenAlwaysOnButton" })
                Btn(n, d);
            Add<Dropdown>(Obj("OrientationDropdown", d));
        });

        // Gifts and tutorial
        Dialog("FarmingGiftDialog", d =>
        {
            // The gift cards reuse FighterItem with buy false, so they show stats and the info
            // button but have no buy button or cost.
            FighterItem("SwordmanMenuItem", d, false);
            Btn("FarmingGiftHeroButton", d);
            Btn("FarmingGiftFarmButton", d);
        });
        Dialog("TowerGiftDialog", d =>
        {
            FighterItem("ArcherMenuItem", d, false);
            Btn("TowerGiftHeroButton", d);
            Btn("TowerGiftTowerButton", d);
        });
        Dialog("FinishTutorialDialog", d => { FighterItem("HealerMenuItem", d, false); Btn("FinishTutorialCloseButton", d); });
        Dialog("TutorialGoldDialog", d => { Label("TutorialGoldText", d, "Spend your gold first"); Btn("TutorialGoldCloseButton", d); });

        // A hero skill button (tagged for GameScript) with its cooldown fill as child 0; the heart of a life won back
        EngineHost.RegisterPrefab("Prefabs/SkillButton", () =>
        {
            var b = Btn("SkillButton", null).gameObject;
            // The tag lets FindGameObjectsWithTag collect the button once it is an active scene
            // object.
            b.tag = "SkillButton";
            // The progress fill must stay the first child added to b, since the cooldown fill is
            // expected as child 0.
            Img("SkillButtonProgress", b);
            return b;
        });
        EngineHost.RegisterPrefab("Prefabs/HeartIncrease", () =>
        {
            var h = Obj("HeartIncrease");
            // The SpriteRenderer is added first, so it is already present when HeartIncrease is
            // attached.
            Add<SpriteRenderer>(h);
            Add<HeartIncrease>(h);
            return h;
        });
    }
}
