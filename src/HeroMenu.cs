/*
 * Runs the hero menu screen. At start it sets the coin label and rebuilds four grids from saved
 * progress: stat upgrades, special upgrades, skill slots and fighters. Grid buttons open dialogs
 * built from Resources prefabs, and each open dialog is kept in a field so a second copy is
 * refused and Escape can close them in a fixed order. Confirming a purchase saves the new state,
 * removes coins, rebuilds the grid it affects and refreshes the coin label. It then starts a
 * deferred pass that updates every CostTint against the new balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HeroMenu : MonoBehaviour
{
    /// <summary>
    /// Handles of the open dialogs. Unity's overloaded bool test on these treats a destroyed object
    /// as false, so the Show methods and Update can check them after a Close has destroyed the
    /// dialog.
    /// </summary>
    private GameObject unlockSkillSlotDialog;
    private GameObject upgradeDialog;
    private GameObject unlockFighterDialog;
    private GameObject upgradeContent;
    private GameObject upgradeButton;
    private GameObject infoDialog;
    private GameObject creditsDialog;
    private GameObject fighterInfoDialog;
    private GameObject welcomeBackDialog;
    /// <summary>
    /// Set when the fighter unlock dialog opens and read by UnlockFighter when the player confirms,
    /// so it always names the fighter last shown in that dialog.
    /// </summary>
    private FighterType fighterTypeToUnlock;
    /// <summary>
    /// Price of each stat level. Row 0 is health, row 1 damage and row 2 regeneration, and the row
    /// length is the number of levels that stat can buy. Health costs 100 for each of its 10
    /// levels, 1000 in total. Damage has 6 levels costing 900 and regeneration has 4 levels costing
    /// 500.
    /// </summary>
    private readonly int[][] UpgradeCost = {
                                            new[]{ 100,100,100,100,100,100,100,100,100,100 },
                                            new[]{ 100,100,150,150,200,200 },
                                            new[]{ 100,100,150,150 }
                                        };

    /// <summary>
    /// Bonus added at each level, with the same row layout as UpgradeCost. A stat counts as maxed
    /// once its saved level reaches the row length. Health adds 200, 150, 150 and then 100 seven
    /// times, so all ten levels give +1200. Damage gives +6 in total and regeneration gives +4.
    /// </summary>
    private readonly int[][] UpgradeValue = {
                                            new[]{ 200, 150, 150, 100, 100, 100, 100, 100, 100, 100 },
                                            new[]{ 1, 1, 1, 1, 1, 1 },
                                            new[]{ 1, 1, 1, 1}
                                        };

    /// <summary>
    /// Labels for the three stat rows. They are used for item titles and in the text of the confirm
    /// dialog.
    /// </summary>
    private readonly string[] UpgradeName = { "health", "damage", "regeneration" };

    /// <summary>
    /// Copied from UserSettings at the end of Start. ClickSound checks it before playing.
    /// </summary>
    private bool isSoundOn = true;

    /// <summary>
    /// The upgrade grid and the item template must be looked up before InitHeroUpgrades runs,
    /// because that method clears and clones through these two fields.
    /// </summary>
    private void Start()
    {
        upgradeContent = GameObject.Find("UpgradeContent");
        upgradeButton = GameObject.Find("UpgradeButton");
        UpdateGoldText();
        InitHeroUpgrades();
        InitHeroSpecialUpgrades();
        InitHeroSkills();
        InitFigthers();
        // CheckLastVisit decides whether the welcome-back dialog appears. Closing that dialog, by
        // button or by Escape, grants 50 coins.
        if (UserSettings.CheckLastVisit())
        {
            ShowWelcomeBackDialog();
        }
        UserSettings.IncreaseAppOpenCounter();
        FixNotch();
        isSoundOn = UserSettings.IsSoundOn();
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    /// <summary>
    /// Moves the layout clear of a top screen cutout. It takes the pixels above the safe area,
    /// converts them to canvas units and uses a fifth of that. For example, with a 2436 px screen,
    /// a safe area ending at 2304 and a scale factor of 2, the shift is 132 / 2 × 0.2 = 13.2. The
    /// title grows by 13.2 units and the scroll view moves down by the same amount.
    /// </summary>
    private static void FixNotch()
    {
        float shift = (Screen.height - Screen.safeArea.yMax) / GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor * 0.2f;
        GameObject.Find("TitleImage").GetComponent<RectTransform>().sizeDelta += Vector2.up * shift;
        GameObject.Find("ScrollView").GetComponent<RectTransform>().anchoredPosition += Vector2.down * shift;
    }

    /// <summary>
    /// Shows the balance from UserSettings. Every method that spends or grants coins calls this
    /// afterwards.
    /// </summary>
    private static void UpdateGoldText()
    {
        GameObject.Find("CoinsText").GetComponent<Text>().text = "" + UserSettings.GetCoins();
    }

    /// <summary>
    /// Rebuilds the special upgrade row. Each entry gets an info button (child button 0) and, while
    /// not yet bought, a buy button (child button 1) tinted by price.
    /// </summary>
    private void InitHeroSpecialUpgrades()
    {
        var grid = GameObject.Find("SpecialUpgradeButtons");

        // Destroy is deferred until the end of the frame, so the old items are still children
        // while the new ones are added. They are gone before the next frame.
        foreach (var child in grid.transform)
        {
            Destroy(((Transform)child).gameObject);
        }

        var upgrades = new List<SpecialHeroUpgradeInfo.SpecialHeroUpgrade>();
        upgrades.Add(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.WarWolf);
        upgrades.Add(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.SmartAttacks);
        upgrades.Add(SpecialHeroUpgradeInfo.SpecialHeroUpgrade.Gargoyle);

        var unlockedupgrades = UserSettings.GetUnlockedSpecialUpgrades();

        foreach (SpecialHeroUpgradeInfo.SpecialHeroUpgrade upgrade in upgrades)
        {
            var specialUpgradeInfo = SpecialHeroUpgradeInfo.GetInfo(upgrade);

            // The prefab is loaded by path, and the cast yields null if it is not a GameObject.
            var specialupgrade = Instantiate(Resources.Load("Prefabs/Dialogs/SpecialUpgradeItem"), grid.transform) as GameObject;
            specialupgrade.transform.localScale = new Vector3(1, 1, 1);

            var texts = specialupgrade.GetComponentsInChildren<Text>();

            foreach (var text in texts)
            {
                if (text.name.Equals("UpgradeTitle"))
                {
                    text.text = specialUpgradeInfo.name;
                }
                else if (text.name.Equals("CostText"))
                {
                    text.text = "" + specialUpgradeInfo.cost;
                }
            }

            var images = specialupgrade.GetComponentsInChildren<Image>();

            foreach (var image in images)
            {
                if (image.name.Equals("IconImage"))
                {
                    // The preview sheet is loaded as a sprite array and indexed by the upgrade's
                    // resindex. An index past the end of the sheet throws.
                    image.sprite = Resources.LoadAll<Sprite>("Units/preview")[specialUpgradeInfo.resindex];
                }
            }

            // Gargoyle and WarWolf show a real fighter's info. Every other special upgrade falls
            // through to the generic branch below.
            if (upgrade == SpecialHeroUpgradeInfo.SpecialHeroUpgrade.Gargoyle)
            {
                specialupgrade.GetComponentsInChildren<Button>()[0].onClick.AddListener(() => ShowFighterInfoDialog(FighterInfo.GetFighterInfo(FighterType.Gargoyle)));
            }
            else if (upgrade == SpecialHeroUpgradeInfo.SpecialHeroUpgrade.WarWolf)
            {
                specialupgrade.GetComponentsInChildren<Button>()[0].onClick.AddListener(() => ShowFighterInfoDialog(FighterInfo.GetFighterInfo(FighterType.WarWolf)));
            }
            else
            {
                // A FighterInfo is built here only to fill the info dialog. ShowFighterInfoDialog
                // reads its title, weapon type, description and preview image index.
                var info = new FighterInfo(FighterType.Bug, 3, 15, 0,
                                            1, 0.5f, 0,
                                            0, 1, 0.4f, FighterInfo.Weapon.NONE,
                                            "Smart Attack", 26,
                                            "DogFighter", "The Hero attacks Healer and the units with lower health first.",
                                            new List<UpgradeType>() { UpgradeType.Sword2, UpgradeType.Health2 });
                specialupgrade.GetComponentsInChildren<Button>()[0].onClick.AddListener(() => ShowFighterInfoDialog(info));
            }

            // Not yet bought: the item gets its price, a tint based on the current balance and a
            // buy handler. The lambda captures the foreach variable, which is a fresh variable
            // each iteration, so each button keeps its own upgrade.
            if (!unlockedupgrades.Contains(upgrade))
            {
                specialupgrade.GetComponentInChildren<CostTint>().cost = specialUpgradeInfo.cost;
                specialupgrade.GetComponentInChildren<CostTint>().UpdateCost(UserSettings.GetCoins());
                specialupgrade.GetComponentsInChildren<Button>()[1].onClick.AddListener(() => OnClickSpecialUpgradeButton(upgrade));
            }
            else
            {
                // Bought: the buy button and its tint component are removed. Only the info button
                // is left.
                Destroy(specialupgrade.GetComponentsInChildren<Button>()[1]);
                Destroy(specialupgrade.GetComponentInChildren<CostTint>());
            }
        }
    }

    /// <summary>
    /// Rebuilds the skill slot row from the saved slot count. It clones scene objects named
    /// SkillButton and SkillExtraButton as templates, so both must exist in the scene.
    /// </summary>
    private void InitHeroSkills()
    {
        var grid = GameObject.Find("SkillButtons");

        foreach (var child in grid.transform)
        {
            Destroy(((Transform)child).gameObject);
        }

        var numberofskills = UserSettings.GetNumberOfSkills();

        for (int i = 0; i < numberofskills; i++)
        {
            var skillType = UserSettings.GetSkill(i);
            var skillbutton = Instantiate(GameObject.Find("SkillButton"), grid.transform);
            skillbutton.transform.localScale = new Vector3(1, 1, 1);

            // A for loop shares one variable across iterations. Without this copy, every listener
            // would read i after the loop ended, so with 2 slots both buttons would pass 2.
            int captured = i;
            skillbutton.GetComponentInChildren<Button>().onClick.AddListener(() => OnClickSkillButton(captured));

            // A slot with SkillType.None keeps the template's sprite. Otherwise the skill's first
            // image is loaded from UI.
            if (skillType != SkillType.None)
            {
                skillbutton.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/" + SkillInfo.GetSkillInfo(skillType).GetImage(0));
            }
        }

        // The extra-slot button appears only while fewer than 3 slots are owned. Its price comes
        // from GetExtraSkillSlotCost for the current count.
        if (numberofskills < 3)
        {
            var skillextrabutton = Instantiate(GameObject.Find("SkillExtraButton"), grid.transform);
            skillextrabutton.transform.localScale = new Vector3(1, 1, 1);
            skillextrabutton.GetComponentInChildren<Text>().text = "" + GetExtraSkillSlotCost(numberofskills);
            skillextrabutton.GetComponent<CostTint>().cost = GetExtraSkillSlotCost(numberofskills);
            skillextrabutton.GetComponent<CostTint>().UpdateCost(UserSettings.GetCoins());
            skillextrabutton.GetComponentInChildren<Button>().onClick.AddListener(ShowUnlockSkillSlotDialog);
        }
    }

    /// <summary>
    /// Price for the next skill slot. With 2 slots owned it returns 200, and with any other count
    /// it returns 100. Because the extra button is hidden at 3 slots, the prices shown are 100 for
    /// the first extra slot and 200 for the next.
    /// </summary>
    private static int GetExtraSkillSlotCost(int numberOfslots)
    {
        var cost = 100;
        if (numberOfslots == 2)
        {
            cost = 200;
        }

        return cost;
    }

    /// <summary>
    /// Rebuilds the three stat upgrade items. It reads each stat's saved level under the keys
    /// HeroUpgrade…Level (default 0) and uses that level as the column in UpgradeCost and
    /// UpgradeValue.
    /// </summary>
    private void InitHeroUpgrades()
    {
        foreach (var child in upgradeContent.transform)
        {
            Destroy(((Transform)child).gameObject);
        }

        // Current stats come from HeroInfo for WingedDeath. This menu reads no other Hero value.
        var hero = HeroInfo.GetHeroInfo(Hero.WingedDeath);
        var upgrades = new List<HeroUpgrade>();
        upgrades.Add(HeroUpgrade.HeroHealth);
        upgrades.Add(HeroUpgrade.HeroDamage);
        upgrades.Add(HeroUpgrade.HeroRegeneration);


        // A stat is maxed when its level is at least its row length (10, 6 or 4). Only when all
        // three are maxed do the container and each item shrink, to 500×110 and 150×100.
        bool allUpgradesMaxed = PlayerPrefs.GetInt("HeroUpgradeHealthLevel", 0) >= UpgradeValue[0].Length &&
                            PlayerPrefs.GetInt("HeroUpgradeDamageLevel", 0) >= UpgradeValue[1].Length &&
                            PlayerPrefs.GetInt("HeroUpgradeRegenerationLevel", 0) >= UpgradeValue[2].Length;
        if (allUpgradesMaxed)
        {
            upgradeContent.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 110);
        }


        foreach (var upgrade in upgrades)
        {
            var upgradeitem = Instantiate(upgradeButton, upgradeContent.transform);
            upgradeitem.transform.localScale = new Vector3(1, 1, 1);

            if (allUpgradesMaxed)
            {
                upgradeitem.GetComponent<RectTransform>().sizeDelta = new Vector2(150, 100);
            }

            var images = upgradeitem.GetComponentsInChildren<Image>();

            foreach (var image in images)
            {
                if (image.name.Equals("IconImage"))
                {
                    if (upgrade == HeroUpgrade.HeroHealth)
                    {
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[38];
                    }
                    else if (upgrade == HeroUpgrade.HeroDamage)
                    {
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[37];
                    }
                    else if (upgrade == HeroUpgrade.HeroRegeneration)
                    {
                        image.sprite = Resources.LoadAll<Sprite>("Units/items")[4];
                    }
                }

                // For a maxed stat, the upgrade box and button images are destroyed so no purchase
                // control is shown. The icon and current value stay.
                if (image.name.Equals("UpgradeBox") || image.name.Equals("ButtonImage"))
                {
                    if (upgrade == HeroUpgrade.HeroHealth && PlayerPrefs.GetInt("HeroUpgradeHealthLevel", 0) >= UpgradeValue[0].Length)
                    {
                        Destroy(image.transform.gameObject);
                    }
                    if (upgrade == HeroUpgrade.HeroDamage && PlayerPrefs.GetInt("HeroUpgradeDamageLevel", 0) >= UpgradeValue[1].Length)
                    {
                        Destroy(image.transform.gameObject);
                    }
                    if (upgrade == HeroUpgrade.HeroRegeneration && PlayerPrefs.GetInt("HeroUpgradeRegenerationLevel", 0) >= UpgradeValue[2].Length)
                    {
                        Destroy(image.transform.gameObject);
                    }
                }
            }

            var texts = upgradeitem.GetComponentsInChildren<Text>();

            foreach (var text in texts)
            {
                if (text.name.Equals("Title"))
                {
                    if (upgrade == HeroUpgrade.HeroHealth)
                    {
                        text.text = UpgradeName[0];
                    }
                    else if (upgrade == HeroUpgrade.HeroDamage)
                    {
                        text.text = UpgradeName[1];
                    }
                    else if (upgrade == HeroUpgrade.HeroRegeneration)
                    {
                        text.text = UpgradeName[2];
                    }
                }
                if (text.name.Equals("CurrentValueText"))
                {
                    if (upgrade == HeroUpgrade.HeroHealth)
                    {
                        text.text = "" + hero.health;
                    }
                    else if (upgrade == HeroUpgrade.HeroDamage)
                    {
                        text.text = "" + hero.damage;
                    }
                    else if (upgrade == HeroUpgrade.HeroRegeneration)
                    {
                        text.text = "" + hero.regen;
                    }

                    // A one-character value such as a regeneration of 5 is moved to x = -40, so
                    // short and long numbers sit differently.
                    if (text.text.Length == 1)
                    {
                        text.rectTransform.anchoredPosition = new Vector2(-40, text.rectTransform.anchoredPosition.y);
                    }
                }

                // The next bonus and its cost are filled only below the max level. At the max, the
                // template's text is left as it was.
                if (text.name.Equals("UpgradeValueText"))
                {
                    if (upgrade == HeroUpgrade.HeroHealth)
                    {
                        var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeHealthLevel", 0);
                        if (upgradeLevel < UpgradeValue[0].Length)
                        {
                            text.text = "+" + UpgradeValue[0][upgradeLevel];
                        }
                    }
                    else if (upgrade == HeroUpgrade.HeroDamage)
                    {
                        var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeDamageLevel", 0);
                        if (upgradeLevel < UpgradeValue[1].Length)
                        {
                            text.text = "+" + UpgradeValue[1][upgradeLevel];
                        }
                    }
                    else if (upgrade == HeroUpgrade.HeroRegeneration)
                    {
                        var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeRegenerationLevel", 0);
                        if (upgradeLevel < UpgradeValue[2].Length)
                        {
                            text.text = "+" + UpgradeValue[2][upgradeLevel];
                        }
                    }
                }

                if (text.name.Equals("UpgradeCostText"))
                {
                    if (upgrade == HeroUpgrade.HeroHealth)
                    {
                        var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeHealthLevel", 0);
                        if (upgradeLevel < UpgradeCost[0].Length)
                        {
                            text.text = "" + UpgradeCost[0][upgradeLevel];
                        }
                    }
                    else if (upgrade == HeroUpgrade.HeroDamage)
                    {
                        var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeDamageLevel", 0);
                        if (upgradeLevel < UpgradeCost[1].Length)
                        {
                            text.text = "" + UpgradeCost[1][upgradeLevel];
                        }
                    }
                    else if (upgrade == HeroUpgrade.HeroRegeneration)
                    {
                        var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeRegenerationLevel", 0);
                        if (upgradeLevel < UpgradeCost[2].Length)
                        {
                            text.text = "" + UpgradeCost[2][upgradeLevel];
                        }
                    }
                }
            }

            // The tint is given the next level's price only when one exists. UpdateCost is then
            // called for every item, so a maxed item keeps the template's cost value.
            if (upgrade == HeroUpgrade.HeroHealth)
            {
                var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeHealthLevel", 0);
                if (upgradeLevel < UpgradeCost[0].Length)
                {
                    upgradeitem.GetComponentInChildren<CostTint>().cost = UpgradeCost[0][upgradeLevel];
                }
            }
            else if (upgrade == HeroUpgrade.HeroDamage)
            {
                var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeDamageLevel", 0);
                if (upgradeLevel < UpgradeCost[1].Length)
                {
                    upgradeitem.GetComponentInChildren<CostTint>().cost = UpgradeCost[1][upgradeLevel];
                }
            }
            else if (upgrade == HeroUpgrade.HeroRegeneration)
            {
                var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeRegenerationLevel", 0);
                if (upgradeLevel < UpgradeCost[2].Length)
                {
                    upgradeitem.GetComponentInChildren<CostTint>().cost = UpgradeCost[2][upgradeLevel];
                }
            }
            upgradeitem.GetComponentInChildren<CostTint>().UpdateCost(UserSettings.GetCoins());


            // foreach gives a fresh variable each iteration, so each listener keeps its own stat.
            upgradeitem.GetComponentInChildren<Button>().onClick.AddListener(() => OnClickUpgradeButton(upgrade));

        }
    }

    /// <summary>
    /// Rebuilds the fighter grid from the list in FighterInfo.GetAllFighters. Unlocked fighters use
    /// the filled item prefab with its buy controls removed. Locked ones use the empty item prefab
    /// showing only a preview image.
    /// </summary>
    private void InitFigthers()
    {
        var grid = GameObject.Find("FighterGrid");

        foreach (var child in grid.transform)
        {
            Destroy(((Transform)child).gameObject);
        }

        var unlocked = UserSettings.GetUnlockedFighters();
        // A locked fighter in this list gets no price, buy button or second text, and its third
        // image is moved to (0, 5). A locked fighter not in the list keeps a buy button, which
        // opens the unlock dialog.
        var allowed = new List<FighterType>() {FighterType.Archer, FighterType.Healer, FighterType.ElectroMage,
                                                FighterType.FireMage, FighterType.UndeadMage, FighterType.Kingsguard,
                                                FighterType.Tank, FighterType.BeePrincess, FighterType.King,FighterType.Priest,
                                                FighterType.Catapult, FighterType.Balista, FighterType.Hunter };

        foreach (FighterType fighterType in FighterInfo.GetAllFighters())
        {
            // Declared inside the loop, so each listener captures the info for its own fighter.
            var fighterInfo = FighterInfo.GetFighterInfo(fighterType);

            if (unlocked.Contains(fighterType))
            {
                var dialogItem = Instantiate(Resources.Load("Prefabs/Dialogs/FightersDialogItem"), grid.transform) as GameObject;
                dialogItem.transform.localScale = new Vector3(1, 1, 1);
                dialogItem.GetComponentsInChildren<Button>()[0].onClick.AddListener(() => ShowFighterInfoDialog(fighterInfo));
                Destroy(dialogItem.GetComponentsInChildren<Button>()[1]);
                Destroy(dialogItem.GetComponentsInChildren<CostTint>()[0]);
                FighterInfo.FillLayout(dialogItem, fighterInfo);
            }
            else
            {
                var dialogItem = Instantiate(Resources.Load("Prefabs/Dialogs/FightersDialogEmptyItem"), grid.transform) as GameObject;
                dialogItem.transform.localScale = new Vector3(1, 1, 1);
                dialogItem.GetComponentsInChildren<Button>()[0].onClick.AddListener(() => ShowFighterInfoDialog(fighterInfo));

                if (allowed.Contains(fighterType))
                {
                    Destroy(dialogItem.GetComponentInChildren<CostTint>());
                    Destroy(dialogItem.GetComponentsInChildren<Button>()[1]);
                    Destroy(dialogItem.GetComponentsInChildren<Text>()[1].gameObject);

                    var image = dialogItem.GetComponentsInChildren<Image>()[2];
                    image.rectTransform.anchoredPosition = new Vector2(0, 5);
                }
                else
                {
                    // This tint keeps the cost set in the prefab. The unlock dialog and
                    // UnlockFighter use a fixed price of 100.
                    dialogItem.GetComponentInChildren<CostTint>().UpdateCost(UserSettings.GetCoins());
                    dialogItem.GetComponentsInChildren<Button>()[1].onClick.AddListener(() => ShowUnlockFigtherDialog(fighterInfo));
                }

                var images = dialogItem.GetComponentsInChildren<Image>();

                foreach (var image in images)
                {
                    if (image.name.Equals("FigtherImage"))
                    {
                        image.sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only opens the confirm dialog, and only when the balance covers the next level's price.
    /// Coins and levels change later, in OnClickUnlockNormalHeroUpgrade. The level read here
    /// becomes the column for both cost and value, so it must still be below the row length.
    /// </summary>
    private void OnClickUpgradeButton(HeroUpgrade info)
    {
        var coins = UserSettings.GetCoins();

        if (info == HeroUpgrade.HeroHealth)
        {
            var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeHealthLevel", 0);
            int cost = UpgradeCost[0][upgradeLevel];
            if (coins >= cost)
            {
                ShowNormalUpgradeCanvas(info, 0, upgradeLevel);
            }
        }
        else if (info == HeroUpgrade.HeroDamage)
        {
            var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeDamageLevel", 0);
            int cost = UpgradeCost[1][upgradeLevel];
            if (coins >= cost)
            {
                ShowNormalUpgradeCanvas(info, 1, upgradeLevel);
            }
        }
        else if (info == HeroUpgrade.HeroRegeneration)
        {
            var upgradeLevel = PlayerPrefs.GetInt("HeroUpgradeRegenerationLevel", 0);
            int cost = UpgradeCost[2][upgradeLevel];
            if (coins >= cost)
            {
                ShowNormalUpgradeCanvas(info, 2, upgradeLevel);
            }
        }
        // Runs whether or not a dialog opened.
        PlayerPrefs.Save();
        UpdateGoldText();
    }

    /// <summary>
    /// Opens the confirm dialog only if the balance covers the upgrade's cost. Nothing is charged
    /// until it is confirmed.
    /// </summary>
    private void OnClickSpecialUpgradeButton(SpecialHeroUpgradeInfo.SpecialHeroUpgrade specialHeroUpgrades)
    {
        var upgradeinfo = SpecialHeroUpgradeInfo.GetInfo(specialHeroUpgrades);
        var coins = UserSettings.GetCoins();

        if (coins >= upgradeinfo.cost)
        {
            ShowSpecialUpgradeCanvas(upgradeinfo);
        }
    }

    /// <summary>
    /// Applies one purchased level. It reads the cost at the old level, saves the level plus one
    /// and adds that level's bonus to the HeroExtra… total. Example: health at level 0 costs 100,
    /// moves to level 1 and adds 200 to HeroExtraHealth. The rebuilt item then shows +150 for 100.
    /// </summary>
    private void OnClickUnlockNormalHeroUpgrade(HeroUpgrade info, int upgradeIndex, int currentLevel)
    {
        // The cost is read before any level change, so it is the price the dialog showed for
        // currentLevel.
        var cost = UpgradeCost[upgradeIndex][currentLevel];

        if (info == HeroUpgrade.HeroHealth)
        {
            PlayerPrefs.SetInt("HeroUpgradeHealthLevel", currentLevel + 1);
            PlayerPrefs.SetInt("HeroExtraHealth", PlayerPrefs.GetInt("HeroExtraHealth") + UpgradeValue[upgradeIndex][currentLevel]);
        }
        else if (info == HeroUpgrade.HeroDamage)
        {
            PlayerPrefs.SetInt("HeroUpgradeDamageLevel", currentLevel + 1);
            PlayerPrefs.SetInt("HeroExtraDamage", PlayerPrefs.GetInt("HeroExtraDamage") + UpgradeValue[upgradeIndex][currentLevel]);
        }
        else if (info == HeroUpgrade.HeroRegeneration)
        {
            PlayerPrefs.SetInt("HeroUpgradeRegenerationLevel", currentLevel + 1);
            PlayerPrefs.SetInt("HeroExtraRegeneration", PlayerPrefs.GetInt("HeroExtraRegeneration") + UpgradeValue[upgradeIndex][currentLevel]);
        }

        UserSettings.RemoveCoins(cost, "" + info, this);
        // The rebuild must come after the level is saved, so the item shows the next level or its
        // maxed state.
        InitHeroUpgrades();
        UpdateGoldText();
        // Rebuilt items tinted themselves against the balance at rebuild time. This deferred pass
        // retints every CostTint in the scene against the balance after the purchase.
        UpdateCostScripts();
        CloseUnlockUpgradeDialog();
    }

    /// <summary>
    /// Charges the cost, records the upgrade as unlocked and rebuilds the row. The rebuilt item for
    /// it then has no buy button.
    /// </summary>
    private void OnClickUnlockSpecialHeroUpgrade(SpecialHeroUpgradeInfo info)
    {
        UserSettings.RemoveCoins(info.cost, "" + info.Upgrade, this);
        UserSettings.SaveUnlockSpecialUpgrade(info.Upgrade);
        InitHeroSpecialUpgrades();
        UpdateGoldText();
        UpdateCostScripts();
        CloseUnlockUpgradeDialog();
    }


    /// <summary>
    /// Escape closes the first open dialog found, checking them in this order. When none is open,
    /// it quits the application.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (infoDialog)
            {
                CloseInfoDialog();
            }
            else if (welcomeBackDialog)
            {
                CloseWelcomeDialog();
            }
            else if (unlockFighterDialog)
            {
                CloseUnlockFighterDialog();
            }
            else if (unlockSkillSlotDialog)
            {
                CloseUnlockSkillSlotDialog();
            }
            else if (upgradeDialog)
            {
                CloseUnlockUpgradeDialog();
            }
            else if (creditsDialog)
            {
                CloseCreditsDialog();
            }
            else if (fighterInfoDialog)
            {
                CloseFigherInfoDialog();
            }
            else if (welcomeBackDialog)
            {
                CloseWelcomeDialog();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// The cost and the new slot's name are both read before IncreaseSkillSlots. With 1 slot this
    /// charges 100 and names it SkillSlot2. The rebuild then shows the new slot, plus an extra-slot
    /// button at 200 if fewer than 3 slots remain.
    /// </summary>
    private void UnlockSkillSlot()
    {
        UserSettings.RemoveCoins(GetExtraSkillSlotCost(UserSettings.GetNumberOfSkills()), "SkillSlot" + (UserSettings.GetNumberOfSkills() + 1), this);
        UserSettings.IncreaseSkillSlots();
        InitHeroSkills();
        UpdateGoldText();
        UpdateCostScripts();
        CloseUnlockSkillSlotDialog();
    }

    /// <summary>
    /// Charges a fixed 100, which matches the check and text in ShowUnlockFigtherDialog.
    /// fighterTypeToUnlock is the one set when that dialog opened.
    /// </summary>
    private void UnlockFighter()
    {
        // InitFigthers runs before RemoveCoins, so the rebuilt buy tints use the old balance.
        // UpdateCostScripts corrects them afterwards.
        CloseUnlockFighterDialog();
        UserSettings.SaveUnlockFighter(fighterTypeToUnlock);
        InitFigthers();
        UserSettings.RemoveCoins(100, "" + fighterTypeToUnlock, this);
        UpdateGoldText();
        UpdateCostScripts();
    }

    private void UpdateCostScripts()
    {
        StartCoroutine(UpdateCosts());
    }

    /// <summary>
    /// Waits until the end of the frame so that items destroyed by a rebuild this frame are gone
    /// and the new ones are included. It then updates every CostTint in the scene with the current
    /// balance.
    /// </summary>
    private static IEnumerator UpdateCosts()
    {
        yield return new WaitForEndOfFrame();
        foreach (CostTint s in FindObjectsOfType(typeof(CostTint)) as CostTint[])
        {
            s.UpdateCost(UserSettings.GetCoins());
        }

        yield return 0;
    }

    /// <summary>
    /// Stores which slot to change under ChangeSkill and saves it before loading the skill scene,
    /// which reads that choice.
    /// </summary>
    private void OnClickSkillButton(int slotIndex)
    {
        PlayerPrefs.SetInt("ChangeSkill", slotIndex);
        PlayerPrefs.Save();
        SceneManager.LoadScene("SkillMenuScene");
        ClickSound();
    }

    /// <summary>
    /// The dialog opens only if the balance covers the next slot's price. Otherwise the click does
    /// nothing.
    /// </summary>
    private void ShowUnlockSkillSlotDialog()
    {
        var cost = GetExtraSkillSlotCost(UserSettings.GetNumberOfSkills());

        if (UserSettings.GetCoins() >= cost)
        {
            if (unlockSkillSlotDialog)
            {
                return;
            }

            // The dialog's parts are found by name right after it is instantiated, so their names
            // in the prefab must match these strings and be unique in the scene.
            unlockSkillSlotDialog = Instantiate(Resources.Load("Prefabs/Dialogs/UnlockSkillSlotDialog")) as GameObject;

            GameObject.Find("UnlockSkillDescriptionText").GetComponent<Text>().text = "Unlock an extra skill slot for " + cost + " coins?";
            GameObject.Find("UnlockSkillSlotCloseButton").GetComponent<Button>().onClick.AddListener(CloseUnlockSkillSlotDialog);
            GameObject.Find("UnlockSkillSlotButton").GetComponent<Button>().onClick.AddListener(UnlockSkillSlot);
            ClickSound();
        }
    }

    /// <summary>
    /// Uses a fixed price of 100, both in the balance check and in the dialog text.
    /// </summary>
    private void ShowUnlockFigtherDialog(FighterInfo fighterInfo)
    {
        var coins = UserSettings.GetCoins();

        if (coins >= 100)
        {
            if (unlockFighterDialog)
            {
                return;
            }

            unlockFighterDialog = Instantiate(Resources.Load("Prefabs/Dialogs/UnlockFigtherDialog")) as GameObject;

            GameObject.Find("UnlockFigtherText").GetComponent<Text>().text = "Unlock " + fighterInfo.title + " for " + 100 + " coins?";
            GameObject.Find("UnlockFighterCloseButton").GetComponent<Button>().onClick.AddListener(CloseUnlockFighterDialog);
            GameObject.Find("UnlockButton").GetComponent<Button>().onClick.AddListener(UnlockFighter);
            // Remembered for UnlockFighter. The unlock button's listener takes no argument, so it
            // reads this field.
            fighterTypeToUnlock = fighterInfo.type;
            ClickSound();
        }
    }

    /// <summary>
    /// Each confirm dialog is a new instance, so the listeners below are attached to fresh buttons.
    /// The level and index are captured in the lambda, fixing the price even if the level changes
    /// later.
    /// </summary>
    private void ShowNormalUpgradeCanvas(HeroUpgrade info, int upgradeIndex, int currentLevel)
    {
        if (upgradeDialog)
        {
            return;
        }

        var cost = UpgradeCost[upgradeIndex][currentLevel];
        upgradeDialog = Instantiate(Resources.Load("Prefabs/Dialogs/UnlockUpgradeDialog")) as GameObject;

        // Example: health at level 3 gives "Increase health by 100 for 100 coins?".
        GameObject.Find("UpgradeDescriptionText").GetComponent<Text>().text = "Increase " + UpgradeName[upgradeIndex] + " by " + UpgradeValue[upgradeIndex][currentLevel] + " for " + cost + " coins?";
        GameObject.Find("UnlockUpgradeButton").GetComponent<Button>().onClick.RemoveAllListeners();
        GameObject.Find("UnlockUpgradeButton").GetComponent<Button>().onClick.AddListener(() => OnClickUnlockNormalHeroUpgrade(info, upgradeIndex, currentLevel));
        GameObject.Find("UnlockUpgradeCloseButton").GetComponent<Button>().onClick.AddListener(CloseUnlockUpgradeDialog);
        ClickSound();
    }

    /// <summary>
    /// Shares the upgradeDialog field with the stat dialog, so only one of the two can be open at a
    /// time.
    /// </summary>
    private void ShowSpecialUpgradeCanvas(SpecialHeroUpgradeInfo info)
    {
        if (upgradeDialog)
        {
            return;
        }

        upgradeDialog = Instantiate(Resources.Load("Prefabs/Dialogs/UnlockUpgradeDialog")) as GameObject;

        GameObject.Find("UpgradeDescriptionText").GetComponent<Text>().text = "Unlock " + info.name + " for " + info.cost + " coins?";
        GameObject.Find("UnlockUpgradeButton").GetComponent<Button>().onClick.RemoveAllListeners();
        GameObject.Find("UnlockUpgradeButton").GetComponent<Button>().onClick.AddListener(() => OnClickUnlockSpecialHeroUpgrade(info));
        GameObject.Find("UnlockUpgradeCloseButton").GetComponent<Button>().onClick.AddListener(CloseUnlockUpgradeDialog);
        ClickSound();
    }

    public void ShowInfoDialog()
    {
        if (infoDialog)
        {
            return;
        }

        infoDialog = Instantiate(Resources.Load("Prefabs/Dialogs/InfoDialog")) as GameObject;

        GameObject.Find("InfoDialogCloseButton").GetComponent<Button>().onClick.AddListener(CloseInfoDialog);
        ClickSound();
    }

    /// <summary>
    /// Unlike the other Show methods, this one does not check for an existing dialog. Start calls
    /// it at most once.
    /// </summary>
    private void ShowWelcomeBackDialog()
    {
        welcomeBackDialog = Instantiate(Resources.Load("Prefabs/Dialogs/WelcomeBackDialog")) as GameObject;

        GameObject.Find("WelcomeBackCloseButton").GetComponent<Button>().onClick.AddListener(CloseWelcomeDialog);
    }

    /// <summary>
    /// Called by the info buttons in all the grids. It fills the dialog from the given FighterInfo,
    /// including a preview sprite chosen by its index.
    /// </summary>
    private void ShowFighterInfoDialog(FighterInfo fighterInfo)
    {
        if (fighterInfoDialog)
        {
            return;
        }

        fighterInfoDialog = Instantiate(Resources.Load("Prefabs/Dialogs/FighterInfoDialog")) as GameObject;

        GameObject.Find("FighterInfoText").GetComponent<Text>().text = fighterInfo.title;
        GameObject.Find("UnitTypeText").GetComponent<Text>().text = fighterInfo.GetWeaponType();
        GameObject.Find("UnitEffectivityText").GetComponent<Text>().text = fighterInfo.description;
        GameObject.Find("UnitImage").GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
        GameObject.Find("FighterInfoCloseButton").GetComponent<Button>().onClick.AddListener(CloseFigherInfoDialog);
        ClickSound();
    }

    public void ShowCeditsDialog()
    {
        if (creditsDialog)
        {
            return;
        }

        creditsDialog = Instantiate(Resources.Load("Prefabs/Dialogs/CreditsDialog")) as GameObject;

        // Application.version is the build version from the player settings.
        GameObject.Find("VersionText").GetComponent<Text>().text = Application.version;
        GameObject.Find("CreditsCloseButton").GetComponent<Button>().onClick.AddListener(CloseCreditsDialog);
        GameObject.Find("RateButton").GetComponent<Button>().onClick.AddListener(Rate);
        GameObject.Find("FeedbackButton").GetComponent<Button>().onClick.AddListener(Feedback);
        ClickSound();
    }

    /// <summary>
    /// Opens the store page for Android or iOS. On any other platform it does nothing.
    /// </summary>
    private void Rate()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/us/app/ancient-genocide/idYOUR_IOS_APP_ID?mt=8");
        }
    }

    /// <summary>
    /// Builds a mailto link with a subject and a body giving the app version and device model. Both
    /// are escaped with MyEscapeURL.
    /// </summary>
    private void Feedback()
    {
        var email = "feedback@studio.example";
        var subject = MyEscapeURL("Feedback Ancient Genocide");
        var body = MyEscapeURL("\r\nVersion: " + Application.version + "\nDevice: " + SystemInfo.deviceModel);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    private void CloseCreditsDialog()
    {
        Destroy(creditsDialog);
        ClickSound();
    }

    private void CloseFigherInfoDialog()
    {
        Destroy(fighterInfoDialog);
        ClickSound();
    }

    /// <summary>
    /// Closing this dialog, by its button or by Escape, is what grants the 50 welcome-back coins.
    /// </summary>
    private void CloseWelcomeDialog()
    {
        Destroy(welcomeBackDialog);
        UserSettings.AddCoins(50, this);
        UpdateGoldText();
        UpdateCostScripts();
        ClickSound();
    }

    private void CloseUnlockUpgradeDialog()
    {
        Destroy(upgradeDialog);
        ClickSound();
    }

    private void CloseUnlockFighterDialog()
    {
        Destroy(unlockFighterDialog);
        ClickSound();
    }

    private void CloseInfoDialog()
    {
        Destroy(infoDialog);
        ClickSound();
    }

    private void CloseUnlockSkillSlotDialog()
    {
        Destroy(unlockSkillSlotDialog);
        ClickSound();
    }

    public void Play()
    {
        SceneManager.LoadScene("LevelMapScene");
        ClickSound();
    }

    /// <summary>
    /// Looks up the scene object ClickSound on every call. Several callers run this after
    /// LoadScene; the load happens later in the frame, so the object can still be found.
    /// </summary>
    private void ClickSound()
    {
        if (!isSoundOn)
            return;
        GameObject.Find("ClickSound").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Only WingedDeath is used in this menu, to read the hero's base stats.
    /// </summary>
    public enum Hero
    {
        WingedDeath = 0,
        Mage = 1,
        Gnu = 2,
        Minion = 3,
        Disciple = 4,
        Dragon = 5,
        Confusion = 6,
        Statue = 7,
        StatuePlayer = 8,
        Dota = 9
    }

    /// <summary>
    /// Each value equals the UpgradeCost and UpgradeValue row used for that stat (0 health, 1
    /// damage, 2 regeneration). Methods still pass the row index explicitly.
    /// </summary>
    private enum HeroUpgrade
    {
        HeroHealth = 0,
        HeroDamage = 1,
        HeroRegeneration = 2,
    }
}
