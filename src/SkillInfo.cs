/*
 * Keeps a fixed table describing every skill: three tiered values, a display name and text, three
 * button images, a time value and an image index. GetSkillInfo hands out the shared table entry,
 * and GetValue and GetImage read one tier from it. GetFighterInfo maps the six spawning skills to
 * the fighter they create.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillInfo
{
	public readonly SkillType type;
	/// <summary>
	/// Each table entry has exactly three values and three images, so GetValue and GetImage accept
	/// indexes 0 to 2 only; any other index throws IndexOutOfRangeException.
	/// </summary>
	public readonly int[] values;
	public readonly string name;
	public readonly string description;
	public readonly string[] images;
	public readonly int time;
	/// <summary>
	/// Every spawning skill (Skelotons, Rat, Bats, BloodyEye, Scorpion, Crab) stores -1 here, and
	/// those are exactly the skills GetFighterInfo maps to a fighter.
	/// </summary>
	public readonly int imgIndex;

	// Here are informations about all skilltypes
	private static readonly Dictionary<SkillType, SkillInfo> skills = new Dictionary<SkillType, SkillInfo>() {
		{ SkillType.Fire, new SkillInfo(SkillType.Fire, new int[]{ 13, 18, 25 }, "Firetrap", "Cast x fire damage on your platoos to defend enemy attackers.", new string[]{ "button_fire_1", "button_fire_2", "button_fire_3" }, 40, 45) },
		{ SkillType.Heal, new SkillInfo(SkillType.Heal, new int[]{ 18, 24, 36 }, "Regenerate", "Regenerate x health for all allies on the battlefield.", new string[]{ "button_heal_1", "button_heal_2", "button_heal_3" }, 50, 4) },
		{ SkillType.Thunder, new SkillInfo(SkillType.Thunder, new int[]{ 3, 5, 8 }, "Lightning", "Cast a lightning bold with x damage on all enemies on the battlefield.", new string[]{ "button_thunder_1", "button_thunder_2", "button_thunder_3" }, 60, 46) },
		{ SkillType.Shield, new SkillInfo(SkillType.Shield, new int[]{ 3, 4, 6 }, "Shield", "Gives all allies x extra armor for 4 seconds.", new string[]{ "button_protect_1", "button_protect_2", "button_protect_3" }, 60, 2) },
		{ SkillType.Sword, new SkillInfo(SkillType.Sword, new int[]{ 5, 7, 9 }, "Damage", "Gives all allies x extra damage for 4 seconds.", new string[]{ "button_sword_1", "button_sword_2", "button_sword_3" }, 60, 11) },
		{ SkillType.Renew, new SkillInfo(SkillType.Renew, new int[]{ 1, 1, 1 }, "Restore", "Restore all other skills.", new string[]{ "button_renew_1", "button_renew_2", "button_renew_3" }, 210, 24) },
		{ SkillType.Skelotons, new SkillInfo(SkillType.Skelotons, new int[]{ 1, 1, 1 }, "Resurrection", "1 skeloton for each enemy", new string[]{ "button_skeleton_1", "button_skeleton_2", "button_skeleton_3" }, 60, -1) },
		{ SkillType.Rat, new SkillInfo(SkillType.Rat, new int[]{ 5, 7, 10 }, "Rat Plague", "x rats", new string[]{ "button_rat_1", "button_rat_2", "button_rat_3" }, 60, -1) }, 
        { SkillType.Bats, new SkillInfo(SkillType.Bats, new int[]{ 2, 4, 6 }, "Bats", "x Bats", new string[]{ "button_bat_1", "button_bat_2", "button_bat_3" }, 80, -1) }, 
        { SkillType.BloodyEye, new SkillInfo(SkillType.BloodyEye, new int[]{ 1, 2, 3 }, "Bloody Eye", "x Bloody Eye", new string[]{ "button_bloodyeye_1", "button_bloodyeye_2", "button_bloodyeye_3" }, 100, -1) },
		{ SkillType.Scorpion, new SkillInfo(SkillType.Scorpion, new int[]{ 1, 1, 1 }, "Scorpion", "x Scorpion", new string[]{ "button_scorpion_1", "button_scorpion_2", "button_scorpion_3" }, 150, -1) },
		{ SkillType.Crab, new SkillInfo(SkillType.Crab, new int[]{ 1, 1, 1 }, "Crab", "x Crap", new string[]{ "button_crap_1", "button_crap_2", "button_crap_3" }, 170, -1) }
	};

	public SkillInfo (SkillType ty, int[] v, string n, string d, string[] i, int t, int iInd)
	{
		type = ty;
		values = v;
		name = n;
		description = d;
		images = i;
		time = t;
		imgIndex = iInd;
	}

	/// <summary>
	/// Returns the shared entry from the static table rather than a copy. It throws
	/// KeyNotFoundException for any SkillType not listed, such as SkillType.None.
	/// </summary>
	public static SkillInfo GetSkillInfo(SkillType type){
		return skills [type];
	}
	
	/*
	 * Skills calling other methods to spawn units or give other buffs
	 */
	public FighterInfo GetFighterInfo(){
		// Each spawning skill maps to the fighter it creates; Crab maps to FighterType.SpiderCrap.
		if (type == SkillType.Skelotons) {
			return FighterInfo.GetFighterInfo (FighterType.Skeloton);
		}
		if (type == SkillType.Rat) {
			return FighterInfo.GetFighterInfo (FighterType.Rat);
		}
		if (type == SkillType.Bats) {
			return FighterInfo.GetFighterInfo (FighterType.Bat);
		}
		if (type == SkillType.BloodyEye) {
			return FighterInfo.GetFighterInfo (FighterType.BloodyEye);
		}
		if (type == SkillType.Scorpion) {
			return FighterInfo.GetFighterInfo (FighterType.Scorpion);
		}
		if (type == SkillType.Crab) {
			return FighterInfo.GetFighterInfo (FighterType.SpiderCrap);
		}
		// Fire, Heal, Thunder, Shield, Sword and Renew create no fighter, so callers get null for
		// them.
		return null;
	}
	
	// getter
    public string GetImage(int i)
    {
        // Example: GetImage(0) on the Fire entry returns "button_fire_1".
        return images[i];
    }

	// getter
    public int GetValue(int index)
    {
        // Example: GetSkillInfo(SkillType.Rat).GetValue(2) reads the third entry of { 5, 7, 10 }
        // and returns 10.
        return values[index];
    }
}
