/*
 * Holds a fixed stat table with one shared instance per fighter type, and builds per-call copies
 * with upgrade bonuses added on top. GetFighterInfo maps a type to its static instance, whose base
 * stats are readonly. GetFighterInfoWithUpgrades clones that instance, zeroes its extra fields and
 * adds each upgrade's value into the matching extras. The Get* accessors then return base plus
 * extra. FillLayout writes an instance into a UI item by matching child Text and Image components
 * by name, and takes sprites from the Units/preview and Units/items resource sheets.
 * GetAllFighters returns a fixed list of 15 types, and GetGold gives a per-type gold amount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FighterInfo
{
    /// <summary>
    /// Each upgradable stat is a readonly base, set only by the constructor, paired with a mutable
    /// extra that upgrades add to. The matching Get method returns their sum, so readers should
    /// call it rather than use either field alone.
    /// </summary>
    private readonly float damage;
    private float extraDamage;
    private readonly float armor;
    private float extraArmor;
    private readonly float health;
    private float extraHealth;
    private readonly float lifesteal;
    private float extraLifesteal;
    private readonly float hitmultiplier;
    private float extraHitmultiplier;
    private readonly float movingSpeed;
    private float extraMovingSpeed;

    /// <summary>
    /// These fields have no extra counterpart and are readonly, so no upgrade can change attack
    /// speed, attack distance, cost or the other descriptive data.
    /// </summary>
    internal readonly float attackSpeed;
    internal readonly float attackDistance;
    internal readonly int cost;
    internal readonly int weaponImageIndex;
    internal readonly string title;
    internal readonly int previewImageIndex;
    /// <summary>
    /// Each table entry builds its own list. A clone from GetFighterInfoWithUpgrades shares this
    /// same list object, because MemberwiseClone copies the reference and not the list.
    /// </summary>
    internal readonly List<UpgradeType> upgrades;
    internal readonly Weapon weaponType;
    internal readonly string prefabName;
    internal readonly FighterType type;
    internal readonly string description;

    /// <summary>
    /// The parameter order differs from the field order: damage comes before health, health before
    /// armor, and cost arrives as a float between hitmultiplier and movingSpeed. Positional calls
    /// in the table must follow this order exactly.
    /// </summary>
    public FighterInfo(FighterType type, float damage, float health, float armor, float attackSpeed, float attackDistance, float lifesteal, float hitmultiplier, float cost, float movingSpeed, Weapon weaponType, string title, int previewImageIndex, string prefabName, string description, List<UpgradeType> upgrades)
    {
        this.type = type;
        this.damage = damage;
        this.health = health;
        this.armor = armor;
        this.attackSpeed = attackSpeed;
        this.attackDistance = attackDistance;
        this.lifesteal = lifesteal;
        this.hitmultiplier = hitmultiplier;
        this.movingSpeed = movingSpeed;
        // The cast truncates toward zero, so a cost of 8.9 would become 8. Every entry in the
        // table passes a whole number.
        this.cost = (int)cost;
        this.title = title;
        this.previewImageIndex = previewImageIndex;
        this.upgrades = upgrades;
        this.weaponType = weaponType;
        this.prefabName = prefabName;
        this.description = description;

        // The weapon icon index is computed once here, so it stays fixed for the instance and for
        // every clone made from it. For example, BOW gives 13, and FIRECROSS, which has no case,
        // gives 0.
        weaponImageIndex = GetWeaponResourceIndexByType(weaponType);
    }

    /// <summary>
    /// The weapon value chooses the icon index, the label from GetWeaponType and the special cases
    /// in FillLayout. NONE and FIRECROSS have no case in either switch, so they get icon 0 and an
    /// empty label.
    /// </summary>
    public enum Weapon
    {
        SWORD,
        BOW,
        SPEER,
        MAZE,
        FIRE,
        LIGHTNING,
        UNDEAD,
        HEAL,
        SOULSPLODE,
        WHIRLWIND,
        GOLDENSWORDAURA,
        BEEAURA,
        HEALTHAURA,
        CANON,
        BALISTA_ARROW,
        BITE,
        NONE,
        DAGGER,
        FIRECROSS
    }

    /// <summary>
    /// Reading the Balista entry through the constructor order gives damage 9, health 20, armor 0,
    /// attack speed 4.0, attack distance 1.8, lifesteal 0, hit multiplier 0, cost 8 and moving
    /// speed 0.35. It then takes weapon BALISTA_ARROW and preview index 28.
    /// </summary>
    private static readonly FighterInfo BalistaInfo = new FighterInfo(FighterType.Balista, 9, 20, 0, 4.0f, 1.8f, 0, 0, 8, 0.35f, Weapon.BALISTA_ARROW, "Balista", 28, "BalistaFighter", "The arrows can hit multiple targets. 10 times extra damage against the enemy hero.", new List<UpgradeType> { UpgradeType.Health2 });
    private static readonly FighterInfo CatapultInfo = new FighterInfo(FighterType.Catapult, 7, 20, 0, 4.5f, 1.8f, 0, 0, 8, 0.35f, Weapon.CANON, "Catapult", 27, "CatapultFighter", "The stones can hit multiple targets. Double damage against tanks.", new List<UpgradeType> { UpgradeType.Health2 });
    private static readonly FighterInfo SwordsmanInfo = new FighterInfo(FighterType.Swordman, 9, 25, 2, 1.0f, 0.4f, 0, 0, 4, 0.4f, Weapon.SWORD, "Swordman", 9, "SwordmanFighter",
        "Slightly stronger than the pikemen and has good upgrade options.", new List<UpgradeType> { UpgradeType.Sword3, UpgradeType.Armor3, UpgradeType.Health2, UpgradeType.Lifesteal1 });
    private static readonly FighterInfo ArcherInfo = new FighterInfo(FighterType.Archer, 10, 12, 0, 2.0f, 1.0f, 0, 0, 3, 0.4f, Weapon.BOW, "Archer", 10, "BowFigther",
        "Strong range unit especially after the extra arrow upgrade. Burning enemies have less armor.", new List<UpgradeType> { UpgradeType.Bow1, UpgradeType.ArrowHit1, UpgradeType.FireBow1, UpgradeType.Health2 });
    private static readonly FighterInfo TankInfo = new FighterInfo(FighterType.Tank, 3, 55, 3, 1.0f, 0.4f, 0, 0, 5, 0.4f, Weapon.MAZE, "Tank", 11, "TankFighter",
        "Hits multiple targets and has a lot of health points.", new List<UpgradeType> { UpgradeType.Maze1, UpgradeType.Armor3, UpgradeType.Health2, UpgradeType.Lifesteal1, UpgradeType.Shoes });
    private static readonly FighterInfo KingsguardInfo = new FighterInfo(FighterType.Kingsguard, 11, 35, 3, 1.0f, 0.4f, 0, 0, 8, 0.4f, Weapon.SWORD, "Kingsguard", 8, "HeroFighter",
        "Expensive unit but it is strong and has a lot of updates. Burning enemies have less armor.", new List<UpgradeType> { UpgradeType.Sword3, UpgradeType.Armor3, UpgradeType.Health2, UpgradeType.FireSword1, UpgradeType.Lifesteal1, UpgradeType.CriticalSword1 });
    private static readonly FighterInfo HealerInfo = new FighterInfo(FighterType.Healer, 2, 12, 0, 2.0f, 1.5f, 0, 0, 3, 0.4f, Weapon.HEAL, "Healer", 7, "HealerFighter", "Heals periodically all nearby units.", new List<UpgradeType> { UpgradeType.Healing1, UpgradeType.Health2 });
    private static readonly FighterInfo GargoyleInfo = new FighterInfo(FighterType.Gargoyle, 3, 25, 0, 1.0f, 0.5f, 0, 0, 1, 0.4f, Weapon.WHIRLWIND, "Gargoyle", 17, "FlyFighter",
        "It will fight on your site from the first round on.", new List<UpgradeType> { UpgradeType.Health2, UpgradeType.Lifesteal1 });
    private static readonly FighterInfo WarwolfInfo = new FighterInfo(FighterType.WarWolf, 2, 15, 0, 0.5f, 0.3f, 0, 0, 1, 0.7f, Weapon.BITE, "War Wolf", 16, "DogFighter",
        "It will fight on your site from the first round on. Fast walking and attacking.", new List<UpgradeType> { UpgradeType.Bite1, UpgradeType.Health2 });
    private static readonly FighterInfo SkeletonInfo = new FighterInfo(FighterType.Skeloton, 3, 4, 0, 1.0f, 0.5f, 0, 0, 1, 0.4f, Weapon.SWORD, "Skeloton", 1, "SkelotonFighter", "", new List<UpgradeType> { UpgradeType.Sword2 });
    private static readonly FighterInfo PikemanInfo = new FighterInfo(FighterType.Pikeman, 9, 20, 1, 1.0f, 0.4f, 0, 0, 2, 0.4f, Weapon.SPEER, "Pikeman", 0, "SpeerFigther",
        "Strong unit for it's price, but it is missing some significant upgrades.", new List<UpgradeType> { UpgradeType.Speer2, UpgradeType.Armor1, UpgradeType.Health2 });
    /// <summary>
    /// The Fire Mage's hit multiplier is 2, so FillLayout puts 2 + 1 = 3 in the armor text slot in
    /// place of an armor value.
    /// </summary>
    private static readonly FighterInfo FireMageInfo = new FighterInfo(FighterType.FireMage, 3, 12, 0, 4.0f, 1.2f, 0, 2, 4, 0.4f, Weapon.FIRE, "Fire Mage", 3, "MageRedFighter",
        "Fire damage ignores armor and burning enemies have less armor.", new List<UpgradeType> { UpgradeType.FireDamage1, UpgradeType.FirHit1, UpgradeType.Health2 });
    private static readonly FighterInfo ElectroMageInfo = new FighterInfo(FighterType.ElectroMage, 2, 12, 0, 3.5f, 0.9f, 0, 2, 3, 0.4f, Weapon.LIGHTNING, "Electro Mage", 4, "MageBlueFighter",
        "Electro damage ignores armor. Does 1 extra damage to swordman, tank and kingsguard.", new List<UpgradeType> { UpgradeType.LightningDamage1, UpgradeType.LightningHit1, UpgradeType.Stun, UpgradeType.Health2 });
    private static readonly FighterInfo RatInfo = new FighterInfo(FighterType.Rat, 3, 10, 0, 1.0f, 0.3f, 0, 0, 2, 0.8f, Weapon.BITE, "Rat", 20, "RatCreep", "", new List<UpgradeType> { UpgradeType.Bite1, UpgradeType.Armor2 });
    private static readonly FighterInfo FireRatInfo = new FighterInfo(FighterType.FireRat, 3, 150, 0, 1.0f, 0.3f, 0, 0, 2, 0.8f, Weapon.BITE, "Fire Rat", 32, "FireRatCreep", "", new List<UpgradeType> { UpgradeType.Bite1, UpgradeType.Armor2 });
    private static readonly FighterInfo FireBatInfo = new FighterInfo(FighterType.FireBat, 3, 500, 0, 1.0f, 1.0f, 0, 0, 4, 0.4f, Weapon.WHIRLWIND, "Fire Bat", 31, "FireBatCreep", "", new List<UpgradeType> { UpgradeType.Bite1, UpgradeType.Armor2 });
    private static readonly FighterInfo SpiderInfo = new FighterInfo(FighterType.Spider, 4, 15, 0, 0.75f, 0.3f, 0, 0, 1, 0.4f, Weapon.BITE, "Spider", 22, "SpiderFighter", "", new List<UpgradeType> { UpgradeType.Bite1, UpgradeType.Armor2, UpgradeType.Health2 });
    /// <summary>
    /// The FIRECROSS weapon falls to the default in both weapon switches, so this entry shows icon
    /// index 0 and an empty weapon label.
    /// </summary>
    private static readonly FighterInfo FireSpiderInfo = new FighterInfo(FighterType.FireSpider, 6, 40, 0, 1.75f, 0.6f, 0, 0, 5, 0.4f, Weapon.FIRECROSS, "Fire Spider", 21, "FireSpiderFighter", "", new List<UpgradeType> { UpgradeType.Sword2, UpgradeType.Armor2, UpgradeType.Health2 });
    private static readonly FighterInfo UndeadMageInfo = new FighterInfo(FighterType.UndeadMage, 5, 12, 0, 5.5f, 1.0f, 0, 1, 4, 0.4f, Weapon.UNDEAD, "Undead Mage", 5, "MageBlackFighter", "Spawns periodically skeletons, which are weak but distract the enemy.", new List<UpgradeType> { UpgradeType.SkelotonHit1, UpgradeType.Health2 });
    private static readonly FighterInfo BatInfo = new FighterInfo(FighterType.Bat, 6, 50, 0, 1.0f, 1.0f, 0, 0, 4, 0.4f, Weapon.WHIRLWIND, "Bat", 19, "BatCreep", "", new List<UpgradeType> { UpgradeType.Armor2 });
    private static readonly FighterInfo BloodyEyeInfo = new FighterInfo(FighterType.BloodyEye, 7, 80, 0, 1.0f, 1.0f, 0, 0, 7, 0.4f, Weapon.SOULSPLODE, "Bloody Eye", 23, "BloodyEyeCreep", "", new List<UpgradeType> { UpgradeType.Armor2 });
    private static readonly FighterInfo ScorpionInfo = new FighterInfo(FighterType.Scorpion, 12, 90, 0, 1.0f, 1.0f, 0, 0, 15, 0.4f, Weapon.SOULSPLODE, "Scorpion", 15, "ScorpionCreep", "", new List<UpgradeType> { UpgradeType.Sword1, UpgradeType.Armor2 });
    private static readonly FighterInfo SpiderCrapInfo = new FighterInfo(FighterType.SpiderCrap, 14, 100, 0, 1.0f, 1.0f, 0, 0, 17, 0.4f, Weapon.SOULSPLODE, "Spider Crap", 14, "SpiderScrapCreep", "", new List<UpgradeType> { UpgradeType.Sword1, UpgradeType.Armor2 });
    private static readonly FighterInfo GolemInfo = new FighterInfo(FighterType.Golem, 10, 250, 0, 2.0f, 0.4f, 0, 0, 27, 0.4f, Weapon.MAZE, "Golem", 13, "GolemFighter", "", new List<UpgradeType> { UpgradeType.Sword1, UpgradeType.Armor2 });
    private static readonly FighterInfo BeeInfo = new FighterInfo(FighterType.Bee, 10, 5, 0, 1.0f, 0.5f, 0, 0, 3, 0.4f, Weapon.WHIRLWIND, "Bee", 24, "BeeFighter", "", new List<UpgradeType> { UpgradeType.Sword1, UpgradeType.Armor2 });
    private static readonly FighterInfo BugInfo = new FighterInfo(FighterType.Bug, 4, 100, 0, 0.75f, 0.3f, 0, 0, 7, 0.8f, Weapon.BITE, "Bug", 18, "BugFighter", "", new List<UpgradeType> { UpgradeType.Sword1, UpgradeType.Health2 });
    private static readonly FighterInfo KingInfo = new FighterInfo(FighterType.King, 4, 30, 0, 1.0f, 1.0f, 0, 0, 7, 0.35f, Weapon.GOLDENSWORDAURA, "King", 6, "KingFighter", "Gives all sword units extra damage.", new List<UpgradeType> { UpgradeType.Health2 });
    private static readonly FighterInfo PriestInfo = new FighterInfo(FighterType.Priest, 5, 30, 0, 1.0f, 1.0f, 0, 0, 5, 0.35f, Weapon.HEALTHAURA, "Priest", 12, "WiseFighter", "Gives all units extra health points.", new List<UpgradeType> { UpgradeType.Health2 });
    /// <summary>
    /// The damage is 0 here, but because the weapon is BEEAURA, FillLayout shows hit multiplier + 1
    /// = 1 in the damage slot.
    /// </summary>
    private static readonly FighterInfo BeePrincessInfo = new FighterInfo(FighterType.BeePrincess, 0.0f, 50, 0, 1.0f, 0.4f, 0, 0, 5, 0.35f, Weapon.BEEAURA, "Bee Princess", 2, "PrincessFighter", "Builds every round a blossom out of which bees spawn. Might be very effective if the enemy is too weak to reach and destroy the blossoms.", new List<UpgradeType> { UpgradeType.Health2 });
    /// <summary>
    /// The field name differs from the type: GetFighterInfo maps FighterType.Hunter to this entry.
    /// </summary>
    private static readonly FighterInfo DaggerInfo = new FighterInfo(FighterType.Hunter, 7, 15, 0, 1.0f, 0.4f, 0, 0, 4, 0.35f, Weapon.DAGGER, "Hunter", 29, "DaggerFighter", "Select a unit type which it should attack first. Stays invisible until it starts attacking.",
        new List<UpgradeType> { UpgradeType.Dagger1, UpgradeType.Invisibility, UpgradeType.Shoes, UpgradeType.Health2 });
    /// <summary>
    /// The Spirit and Defense Tower entries differ only in type and title. Both reuse preview index
    /// 12, which the Priest also uses, and the NatureCreep prefab.
    /// </summary>
    private static readonly FighterInfo SpiritInfo = new FighterInfo(FighterType.Spirit, 0.0f, 50, 0, 1.0f, 1.0f, 0, 0, 9, 0.35f, Weapon.GOLDENSWORDAURA, "Spirit", 12, "NatureCreep", "", new List<UpgradeType> { UpgradeType.Health2 });
    private static readonly FighterInfo DefenseTowerInfo = new FighterInfo(FighterType.DefenseTower, 0.0f, 50, 0, 1.0f, 1.0f, 0, 0, 9, 0.35f, Weapon.GOLDENSWORDAURA, "Defense Tower", 12, "NatureCreep", "", new List<UpgradeType> { UpgradeType.Health2 });

    /// <summary>
    /// On a shared table instance the extras keep their default 0, because this class writes extras
    /// only on clones or to reset them. So this returns the table value there. On a copy from
    /// GetFighterInfoWithUpgrades it also includes the summed upgrade values.
    /// </summary>
    public float GetDamage()
    {
        return damage + extraDamage;
    }

    public float GetArmor()
    {
        return armor + extraArmor;
    }

    public float GetHealth()
    {
        return health + extraHealth;
    }

    public float GetLifesteal()
    {
        return lifesteal + extraLifesteal;
    }

    public float GetHitmultiplier()
    {
        return hitmultiplier + extraHitmultiplier;
    }

    /// <summary>
    /// Within GetFighterInfoWithUpgrades, only the Shoes upgrade raises extraMovingSpeed.
    /// </summary>
    public float GetMovingspeed()
    {
        return movingSpeed + extraMovingSpeed;
    }

    /// <summary>
    /// Maps a weapon to an index into the sprite array that FillLayout loads from Units/items.
    /// Indices are not unique: SWORD, WHIRLWIND and SOULSPLODE all return 37.
    /// </summary>
    public static int GetWeaponResourceIndexByType(Weapon type)
    {
        switch (type)
        {
            case Weapon.SWORD: return 37;
            case Weapon.BITE: return 53;
            case Weapon.WHIRLWIND: return 37;
            case Weapon.SOULSPLODE: return 37;
            case Weapon.BOW: return 13;
            case Weapon.FIRE: return 23;
            case Weapon.SPEER: return 7;
            case Weapon.MAZE: return 8;
            case Weapon.HEAL: return 3;
            case Weapon.LIGHTNING: return 21;
            case Weapon.UNDEAD: return 44;
            case Weapon.GOLDENSWORDAURA: return 49;
            case Weapon.HEALTHAURA: return 48;
            case Weapon.BEEAURA: return 50;
            case Weapon.BALISTA_ARROW: return 52;
            case Weapon.CANON: return 51;
                case Weapon.DAGGER: return 54;
            // Only NONE and FIRECROSS reach this default and get index 0.
            default: return 0;
        }
    }

    /// <summary>
    /// Builds the weapon label text from the instance's weaponType. Labels read as a role, a bar,
    /// and a weapon kind.
    /// </summary>
    public string GetWeaponType()
    {
        switch (weaponType)
        {
            case Weapon.SWORD:
                return "Melee | Sword";
            case Weapon.SPEER:
                return "Melee | Speer";
            case Weapon.MAZE:
                return "Melee | Maze";

            case Weapon.BOW:
                return "Range | Arrow";
            case Weapon.FIRE:
                return "Range | Fire";
            case Weapon.LIGHTNING:
                return "Range | Electro";

            case Weapon.HEAL:
                return "Support | Healer";
            case Weapon.GOLDENSWORDAURA:
                return "Support | Damage";
            case Weapon.HEALTHAURA:
                return "Support | Health Points";

            case Weapon.UNDEAD:
                return "Spawner | Skelotton";
            case Weapon.BEEAURA:
                return "Spawner | Bee";
            // WHIRLWIND returns an empty label, as do SOULSPLODE, NONE and FIRECROSS through the
            // default.
            case Weapon.WHIRLWIND:
                return "";
            case Weapon.BALISTA_ARROW:
                return "Range | Huge Arrow";
            case Weapon.CANON:
                return "Range | Stone";
            case Weapon.BITE:
                return "Melee | Bite";
            case Weapon.DAGGER:
                return "Melee | Dagger";
            default:
                return "";
        }
    }

    /**
     * Recalculates the extras based on the upgrades
     * 
     * if no upgrade of a category is found the actual value is 0
     */
    public static FighterInfo GetFighterInfoWithUpgrades(FighterType fighterType, IEnumerable<UpgradeType> upgrades)
    {
        // A copy of the shared static instance for the type, so the extras set below stay with
        // this caller and no other holder sees them.
        FighterInfo fighterInfo = (FighterInfo)GetFighterInfo(fighterType).MemberwiseClone();

        // The clone carries over whatever extras its source held, so they are zeroed before
        // summing. With an empty upgrades sequence, every Get method then returns the plain table
        // value.
        fighterInfo.ResetExtras();

        // Entries are not de-duplicated, so a type listed twice adds its value twice. For example,
        // a Tank given Health2 twice ends at 55 plus two times Health2's value. The fighter's own
        // upgrades list is not consulted; only the passed sequence counts.
        foreach (UpgradeType upgradeType in upgrades)
        {
            // The info is fetched for every entry, even for upgrades that match none of the
            // branches below, such as Stun, Invisibility, FireBow1 or CriticalSword1. Those add
            // nothing to any stat here.
            UpgradeInfo upgrade = UpgradeInfo.GetUpgradeInfo(upgradeType);

            // The stat checks are separate ifs, not else-ifs, so one upgrade can feed several
            // stats with the same value. Killer1–3 add to armor, damage, health and lifesteal.
            // DefenseTowerKiller1–3 add to armor and damage.
            if (upgradeType.Equals(UpgradeType.Armor1) || upgradeType.Equals(UpgradeType.Armor2) || upgradeType.Equals(UpgradeType.Armor3)
                || upgradeType.Equals(UpgradeType.DefenseTowerKiller1) || upgradeType.Equals(UpgradeType.DefenseTowerKiller2) || upgradeType.Equals(UpgradeType.DefenseTowerKiller3)
                || upgradeType.Equals(UpgradeType.Killer1) || upgradeType.Equals(UpgradeType.Killer2) || upgradeType.Equals(UpgradeType.Killer3))
            {
                fighterInfo.extraArmor += upgrade.value;
            }

            // Nothing here ties an upgrade to the fighter's weapon. A Bow1 in the sequence would
            // raise a Swordman's damage just as much as an Archer's. Healing1 and GoldenSword also
            // land in damage.
            if (upgradeType.Equals(UpgradeType.FireDamage1) || upgradeType.Equals(UpgradeType.LightningDamage1)
                || upgradeType.Equals(UpgradeType.Sword1) || upgradeType.Equals(UpgradeType.Sword2) || upgradeType.Equals(UpgradeType.Sword3)
                || upgradeType.Equals(UpgradeType.Speer1) || upgradeType.Equals(UpgradeType.Speer2) || upgradeType.Equals(UpgradeType.Maze1) || upgradeType.Equals(UpgradeType.Bow1)
                || upgradeType.Equals(UpgradeType.Dagger1)
                || upgradeType.Equals(UpgradeType.DefenseTowerKiller1) || upgradeType.Equals(UpgradeType.DefenseTowerKiller2) || upgradeType.Equals(UpgradeType.DefenseTowerKiller3)
                || upgradeType.Equals(UpgradeType.Killer1) || upgradeType.Equals(UpgradeType.Killer2) || upgradeType.Equals(UpgradeType.Killer3)
                || upgradeType.Equals(UpgradeType.Bite1)
                || upgradeType.Equals(UpgradeType.GoldenSword)
                || upgradeType.Equals(UpgradeType.Healing1))
            {
                fighterInfo.extraDamage += upgrade.value;
            }

            // Health1 and WiseHeart count here, although no table entry lists either of them in
            // its upgrades.
            if (upgradeType.Equals(UpgradeType.Health1) || upgradeType.Equals(UpgradeType.Health2)
                || upgradeType.Equals(UpgradeType.Killer1) || upgradeType.Equals(UpgradeType.Killer2) || upgradeType.Equals(UpgradeType.Killer3)
                || upgradeType.Equals(UpgradeType.WiseHeart))
            {
                fighterInfo.extraHealth += upgrade.value;
            }

            // Only Lifesteal1 and the Killer upgrades raise lifesteal. Every table entry starts
            // lifesteal at 0, so the final value is purely the sum of these.
            if (upgradeType.Equals(UpgradeType.Lifesteal1)
                || upgradeType.Equals(UpgradeType.Killer1) || upgradeType.Equals(UpgradeType.Killer2) || upgradeType.Equals(UpgradeType.Killer3)
                )
            {
                fighterInfo.extraLifesteal += upgrade.value;
            }

            // Each of the four Hit upgrades adds its value to the hit multiplier. FillLayout
            // displays the result plus one for ranged and spawner weapons.
            if (upgradeType.Equals(UpgradeType.ArrowHit1) || upgradeType.Equals(UpgradeType.FirHit1) || upgradeType.Equals(UpgradeType.LightningHit1) || upgradeType.Equals(UpgradeType.SkelotonHit1))
            {
                fighterInfo.extraHitmultiplier += upgrade.value;
            }

            // Shoes is the only source of extra moving speed. Tank and Hunter are the entries that
            // list it.
            if (upgradeType.Equals(UpgradeType.Shoes))
            {
                fighterInfo.extraMovingSpeed += upgrade.value;
            }
        }

        return fighterInfo;
    }

    /// <summary>
    /// Zeroes all six extras and leaves the readonly base stats untouched. After this call, each
    /// Get method returns the table value.
    /// </summary>
    internal void ResetExtras()
    {
        extraArmor = 0;
        extraDamage = 0;
        extraHealth = 0;
        extraHitmultiplier = 0;
        extraLifesteal = 0;
        extraMovingSpeed = 0;
    }

    /// <summary>
    /// Returns the shared static instance itself, not a copy, so every caller for a type gets the
    /// same object. Callers that want upgrade bonuses go through GetFighterInfoWithUpgrades, which
    /// clones it.
    /// </summary>
    public static FighterInfo GetFighterInfo(FighterType type)
    {
        switch (type)
        {
            case FighterType.Balista: return BalistaInfo;
            case FighterType.Catapult: return CatapultInfo;
            case FighterType.Gargoyle: return GargoyleInfo;
            case FighterType.WarWolf: return WarwolfInfo;
            case FighterType.Skeloton: return SkeletonInfo;
            case FighterType.Rat: return RatInfo;
            case FighterType.Spider: return SpiderInfo;
            case FighterType.FireSpider: return FireSpiderInfo;

            case FighterType.Pikeman: return PikemanInfo;
            case FighterType.Swordman: return SwordsmanInfo;
            case FighterType.Archer: return ArcherInfo;
            case FighterType.Tank: return TankInfo;
            case FighterType.Kingsguard: return KingsguardInfo;

            case FighterType.Healer: return HealerInfo;
            case FighterType.FireMage: return FireMageInfo;
            case FighterType.ElectroMage: return ElectroMageInfo;
            case FighterType.UndeadMage: return UndeadMageInfo;

            case FighterType.Bat: return BatInfo;
            case FighterType.BloodyEye: return BloodyEyeInfo;
            case FighterType.Scorpion: return ScorpionInfo;
            case FighterType.SpiderCrap: return SpiderCrapInfo;
            case FighterType.Golem: return GolemInfo;
            case FighterType.Bee: return BeeInfo;
            case FighterType.Bug: return BugInfo;
            case FighterType.King: return KingInfo;
            case FighterType.Priest: return PriestInfo;
            case FighterType.Spirit: return SpiritInfo;
            case FighterType.BeePrincess: return BeePrincessInfo;
            case FighterType.Hunter: return DaggerInfo;
            case FighterType.FireRat: return FireRatInfo;

            case FighterType.FireBat: return FireBatInfo;

            case FighterType.DefenseTower: return DefenseTowerInfo;

            // Any type without a case falls back to the War Wolf entry instead of throwing an
            // exception.
            default: return WarwolfInfo;
        }
    }

    /// <summary>
    /// Fills a UI item from one FighterInfo by child component names. Texts named UnitHealth,
    /// UnitDamage, UnitArmor, UnitTitle and UnitCost get values, and images named FigtherImage,
    /// WeaponImage and ArmorImage get sprites. Children with any other name are left as they were.
    /// </summary>
    public static void FillLayout(GameObject item, FighterInfo fighterInfo)
    {
        // Unity's GetComponentsInChildren also includes the item's own components and, by default,
        // skips inactive children.
        foreach (Text text in item.GetComponentsInChildren<Text>())
        {
            if (text.name.Equals("UnitHealth"))
            {
                // The float is turned into text through its default ToString, so a health of 25
                // shows as "25".
                text.text = fighterInfo.GetHealth() + "";
            }
            else if(text.name.Equals("UnitDamage"))
            {
                // Spawner weapons show hit multiplier + 1 in place of damage. For example, the
                // Undead Mage, with multiplier 1, shows "2".
                if (fighterInfo.weaponType == Weapon.BEEAURA || fighterInfo.weaponType == Weapon.UNDEAD)
                    text.text = (fighterInfo.GetHitmultiplier()+1) + "";
                else
                    text.text = fighterInfo.GetDamage() + "";
            }
            else if (text.name.Equals("UnitArmor"))
            {
                // For BOW, FIRE and LIGHTNING the armor slot shows hit multiplier + 1 instead of
                // armor. An Archer with no upgrades shows "1". For other weapons, an armor of
                // exactly 0 hides the text rather than showing "0".
                if (fighterInfo.weaponType == Weapon.BOW || fighterInfo.weaponType == Weapon.FIRE || fighterInfo.weaponType == Weapon.LIGHTNING)
                    text.text = (fighterInfo.GetHitmultiplier()+1) + "";
                else if (fighterInfo.GetArmor() == 0)
                    text.enabled = false;
                else
                    text.text = fighterInfo.GetArmor() + "";
            }
            else if (text.name.Equals("UnitTitle"))
            {
                text.text = fighterInfo.title;
            }
            else if (text.name.Equals("UnitCost"))
            {
                text.text = fighterInfo.cost + "";
            }
        }

        foreach (Image image in item.GetComponentsInChildren<Image>())
        {
            if (image.name.Equals("FigtherImage"))
            {
                // LoadAll loads the whole sprite sheet on every call and indexes into it. An index
                // outside the sheet's sprite count throws IndexOutOfRangeException.
                image.sprite = Resources.LoadAll<Sprite>("Units/" + "preview")[fighterInfo.previewImageIndex];
            }
            else if (image.name.Equals("WeaponImage"))
            {
                image.sprite = Resources.LoadAll<Sprite>("Units/" + "items")[fighterInfo.weaponImageIndex];
            }
            else if (image.name.Equals("ArmorImage"))
            {
                // These branches mirror the armor text above: the three ranged weapons get their
                // own icon from Units/items in place of an armor icon.
                if (fighterInfo.weaponType == Weapon.FIRE)
                {
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[45];
                }
                else if (fighterInfo.weaponType == Weapon.BOW)
                {
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[43];
                }
                else if (fighterInfo.weaponType == Weapon.LIGHTNING)
                {
                    image.sprite = Resources.LoadAll<Sprite>("Units/items")[46];
                } else if (fighterInfo.GetArmor()==0)
                {
                    // Any other weapon with zero armor hides the image, matching the hidden armor
                    // text. When armor is nonzero, the image keeps whatever sprite it already had.
                    image.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns the 15 types in a fixed order, leaving out types such as Rat, Bat, Golem, Skeloton
    /// and DefenseTower. A new list is built on each call, so callers can change it without
    /// affecting later calls.
    /// </summary>
    public static IEnumerable<FighterType> GetAllFighters()
    {
        return new FighterType[]{ FighterType.Pikeman, FighterType.Swordman, FighterType.Archer, FighterType.Tank, FighterType.Kingsguard, FighterType.Healer, FighterType.FireMage, FighterType.ElectroMage, FighterType.UndeadMage, FighterType.King, FighterType.Priest, FighterType.BeePrincess, FighterType.Catapult, FighterType.Balista, FighterType.Hunter }.ToList();
    }

    /// <summary>
    /// Depends only on type, so upgrades and base stats have no effect. Only the listed types pay
    /// gold, from 1 to 6. Rat, FireRat and every unlisted type return 0.
    /// </summary>
    public int GetGold()
    {
        switch (type)
        {
            case FighterType.Bat: return 1;
            case FighterType.FireBat : return 1;
            case FighterType.BloodyEye: return 2;
            case FighterType.Scorpion: return 3;
            case FighterType.SpiderCrap: return 3;
            case FighterType.Golem: return 6;
            case FighterType.Rat: return 0;
            case FighterType.FireRat: return 0;
            case FighterType.Bee: return 1;
            case FighterType.Bug: return 1;
            default: return 0;
        }
    }
}
