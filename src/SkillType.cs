/// <summary>
/// The hero skills. Saved as their number ("UnlockedSkills", "HeroSkill_i") and set as a number in
/// scenes. 0 is a real skill: a skill array left at its default value holds Fire. None is no skill.
/// </summary>
public enum SkillType {
	Fire = 0,
	Heal = 1,
	Thunder = 2,
	Shield = 3,
	Sword = 4,
	Renew = 5,
	Skelotons = 6,
	Rat = 7,
	Bats = 8,
	BloodyEye = 9,
	Scorpion = 10,
	Crab = 11,
	None = 12
}
