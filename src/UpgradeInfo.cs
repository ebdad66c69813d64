/*
 * Holds a fixed table mapping each upgrade type to its value, cost, icon index and title. The
 * table is built once in a static dictionary and read through GetUpgradeInfo. Entries are never
 * changed after construction, so one shared instance per type serves every caller.
 */
using System.Collections.Generic;

/// <summary>
/// What an upgrade gives, its price in gold and its icon (index into Units/items). The value is
/// added to the stats that FighterInfo.GetFighterInfoWithUpgrades and DefenseTower.AddUpgrade pick
/// for the type; CriticalSword1 is a percent (every 4th hit doubled), FireSword1 and FireBow1 the
/// armor that a burn takes, Stun the seconds a stun lasts. Auras and killer ranks are not bought
/// and cost nothing.
/// </summary>
public class UpgradeInfo
{
	internal readonly UpgradeType type;
	/// <summary>
	/// A float, so Stun (1.5) and Shoes (0.1) fit; the other values are whole numbers.
	/// </summary>
	internal readonly float value;
	/// <summary>
	/// Within a family the cost rises with the tier: Sword1 to Sword3 cost 2, 3 and 4 for 1, 2 and
	/// 3 damage. Tower upgrades cost 4 to 6.
	/// </summary>
	internal readonly int cost;
	/// <summary>
	/// Icons are shared. The three Sword tiers and DefenseDamage1 all use 37; Dagger1 and
	/// Invisibility both use 54.
	/// </summary>
	internal readonly int resourceIndex;
	internal readonly string title;

