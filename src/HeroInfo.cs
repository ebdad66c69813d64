/*
 * Describes a hero kind through read-only data: sprite name, image scale, scene object name, and
 * health, damage and regeneration stats. Base health 500, damage 8 and regeneration 0 receive
 * bonuses read from PlayerPrefs when the instance is built. Each GetHeroInfo call therefore
 * reflects the upgrades saved at that moment. GetHeroInfoById maps numeric ids to hero kinds and
 * then defers to GetHeroInfo.
 */
using UnityEngine;

public class HeroInfo
{
    public readonly HeroMenu.Hero type;
    public readonly int regen;

    public readonly string image;

    public readonly float imageScale;

    public readonly string objectName;

    /// <summary>
    /// Field initializers run before the constructor body, so the saved bonuses are added on top of
    /// these base values.
    /// </summary>
    public readonly int health = 500;
    public readonly int damage = 8;

    private HeroInfo(HeroMenu.Hero ty, string i, float imgScale, string objectName)
    {
        type = ty;
        image = i;
        imageScale = imgScale;
        this.objectName = objectName;
        // Example: a saved HeroExtraHealth of 150 gives health 650, and missing keys add 0.
        health += PlayerPrefs.GetInt("HeroExtraHealth", 0);
        damage += PlayerPrefs.GetInt("HeroExtraDamage", 0);
        // regen has no initializer, so it starts at 0 and ends equal to the saved bonus.
        regen += PlayerPrefs.GetInt("HeroExtraRegeneration", 0);
    }

    /// <summary>
    /// Each listed kind pairs an image name, a scale and an object name. Gnu alone uses scale 1.5,
    /// and Dragon's image name does not follow the hero_ pattern.
    /// </summary>
    public static HeroInfo GetHeroInfo(HeroMenu.Hero type)
    {
        switch (type)
        {
            case HeroMenu.Hero.WingedDeath:
                return new HeroInfo(type, "hero_winged_death", 1f, "HeroWingedDeath");
            case HeroMenu.Hero.Mage:
                return new HeroInfo(type, "hero_mage", 1f, "HeroMage");
            case HeroMenu.Hero.Gnu:
                return new HeroInfo(type, "hero_gnu", 1.5f, "HeroGnu");
            case HeroMenu.Hero.Minion:
                return new HeroInfo(type, "hero_minion", 1f, "HeroMinion");
            case HeroMenu.Hero.Disciple:
                return new HeroInfo(type, "hero_disciple", 1f, "HeroDisciple");
            case HeroMenu.Hero.Dragon:
                return new HeroInfo(type, "boss_bahamut", 1f, "HeroBoss");
            case HeroMenu.Hero.Confusion:
                return new HeroInfo(type, "hero_confusius", 1f, "HeroConfusion");
            case HeroMenu.Hero.Statue:
                return new HeroInfo(type, "hero_statue_enemy", 1f, "HeroStatueEnemy");
            case HeroMenu.Hero.StatuePlayer:
                return new HeroInfo(type, "hero_statue_player", 1f, "HeroStatuePlayer");
            case HeroMenu.Hero.Dota:
                    return new HeroInfo(type, "unit_nature", 1f, "HeroDota");
            // Any kind not listed gets empty image and object names with scale 1, but it still
            // gets the saved stat bonuses.
            default:
                return new HeroInfo(type, "", 1f, "");
        }
    }

    /// <summary>
    /// Ids 0 to 8 follow the case order below. Dota has no id here, and any other id, including a
    /// negative one, falls back to WingedDeath.
    /// </summary>
    public static HeroInfo GetHeroInfoById(int id)
    {
        switch (id)
        {
            case 0:
                return GetHeroInfo(HeroMenu.Hero.WingedDeath);
            case 1:
                return GetHeroInfo(HeroMenu.Hero.Mage);
            case 2:
                return GetHeroInfo(HeroMenu.Hero.Gnu);
            case 3:
                return GetHeroInfo(HeroMenu.Hero.Minion);
            case 4:
                return GetHeroInfo(HeroMenu.Hero.Disciple);
            case 5:
                return GetHeroInfo(HeroMenu.Hero.Dragon);
            case 6:
                return GetHeroInfo(HeroMenu.Hero.Confusion);
            case 7:
                return GetHeroInfo(HeroMenu.Hero.Statue);
            case 8:
                return GetHeroInfo(HeroMenu.Hero.StatuePlayer);
            default:
                return GetHeroInfo(HeroMenu.Hero.WingedDeath);
        }
    }
}
