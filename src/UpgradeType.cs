/// <summary>
/// Upgrades of fighters and defense towers: bought ones, the auras of king and priest, and the
/// killer ranks earned by kills. What each one gives is in UpgradeInfo.
/// </summary>
public enum UpgradeType {
	Sword1,
	Sword2,
	Sword3,
	Speer1,
	Speer2,
	Maze1,
	Bow1,
	Dagger1,
	Bite1,
	CriticalSword1,
	FireSword1,
	FireBow1,
	FireDamage1,
	FirHit1,
	LightningDamage1,
	LightningHit1,
	Stun,
	SkelotonHit1,
	ArrowHit1,
	Healing1,
	Armor1,
	Armor2,
	Armor3,
	Health1,
	Health2,
	Lifesteal1,
	Shoes,
	Invisibility,

	GoldenSword,
	WiseHeart,

	Killer1,
	Killer2,
	Killer3,

	DefenseArmor1,
	DefenseHealth1,
	DefenseDamage1,
	DefenseArrowHit1,
	DefenseFireHit1,
	DefenseLightningHit1,
	DefenseTowerKiller1,
	DefenseTowerKiller2,
	DefenseTowerKiller3
}