	/// <summary>
	/// The collection initializer calls Add, so a repeated key throws ArgumentException and makes
	/// the class's static initialization fail. Each entry repeats its type as key and as first
	/// argument, and the two must match.
	/// </summary>
	private static readonly Dictionary<UpgradeType, UpgradeInfo> upgrades = new Dictionary<UpgradeType, UpgradeInfo>() {
		{ UpgradeType.Sword1, new UpgradeInfo(UpgradeType.Sword1, 1, 2, 37, "Damage") },
		{ UpgradeType.Sword2, new UpgradeInfo(UpgradeType.Sword2, 2, 3, 37, "Damage") },
		{ UpgradeType.Sword3, new UpgradeInfo(UpgradeType.Sword3, 3, 4, 37, "Damage") },
		{ UpgradeType.Speer1, new UpgradeInfo(UpgradeType.Speer1, 1, 2, 7, "Damage") },
		{ UpgradeType.Speer2, new UpgradeInfo(UpgradeType.Speer2, 2, 3, 7, "Damage") },
		{ UpgradeType.Maze1, new UpgradeInfo(UpgradeType.Maze1, 2, 3, 8, "Damage") },
		{ UpgradeType.Bow1, new UpgradeInfo(UpgradeType.Bow1, 2, 3, 13, "Damage") },
		{ UpgradeType.Dagger1, new UpgradeInfo(UpgradeType.Dagger1, 3, 3, 54, "Damage") },
		{ UpgradeType.Bite1, new UpgradeInfo(UpgradeType.Bite1, 1, 2, 53, "Damage") },
		{ UpgradeType.CriticalSword1, new UpgradeInfo(UpgradeType.CriticalSword1, 25, 4, 11, "Critical hit") },
		{ UpgradeType.FireSword1, new UpgradeInfo(UpgradeType.FireSword1, 3, 4, 23, "Burn") },
		{ UpgradeType.FireBow1, new UpgradeInfo(UpgradeType.FireBow1, 3, 4, 23, "Burn") },
		{ UpgradeType.FireDamage1, new UpgradeInfo(UpgradeType.FireDamage1, 1, 3, 23, "Damage") },
		{ UpgradeType.FirHit1, new UpgradeInfo(UpgradeType.FirHit1, 1, 4, 45, "Flames") },
		{ UpgradeType.LightningDamage1, new UpgradeInfo(UpgradeType.LightningDamage1, 1, 3, 21, "Damage") },
		{ UpgradeType.LightningHit1, new UpgradeInfo(UpgradeType.LightningHit1, 1, 4, 46, "Chain") },
		{ UpgradeType.Stun, new UpgradeInfo(UpgradeType.Stun, 1.5f, 5, 21, "Stun") },
		{ UpgradeType.SkelotonHit1, new UpgradeInfo(UpgradeType.SkelotonHit1, 1, 4, 44, "Skelotons") },
		{ UpgradeType.ArrowHit1, new UpgradeInfo(UpgradeType.ArrowHit1, 1, 4, 43, "Arrows") },
		{ UpgradeType.Healing1, new UpgradeInfo(UpgradeType.Healing1, 2, 3, 3, "Healing") },
		{ UpgradeType.Armor1, new UpgradeInfo(UpgradeType.Armor1, 1, 2, 1, "Armor") },
		{ UpgradeType.Armor2, new UpgradeInfo(UpgradeType.Armor2, 2, 3, 1, "Armor") },
		{ UpgradeType.Armor3, new UpgradeInfo(UpgradeType.Armor3, 3, 4, 1, "Armor") },
		{ UpgradeType.Health1, new UpgradeInfo(UpgradeType.Health1, 5, 2, 38, "Health") },
		{ UpgradeType.Health2, new UpgradeInfo(UpgradeType.Health2, 10, 3, 38, "Health") },
		{ UpgradeType.Lifesteal1, new UpgradeInfo(UpgradeType.Lifesteal1, 2, 4, 4, "Lifesteal") },
		{ UpgradeType.Shoes, new UpgradeInfo(UpgradeType.Shoes, 0.1f, 2, 6, "Speed") },
		{ UpgradeType.Invisibility, new UpgradeInfo(UpgradeType.Invisibility, 1, 4, 54, "Invisibility") },

		{ UpgradeType.GoldenSword, new UpgradeInfo(UpgradeType.GoldenSword, 2, 0, 49, "Golden Sword") },
		{ UpgradeType.WiseHeart, new UpgradeInfo(UpgradeType.WiseHeart, 5, 0, 48, "Wise Heart") },

		{ UpgradeType.Killer1, new UpgradeInfo(UpgradeType.Killer1, 1, 0, 40, "Killer") },
		{ UpgradeType.Killer2, new UpgradeInfo(UpgradeType.Killer2, 2, 0, 41, "Killer") },
		{ UpgradeType.Killer3, new UpgradeInfo(UpgradeType.Killer3, 3, 0, 42, "Killer") },

		{ UpgradeType.DefenseArmor1, new UpgradeInfo(UpgradeType.DefenseArmor1, 2, 4, 1, "Armor") },
		{ UpgradeType.DefenseHealth1, new UpgradeInfo(UpgradeType.DefenseHealth1, 100, 4, 38, "Health") },
		{ UpgradeType.DefenseDamage1, new UpgradeInfo(UpgradeType.DefenseDamage1, 3, 4, 37, "Damage") },
		{ UpgradeType.DefenseArrowHit1, new UpgradeInfo(UpgradeType.DefenseArrowHit1, 1, 5, 43, "Arrows") },
		{ UpgradeType.DefenseFireHit1, new UpgradeInfo(UpgradeType.DefenseFireHit1, 3, 6, 45, "Flames") },
		{ UpgradeType.DefenseLightningHit1, new UpgradeInfo(UpgradeType.DefenseLightningHit1, 3, 6, 46, "Chain") },
		{ UpgradeType.DefenseTowerKiller1, new UpgradeInfo(UpgradeType.DefenseTowerKiller1, 1, 0, 40, "Killer") },
		{ UpgradeType.DefenseTowerKiller2, new UpgradeInfo(UpgradeType.DefenseTowerKiller2, 2, 0, 41, "Killer") },
		{ UpgradeType.DefenseTowerKiller3, new UpgradeInfo(UpgradeType.DefenseTowerKiller3, 3, 0, 42, "Killer") }
	};

	/// <summary>
	/// An instance made with this constructor outside the table is not reachable through
	/// GetUpgradeInfo.
	/// </summary>
	public UpgradeInfo(UpgradeType ty, float v, int c, int r, string t)
	{
		type = ty;
		value = v;
		cost = c;
		resourceIndex = r;
		title = t;
	}

	/// <summary>
	/// A type missing from the table throws KeyNotFoundException. Repeated calls for the same type
	/// return the same instance.
	/// </summary>
	public static UpgradeInfo GetUpgradeInfo(UpgradeType t)
	{
		return upgrades[t];
	}
}
