/*
 * Keeps player progress and options across runs in Unity's PlayerPrefs, through static methods.
 * Unlocked levels, special upgrades, fighters and skills are each stored as one string of enum
 * integer values, each followed by a '|'. Readers split that string and parse each token, skipping
 * any that fail. Savers re-read the list, append to it and rewrite the whole string.
 * GetUnlockedLevels also performs a one-time migration from an older single progress index stored
 * under "Level". Coin changes are saved at once and then reported through Analytics.LogEvent in a
 * coroutine hosted by the MonoBehaviour the caller passes in. Each write is followed by
 * PlayerPrefs.Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maneja las opciones del usuario persistentes entre corridas del juego.
/// Usa la estructura de PlayerPrefs de Unity.
/// </summary>
public class UserSettings : MonoBehaviour
{
    /// <summary>
    /// Values stored under the "Orientation" key; GetOrientation returns sensor when nothing is
    /// saved.
    /// </summary>
    public const int ORIENTATION_SENSOR = 0;
    public const int ORIENTATION_PORTRAIT = 1;
    public const int ORIENTATION_LANDSCAPE = 2; 

    /// <summary>
    /// Checa si es una nueva versión del juego o simplemente un inicio en frío.
    /// </summary>
    public static bool IsNewVersion()
	{
		// True when the version saved by SaveNewVersion differs from the running one.
		return PlayerPrefs.GetString("AppVersion","")!=Application.version;
	}

    /// <summary>
    /// Obtiene la lista de los niveles desbloqueados.
    /// </summary>
    public static List<Level> GetUnlockedLevels()
    {
        List<Level> levels = new List<Level>();

        // A missing key gives an empty string, and the trailing '|' left by the savers adds an
        // empty last token. Enum.Parse throws on these, and the catch drops them. Enum.Parse
        // accepts numeric strings, which is how the saved integers are read back.
        string[] arrLevels = PlayerPrefs.GetString("UnlockedLevels").Split(Convert.ToChar("|"));

        foreach (string s in arrLevels)
        {
            try
            {
                Level level = (Level)Enum.Parse(typeof(Level), s);

                levels.Add(level);
            }
            catch (Exception) { }
        }

        //preguntamos si hay que migrar de el sistema "viejo" al "nuevo"
        int oldSaveIndex = GetCurrentLevel();

        // GetCurrentLevel returns 0 when the key was never written, so a fresh install also passes
        // through here once. Setting the key to -1 first keeps this block from running again.
        if (oldSaveIndex != -1)
        {
            //Desbloqueamos lo que debe estar desbloqueado de acuerdo a progresos anteriores.
            PlayerPrefs.SetInt("Level", -1);
            PlayerPrefs.Save();

            // Each old index unlocks every level up to it in this fixed order; for example, index
            // 3 adds Spider1, Human1 and Spider2.
            if (oldSaveIndex >= 1)
                levels.Add(Level.Spider1);
            if (oldSaveIndex >= 2)
                levels.Add(Level.Human1);
            if (oldSaveIndex >= 3)
                levels.Add(Level.Spider2);
            if (oldSaveIndex >= 4)
                levels.Add(Level.Boss1);
            if (oldSaveIndex >= 5)
                levels.Add(Level.Human2);
            if (oldSaveIndex >= 6)
                levels.Add(Level.Farming1);
            if (oldSaveIndex >= 7)
                levels.Add(Level.Spider3);
            if (oldSaveIndex >= 8)
                levels.Add(Level.Warloard1);
            if (oldSaveIndex >= 9)
                levels.Add(Level.Human3);
            if (oldSaveIndex >= 10)
                levels.Add(Level.Spider4);
            if (oldSaveIndex >= 11)
                levels.Add(Level.Farming2);
            if (oldSaveIndex >= 12)
                levels.Add(Level.Warloard2);
            if (oldSaveIndex >= 13)
                levels.Add(Level.Human4);
            if (oldSaveIndex >= 14)
                levels.Add(Level.Boss2);

            // The list is rebuilt as each level's integer value followed by '|', the same format
            // the parser above reads.
            string newLevels = "";

            foreach (Level level in levels)
            {
                newLevels += (int)level + "|";
            }

            PlayerPrefs.SetString("UnlockedLevels", newLevels);
            PlayerPrefs.Save();
        }

        


        return levels;
    }

    /// <summary>
    /// Salva un nuevo nivel desbloqueado cuando se gana.
    /// </summary>
    public static void SaveUnlockedLevel(LevelInfo info)
    {
        // Reading through GetUnlockedLevels may run the one-time migration before this save.
        List<Level> levels = UserSettings.GetUnlockedLevels();

        // An already unlocked level causes no write.
        if (levels.Contains(info.lvl))
            return;

        levels.Add(info.lvl);

        string newLevels = "";

        foreach (Level level in levels)
        {
            newLevels += (int)level + "|";
        }

        PlayerPrefs.SetString("UnlockedLevels", newLevels);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only x and y are stored; z is not kept.
    /// </summary>
    public static void SaveLevelMapPosition(GameObject transformGameObject)
    {
        PlayerPrefs.SetFloat("LevelMapX", transformGameObject.transform.position.x);
        PlayerPrefs.SetFloat("LevelMapY", transformGameObject.transform.position.y);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns (0, 0) when no position has been saved.
    /// </summary>
    public static Vector2 GetLevelMapPosition()
    {
        float x = PlayerPrefs.GetFloat("LevelMapX", 0.0f);
        float y = PlayerPrefs.GetFloat("LevelMapY", 0.0f);
        return new Vector2(x, y);
    }

    public static List<SpecialHeroUpgradeInfo.SpecialHeroUpgrade> GetUnlockedSpecialUpgrades()
    {
        List<SpecialHeroUpgradeInfo.SpecialHeroUpgrade> upgrades = new List<SpecialHeroUpgradeInfo.SpecialHeroUpgrade>();

        // Same format and parsing as the level list, but nothing is added when the list is empty.
        string[] arrUpgrades = PlayerPrefs.GetString("UnlockedSpecialHeroUpgrades").Split(Convert.ToChar("|"));

        foreach (string s in arrUpgrades)
        {
            try
            {
                SpecialHeroUpgradeInfo.SpecialHeroUpgrade upgrade = (SpecialHeroUpgradeInfo.SpecialHeroUpgrade)Enum.Parse(typeof(SpecialHeroUpgradeInfo.SpecialHeroUpgrade), s);

                upgrades.Add(upgrade);
            }
            catch (Exception) { }
        }
        return upgrades;
    }

    public static void SaveUnlockSpecialUpgrade(SpecialHeroUpgradeInfo.SpecialHeroUpgrade upgrade)
    {
        List<SpecialHeroUpgradeInfo.SpecialHeroUpgrade> upgrades = GetUnlockedSpecialUpgrades();

        // There is no Contains check here, so an upgrade that is already present is appended
        // again.
        upgrades.Add(upgrade);

        string newUpgrades = "";

        foreach (SpecialHeroUpgradeInfo.SpecialHeroUpgrade u in upgrades)
        {
            newUpgrades += (int)u + "|";
        }

        PlayerPrefs.SetString("UnlockedSpecialHeroUpgrades", newUpgrades);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Toma los cazadores disponibles del save.
    /// </summary>
    public static List<FighterType> GetUnlockedFighters()
    {
        List<FighterType> fighters = new List<FighterType>();

        // This key string must match the one SaveUnlockFighter writes, or saved fighters will not
        // be read back.
        string[] arrFighters = PlayerPrefs.GetString("UnlockedFigthers").Split(Convert.ToChar("|"));

        foreach (string s in arrFighters)
        {
            try
            {
                FighterType fighter = (FighterType)Enum.Parse(typeof(FighterType), s);

                fighters.Add(fighter);
            }
            catch (Exception) { }
        }

        // With nothing saved, the three starting fighters are returned; they are only written when
        // SaveUnlockFighter next saves the list.
        if(fighters.Count == 0)
        {
            fighters.Add(FighterType.Pikeman);
            fighters.Add(FighterType.Swordman);
            fighters.Add(FighterType.Archer);
        }

        // None is removed after the default check, so a saved list holding only None gives an
        // empty list rather than the defaults.
        fighters.RemoveAll(it => it == FighterType.None);

        return fighters;
    }

    /// <summary>
    /// Salva un nuevo cazador desbloqueado.
    /// </summary>
    /// <param name="fighterType"></param>
    public static void SaveUnlockFighter(FighterType fighterType)
    {
        // Any defaults returned here are saved together with the new fighter.
        List<FighterType> fighters = GetUnlockedFighters();

        //no salvamos porque ya está.
        if (fighters.Contains(fighterType))
            return;

        fighters.Add(fighterType);

        string newFighters = "";

        foreach (FighterType ty in fighters)
        {
            newFighters += (int)ty + "|";
        }

        PlayerPrefs.SetString("UnlockedFigthers", newFighters);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Toma las skills disponibles del save.
    /// </summary>
    public static List<SkillType> GetUnlockedSkills()
    {
        List<SkillType> skills = new List<SkillType>();

        string[] arrSkills = PlayerPrefs.GetString("UnlockedSkills").Split(Convert.ToChar("|"));

        foreach (string s in arrSkills)
        {
            try
            {
                SkillType skill = (SkillType)Enum.Parse(typeof(SkillType), s);

                skills.Add(skill);
            }
            catch (Exception) { }
        }

        // Shield is the default when nothing parses; like the fighter defaults, it is written only
        // once another skill is saved.
        if (skills.Count == 0)
        {
            skills.Add(SkillType.Shield);
        }

        return skills;
    }

    /// <summary>
    /// Salva una nueva skill desbloqueada del heroe.
    /// </summary>
    /// <param name="skill"></param>
    public static void SaveUnlockSkill(SkillType skill)
    {
        List<SkillType> skills = UserSettings.GetUnlockedSkills();

        //no salvamos porque ya está.
        if (skills.Contains(skill))
            return;

        skills.Add(skill);

        string newSkills = "";

        foreach (SkillType unlockedSkill in skills)
        {
            newSkills += (int)unlockedSkill + "|";
        }

        PlayerPrefs.SetString("UnlockedSkills", newSkills);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The total is saved before the analytics event is queued, and no lower bound is applied here.
    /// The MonoBehaviour passed in hosts the logging coroutine, so it must be active for
    /// StartCoroutine to run.
    /// </summary>
    public static void RemoveCoins(int coins, string itemName, MonoBehaviour gameObject)
    {
        int currentCoins = GetCoins();
        int newCoins = currentCoins - coins;
        PlayerPrefs.SetInt("Coins", newCoins);
        PlayerPrefs.Save();

        gameObject.StartCoroutine(LogRemoveCoinsEvent(coins, itemName));
    }

    /// <summary>
    /// Builds a spend-virtual-currency event carrying the item name, the currency name "coins" and
    /// the amount. Everything before the single yield runs in the coroutine's first step.
    /// </summary>
    static IEnumerator LogRemoveCoinsEvent(int coins, string itemName)
    {

        Firebase.Analytics.Parameter[] eventParams = {
  new Firebase.Analytics.Parameter(
    Firebase.Analytics.FirebaseAnalytics.ParameterItemName,
    itemName),
  new Firebase.Analytics.Parameter(
    Firebase.Analytics.FirebaseAnalytics.ParameterVirtualCurrencyName,
    "coins"),
  new Firebase.Analytics.Parameter(
    Firebase.Analytics.FirebaseAnalytics.ParameterValue,
    coins)
};
        Analytics.LogEvent(
          Firebase.Analytics.FirebaseAnalytics.EventSpendVirtualCurrency,
          eventParams);

        yield return 0;
    }

    /// <summary>
    /// Adds the amount and saves it, then logs an earn event through a coroutine on the given
    /// MonoBehaviour.
    /// </summary>
    public static void AddCoins(int coins, MonoBehaviour gameObject)
    {
        int currentCoins = GetCoins();
        int newCoins = currentCoins + coins;
        PlayerPrefs.SetInt("Coins", newCoins);
        PlayerPrefs.Save();

        gameObject.StartCoroutine(LogAddCoinsEvent(coins));
    }

    /// <summary>
    /// Same as the spend event, but without an item name.
    /// </summary>
    static IEnumerator LogAddCoinsEvent(int coins)
    {

        Firebase.Analytics.Parameter[] eventParams = {
  new Firebase.Analytics.Parameter(
    Firebase.Analytics.FirebaseAnalytics.ParameterVirtualCurrencyName,
    "coins"),
  new Firebase.Analytics.Parameter(
    Firebase.Analytics.FirebaseAnalytics.ParameterValue,
    coins)
};
        Analytics.LogEvent(
          Firebase.Analytics.FirebaseAnalytics.EventEarnVirtualCurrency,
          eventParams);

        yield return 0;
    }

    public static int GetCoins()
    {
        return PlayerPrefs.GetInt("Coins", 0);
    }

    /// <summary>
    /// Old progress index: 0 when never written, and -1 once GetUnlockedLevels has migrated it.
    /// </summary>
    public static int GetCurrentLevel()
    {
        return PlayerPrefs.GetInt("Level", 0);
    }

    public static void SetEnemy(LevelInfo info)
    {
        PlayerPrefs.SetInt("Enemy", (int)info.lvl);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stored as an int and turned back into a Level through its string form; 0 when unset.
    /// </summary>
    public static Level GetEnemy()
    {

        return (Level) Enum.Parse(typeof(Level), PlayerPrefs.GetInt("Enemy", 0).ToString());
    }

    /// <summary>
    /// One flag per level number, stored as 1 under "LevelTrophy_" followed by that number.
    /// </summary>
    public static bool GetPerfectUnlocked(int level)
    {

        return PlayerPrefs.GetInt("LevelTrophy_" + level, 0) == 1;
    }

    public static void SetPerfectUnlocked(int level)
    {
        PlayerPrefs.SetInt("LevelTrophy_" + level, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Devuelve cierto si es la última vez que se abrió el juego fue hace más de un dia.
    /// </summary>
    public static bool CheckLastVisit()
    {
        // Days are counted from 1 January of year 1, so a visit in a later month or year is a new
        // day. A first launch defaults to today and returns false.
        var today = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay);
        if (PlayerPrefs.GetInt("LastOpenDay", today) != today)  {
            PlayerPrefs.SetInt("LastOpenDay", today);
            PlayerPrefs.Save();
            return true;
        }
        // The day is written even when it is unchanged, so a first launch stores today for the
        // next check.
        PlayerPrefs.SetInt("LastOpenDay", today);
        PlayerPrefs.Save();
        return false;
    }

    public static int GetAppOpenCounter()
    {
        return PlayerPrefs.GetInt("AppOpenCounter", 0);
    }

    public static void IncreaseAppOpenCounter()
    {

        // Read, increment, write; the first call stores 1.
        PlayerPrefs.SetInt("AppOpenCounter", GetAppOpenCounter() + 1);
        PlayerPrefs.Save();
    }

    public static int GetNumberOfSkills()
    {
        // One skill slot when nothing has been saved.
        return PlayerPrefs.GetInt("NumberOfSkillSlots", 1);
    }

    public static void IncreaseSkillSlots()
    {
        int numOfSkills = GetNumberOfSkills();

        PlayerPrefs.SetInt("NumberOfSkillSlots", numOfSkills + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saved values are integer strings written by SetSkill. An empty slot 0 falls back to Shield,
    /// and any other empty slot gives None.
    /// </summary>
    public static SkillType GetSkill(int index)
    {
        string storedValue = PlayerPrefs.GetString("HeroSkill_" + index, "");

        if (!storedValue.Equals(""))
        {
            return (SkillType)Enum.Parse(typeof(SkillType), storedValue);
        }
        if(index == 0)
        {
            return SkillType.Shield;
        }
        return SkillType.None;
    }

    public static void SetSkill(int index, SkillType skillType)
    {

        PlayerPrefs.SetString("HeroSkill_" + index, ((int)skillType).ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Walks slots 0 to GetNumberOfSkills() - 1 and leaves out None. For example, 2 slots with only
    /// slot 1 empty give just slot 0's skill, which is Shield if it is unset.
    /// </summary>
    public static List<SkillType> GetSelectedSkills()
    {
        List<SkillType> skills = new List<SkillType>();
        for (int i = 0; i < GetNumberOfSkills(); i++)
        {

            SkillType skill = UserSettings.GetSkill(i);

            if (skill != SkillType.None)
            {
                skills.Add(skill);
            }
        }

        return skills;
    }

    /// <summary>
    /// After this call, IsNewVersion returns false until Application.version changes.
    /// </summary>
    public static void SaveNewVersion()
    {
        PlayerPrefs.SetString("AppVersion", Application.version);
        PlayerPrefs.Save();
    }

    public static bool IsSoundOn()
    {
        // Sound, auto camera and screen-always-on all default to on (1) when unset.
        return PlayerPrefs.GetInt("IsSoundOn", 1) == 1;
    }

    public static void SetSoundOn(bool soundOn)
    {
        PlayerPrefs.SetInt("IsSoundOn", soundOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool IsCameraAutoOn()
    {
        return PlayerPrefs.GetInt("IsCameraAutoOn", 1) == 1;
    }

    public static void SetCameraAutoOn(bool isAutoCameraOn)
    {
        PlayerPrefs.SetInt("IsCameraAutoOn", isAutoCameraOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static float GetDpi()
    {
        // Screen.dpi reports 0 when unknown; any value outside 25 to 1000 is replaced by 150.
        float dpi = Screen.dpi;
        if(dpi < 25 || dpi > 1000)
        {
            dpi = 150;
        }
        return dpi;
    }

    public static int GetOrientation()
    {
        return PlayerPrefs.GetInt("Orientation", ORIENTATION_SENSOR);
    }

    public static void SetOrientation(int orientation)
    {
        // The value is stored as given; the ORIENTATION_ constants above are the expected values.
        PlayerPrefs.SetInt("Orientation", orientation);
        PlayerPrefs.Save();
    }

    public static bool IsScreenAlwaysOn()
    {
        return PlayerPrefs.GetInt("ScreenAlwaysOn", 1) == 1;
    }

    public static void SetScreenAlwaysOn( bool isScreenAlwaysOn)
    {
        PlayerPrefs.SetInt("ScreenAlwaysOn", isScreenAlwaysOn ? 1 : 0);
        PlayerPrefs.Save();
    }

}
