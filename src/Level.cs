/// <summary>
/// The levels of the map. Saved as their number ("UnlockedLevels", "Enemy") and set as a number in
/// scenes. 0 is Spider1: a fresh install has no saved enemy and plays (Level)0 as the tutorial.
/// </summary>
public enum Level {
	Spider1 = 0,
	Human1 = 1,
	Spider2 = 2,
	Boss1 = 3,
	Confrontation1 = 4,
	Confrontation2 = 5,
	Human2 = 6,
	Farming1 = 7,
	Spider3 = 8,
	Warloard1 = 9,
	Human3 = 10,
	Spider4 = 11,
	Farming2 = 12,
	Warloard2 = 13,
	Human4 = 14,
	Boss2 = 15,
	TowerDefense1 = 16,
	TowerDefense2 = 17,
	Conquer1 = 18,
	Conquer2 = 19,
	Dota1 = 20,
	Dota2 = 21,
	MemoryGoron = 22
}
