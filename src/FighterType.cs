/// <summary>
/// Every kind of unit. Saved as its number ("UnlockedFigthers") and set as a number in scenes, so
/// the values must not change. None is the empty value: an empty platoo, no hunter target.
/// </summary>
public enum FighterType {
	None = 0,
	Balista = 1,
	Catapult = 2,
	Gargoyle = 3,
	WarWolf = 4,
	Skeloton = 5,
	Rat = 6,
	Spider = 7,
	FireSpider = 8,
	Pikeman = 9,
	Swordman = 10,
	Archer = 11,
	Tank = 12,
	Kingsguard = 13,
	Healer = 14,
	FireMage = 15,
	ElectroMage = 16,
	UndeadMage = 17,
	Bat = 18,
	BloodyEye = 19,
	Scorpion = 20,
	SpiderCrap = 21,
	Golem = 22,
	Bee = 23,
	Bug = 24,
	King = 25,
	Priest = 26,
	Spirit = 27,
	BeePrincess = 28,
	Hunter = 29,
	FireRat = 30,
	FireBat = 31,
	DefenseTower = 32
}
