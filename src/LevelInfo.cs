/*
 * Describes one campaign level: its hero, rewards, stats, fighter and skill lists, plus the camera
 * and hero placement used to set up the map. GetLevelInfo is the single factory that builds a
 * LevelInfo from a Level value through a fixed table. The Is predicates sort the Level into a
 * category by pairs of enum values, and the other methods branch on those predicates. Each has a
 * fallback for levels that match none of them, which the text methods treat as human levels.
 * Placements outside the fixed cases follow GameScript.PLAYER_TEAM, so both heroes swap ends when
 * the player is on team 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
 * Level information. Contains hero level.
 */

public class LevelInfo
{
    /// <summary>
    /// Numbering does not follow the case order in GetLevelInfo: Confrontation2 is 21 while its
    /// neighbours are 4 and 5, and the default case reuses 0 together with Spider1.
    /// </summary>
    public readonly int id;
    public readonly Level lvl;
    public readonly int reward;
	public readonly SkillType skillreward;
	public readonly FighterType unitReward;
	/// <summary>
	/// Besides naming the level's hero, it decides the small x offset in GetEnemyHeroPosition,
	/// which applies to Disciple and Gnu.
	/// </summary>
	public readonly HeroMenu.Hero type;
    public readonly int health;
    public readonly int damage;
    public readonly int regen;
    public readonly List<FighterType> figthers;
	public readonly List<SkillType> skills;

    /// <summary>
    /// Arguments come in the order id, hero, level, reward, health, damage, regen, fighters,
    /// skills, skill reward, unit reward. ToList copies both arrays into new lists, so later
    /// changes to the arrays passed in do not reach this object.
    /// </summary>
    public LevelInfo(int i, HeroMenu.Hero hero, Level l, int rew, int h, int d, int r, FighterType[] fi, SkillType[] sk, SkillType sr, FighterType ur){
        id = i;
        lvl = l;
        reward = rew;
        health = h;
        damage = d;
        regen = r;
        figthers = fi.ToList();
		skills = sk.ToList ();
		type = hero;
		skillreward = sr;
		unitReward = ur;
    }

	/*
	 * Check level type by enum
	 */
	public bool IsConfrontation(){
		return lvl == Level.Confrontation1 || lvl == Level.Confrontation2;
	}

	public bool IsFarmingLevel(){
		return lvl == Level.Farming1 || lvl == Level.Farming2;
	}

	public bool IsBossLevel(){
		return lvl == Level.Boss1 || lvl == Level.Boss2;
	}

	public bool IsWarlordLevel(){
		return lvl == Level.Warloard1 || lvl == Level.Warloard2;
	}

	public bool IsTowerDefense(){
		return lvl == Level.TowerDefense1 || lvl == Level.TowerDefense2;
	}

	public bool IsConquerLevel(){
		return lvl == Level.Conquer1 || lvl == Level.Conquer2;
	}

	/// <summary>
	/// Covers four Level values, while each other predicate covers two. No predicate here covers
	/// the Human levels, so they fall through to every fallback below.
	/// </summary>
	public bool IsBrute(){
		return lvl == Level.Spider1 || lvl == Level.Spider2 || lvl == Level.Spider3 || lvl == Level.Spider4;
	}

	public bool IsDota(){
		return lvl == Level.Dota1 || lvl == Level.Dota2;
	}

	/// <summary>
	/// Builds a fresh LevelInfo on every call, so callers never share an instance. Every listed
	/// level gives a reward of 100 and only the default gives 0. Each level sets a skill reward, a
	/// unit reward, both, or neither, using SkillType.None and FighterType.None for an empty slot.
	/// </summary>
	public static LevelInfo GetLevelInfo(Level type){
		switch (type) {
		case Level.Spider1:
			return new LevelInfo (0, HeroMenu.Hero.Gnu, type, 100, 800, 8, 1, new FighterType[]{FighterType.Spider}, new SkillType[]{ SkillType.Heal }, SkillType.Heal, FighterType.Healer);
		case Level.Human1:
			return new LevelInfo (1, HeroMenu.Hero.Disciple, type, 100, 1000, 6, 1, new FighterType[] {FighterType.Archer, FighterType.Pikeman, FighterType.Swordman }, new SkillType[1], SkillType.Thunder, FighterType.Tank);
		case Level.Spider2:
			return new LevelInfo (2, HeroMenu.Hero.Gnu, type, 100, 1500, 10, 2, new FighterType[] { FighterType.Spider, FighterType.FireSpider }, new SkillType[]{ SkillType.Shield, SkillType.Fire }, SkillType.Fire, FighterType.None);
		case Level.Boss1:
			return new LevelInfo (3, HeroMenu.Hero.Dragon, type, 100, 2000, 12, 1, new FighterType[]{ FighterType.Swordman, FighterType.Kingsguard, FighterType.Archer, FighterType.FireMage, FighterType.Healer }, new SkillType[]{ SkillType.Heal }, SkillType.None, FighterType.Hunter);
		case Level.Confrontation1:
			return new LevelInfo (4, HeroMenu.Hero.Disciple, type, 100, 1000, 14, 3, new FighterType[]{ FighterType.Pikeman, FighterType.Swordman, FighterType.Archer }, new SkillType[]{ SkillType.Shield, SkillType.Heal, SkillType.Bats }, SkillType.None, FighterType.FireMage);
		case Level.Confrontation2:
			return new LevelInfo (21, HeroMenu.Hero.Disciple, type, 100, 2000, 14, 6, new FighterType[]{ FighterType.Pikeman, FighterType.Swordman, FighterType.Archer, FighterType.Healer, FighterType.ElectroMage }, new SkillType[]{ SkillType.Shield, SkillType.Bats, SkillType.Scorpion }, SkillType.None, FighterType.Priest);
		case Level.Human2:
			return new LevelInfo (5, HeroMenu.Hero.Disciple, type, 100, 2000, 12, 3, new FighterType[]{ FighterType.Swordman, FighterType.Tank, FighterType.UndeadMage, FighterType.FireMage }, new SkillType[]{ SkillType.Heal, SkillType.Skelotons }, SkillType.None, FighterType.Kingsguard);
		case Level.Farming1:
			return new LevelInfo (6, HeroMenu.Hero.Minion, type, 100, 800, 8, 1, new FighterType[]{ FighterType.Bat, FighterType.BloodyEye, FighterType.SpiderCrap, FighterType.Scorpion, FighterType.Golem, }, new SkillType[]{ SkillType.Heal }, SkillType.None, FighterType.King);
		case Level.Spider3:
			return new LevelInfo (7, HeroMenu.Hero.Gnu, type, 100, 2000, 14, 4, new FighterType[]{ FighterType.Spider, FighterType.FireSpider, FighterType.Bat }, new SkillType[]{ SkillType.Shield, SkillType.Heal, SkillType.Rat }, SkillType.Rat, FighterType.None);
		case Level.Warloard1:
			return new LevelInfo (8, HeroMenu.Hero.Mage, type, 100, 2000, 12, 3, new FighterType[]{ FighterType.Pikeman, FighterType.Swordman, FighterType.Archer, FighterType.ElectroMage, FighterType.Healer }, new SkillType[]{ SkillType.Shield, SkillType.Bats }, SkillType.Skelotons, FighterType.None);
		case Level.Human3:
			return new LevelInfo (9, HeroMenu.Hero.Disciple, type, 100, 3000, 16, 6, new FighterType[]{ FighterType.Swordman, FighterType.Kingsguard, FighterType.UndeadMage, FighterType.FireMage, FighterType.Healer }, new SkillType[]{ SkillType.Fire, SkillType.Thunder, SkillType.BloodyEye }, SkillType.BloodyEye, FighterType.None);
		case Level.Spider4:
			return new LevelInfo (10, HeroMenu.Hero.Gnu, type, 100, 3000, 16, 10, new FighterType[]{ FighterType.FireSpider, FighterType.Bug, FighterType.Scorpion, FighterType.Golem }, new SkillType[]{ SkillType.Shield, SkillType.Sword, SkillType.Scorpion }, SkillType.None, FighterType.ElectroMage);
		case Level.Farming2:
			return new LevelInfo (11, HeroMenu.Hero.Minion, type, 100, 1200, 12, 1, new FighterType[]{ FighterType.Bat, FighterType.BloodyEye, FighterType.SpiderCrap, FighterType.Scorpion, FighterType.Golem }, new SkillType[]{ SkillType.Heal }, SkillType.None, FighterType.Catapult);
		case Level.Warloard2:
			return new LevelInfo (12, HeroMenu.Hero.Mage, type, 100, 2000, 12, 3, new FighterType[]{ FighterType.Swordman, FighterType.Kingsguard, FighterType.Archer, FighterType.FireMage, FighterType.Healer }, new SkillType[]{ SkillType.Shield, SkillType.Bats, SkillType.BloodyEye, SkillType.Scorpion }, SkillType.None, FighterType.UndeadMage);
		case Level.Human4:
			return new LevelInfo (13, HeroMenu.Hero.Disciple, type, 100, 3000, 16, 10, new FighterType[]{ FighterType.Swordman, FighterType.Kingsguard, FighterType.Archer, FighterType.FireMage, FighterType.Healer }, new SkillType[]{ SkillType.Heal, SkillType.Thunder, SkillType.Bats, SkillType.Crab }, SkillType.Crab, FighterType.None);
		case Level.Boss2:
			return new LevelInfo (14, HeroMenu.Hero.Dragon, type, 100, 3000, 12, 3, new FighterType[]{ FighterType.Swordman, FighterType.Kingsguard, FighterType.Archer, FighterType.FireMage, FighterType.Healer }, new SkillType[]{ SkillType.Shield, SkillType.Thunder, SkillType.Scorpion, SkillType.Bats }, SkillType.None, FighterType.Balista);
		case Level.TowerDefense1:
			// Tower defense levels pass health 10 here and 1 in the next case, far below the 800
			// to 4000 of the other listed levels.
			return new LevelInfo (15, HeroMenu.Hero.Statue, type, 100, 10, 12, 3, new FighterType[]{ FighterType.Rat, FighterType.Bat, FighterType.BloodyEye, FighterType.SpiderCrap, FighterType.Scorpion, FighterType.Golem}, new SkillType[]{ SkillType.Heal }, SkillType.None, FighterType.BeePrincess);
		case Level.TowerDefense2:
			return new LevelInfo (16, HeroMenu.Hero.Statue, type, 100, 1, 12, 3, new FighterType[]{ FighterType.Rat, FighterType.Bat, FighterType.BloodyEye, FighterType.SpiderCrap, FighterType.Scorpion, FighterType.Golem}, new SkillType[]{ SkillType.Heal, SkillType.Rat, SkillType.Bats, SkillType.BloodyEye, SkillType.Crab }, SkillType.Scorpion, FighterType.None);
		case Level.Conquer1:
			return new LevelInfo (17, HeroMenu.Hero.Confusion, type, 100, 2000, 12, 3, new FighterType[]{ FighterType.Swordman, FighterType.Healer, FighterType.Archer, FighterType.Kingsguard }, new SkillType[]{SkillType.Heal, SkillType.Rat}, SkillType.Bats, FighterType.None);
		case Level.Conquer2:
			return new LevelInfo (18, HeroMenu.Hero.Confusion, type, 100, 3000, 12, 5, new FighterType[]{ FighterType.Swordman, FighterType.Healer, FighterType.Archer, FighterType.Kingsguard }, new SkillType[]{SkillType.Shield, SkillType.BloodyEye, SkillType.Crab, SkillType.Scorpion}, SkillType.Renew, FighterType.None);
		case Level.Dota1:
			return new LevelInfo (19, HeroMenu.Hero.Dota, type, 100, 3000, 12, 5, new FighterType[]{ FighterType.Swordman, FighterType.Healer, FighterType.Archer, FighterType.Kingsguard }, new SkillType[]{SkillType.Shield, SkillType.BloodyEye, SkillType.Crab, SkillType.Scorpion}, SkillType.None, FighterType.None);
		case Level.Dota2:
			return new LevelInfo (20, HeroMenu.Hero.Dota, type, 100, 4000, 12, 5, new FighterType[]{ FighterType.Swordman, FighterType.Healer, FighterType.Archer, FighterType.Kingsguard }, new SkillType[]{SkillType.Shield, SkillType.BloodyEye, SkillType.Crab, SkillType.Scorpion}, SkillType.None, FighterType.None);
		// Any Level without a case gets zero stats, empty lists, Gnu as hero and id 0. That is the
		// same id as Spider1, so callers cannot tell the two apart by id. lvl still holds the
		// requested value, so the predicates and text methods still see it.
		default: 
			return new LevelInfo (0, HeroMenu.Hero.Gnu, type, 0, 0, 0, 0, new FighterType[]{ }, new SkillType[]{ }, SkillType.None, FighterType.None);
		}
	}

	/// <summary>
	/// The tower defense value is larger, in step with its wider vertical camera range of -7.5 to
	/// 5.5 against -5 to 5 elsewhere.
	/// </summary>
	public float GetOrtograpicSize(){
		if (IsTowerDefense ()) {
			return 4.25f;
		}
		return 2.5f;
	}

	/// <summary>
	/// Tower defense ignores the team and starts at y 1.25. Otherwise team 0 starts at y -1.5, near
	/// its hero at -3, and any other team at 1.5, near its hero at 2.8.
	/// </summary>
	public Vector3 GetStartPosition(){
		if (IsTowerDefense ()) {
			return new Vector3 (0, 1.25f, -10);
		}
		return new Vector3(0, GameScript.PLAYER_TEAM == 0 ? -1.5f : 1.5f, -10);
	}

	/// <summary>
	/// Spider1 counts as the tutorial only until Healer appears among the unlocked fighters.
	/// Spider1 itself lists Healer as its unit reward.
	/// </summary>
	public bool IsTutorial(){
		return lvl == Level.Spider1 && !UserSettings.GetUnlockedFighters ().Contains (FighterType.Healer);
	}

	/// <summary>
	/// The categories never overlap, so the order of checks matters only for the last line: Human1
	/// to Human4 and any Level without a case match no predicate and get the human text.
	/// </summary>
	public string GetDescription(){
		if (IsTowerDefense ()) {
			return "Build Archer/Electro Mages and Fire Mages alongside the enemies path. For each enemy unit that doesn't die you lose a life. You get extra lives for surviving friendly units spawned by skills.";
		}
		if (IsConfrontation ()) {
			return "Build units in a row to strategically defeat the enemy hero. You have no farm.";
		}
		if (IsWarlordLevel ()) {
			return "Build units to destroy the enemies defense towers and hero. Both player have 2 defense towers and 2 farms.";
		}
		if (IsBossLevel ()) {
			return "Build units to destroy the enemies hero. You have 2 defense towers and 1 farm.";
		}
		if (IsFarmingLevel ()) {
			return "Clear all farms and kill the enemies hero within the maximum number of rounds.";
		}
		if (IsBrute ()) {
			return "Build units to destroy the brute enemy hero. You have 1 farm.";
		}
		if (IsConquerLevel ()) {
			return "Build units to destroy the brute enemy hero. This Level has 3 stages, try to finish each stages as quick as possible. No farm.";
		}
		if (IsDota ()) {
			return "Build units on 3 lanes to destroy the enemy hero. There are 2 farms on the map you have to fight for.";
		}
		return "Build units to destroy the human enemy hero. You have 1 farm.";
	}

	/// <summary>
	/// Only the two farming and two tower defense levels have their own requirement; every other
	/// Level gets the default text.
	/// </summary>
	public string GetTrophyRequirements(){
		switch (lvl) {
		case Level.Farming1:
			return "Max 6 rounds";
		case Level.Farming2:
			return "Max 7 rounds";
		case Level.TowerDefense1:
			return "Win with at least 10 Lifes left";
		case Level.TowerDefense2:
			return "Win with at least 2 Lifes left";
		}
		return "Win all rounds";
	}

	/// <summary>
	/// Same fallback as GetDescription: a Level matching no predicate is titled Human.
	/// </summary>
	public string GetTitle(){
		if (IsBossLevel ()) {
			return "General";
		}
		if (IsFarmingLevel ()) {
			return "Farming";
		}
		if (IsTowerDefense ()) {
			return "Tower Defense";
		}
		if (IsWarlordLevel ()) {
			return "Warlord";
		}
		if (IsConfrontation ()) {
			return "Confrontation";
		}
		if (IsConquerLevel ()) {
			return "Conquer";
		}
		if (IsBrute ()) {
			return "Brute";
		}
		if (IsDota ()) {
			return "DOTA";
		}
		return "Human";
	}

	/// <summary>
	/// Example: a Dota level lets the camera run from y -5 up to 9, and a tower defense level from
	/// -7.5 up to 5.5. Levels outside tower defense, conquer and Dota run from -5 to 5.
	/// </summary>
	public float GetCameraMaxY(){
		if (IsTowerDefense ()) {
			return 5.5f;
		}
		if (IsConquerLevel ()) {
			return 7.9f;
		}
		if (IsDota ()) {
			return 9;
		}
		return 5;
	}

	public float GetCameraMinY(){
		if (IsTowerDefense ()) {
            return -7.5f;
		}
		return -5; 
	}

	/// <summary>
	/// Conquer and tower defense use fixed spots. Otherwise team 0 sits low at y -3 and any other
	/// team high at y 2.8, the mirror of GetEnemyHeroPosition.
	/// </summary>
	public Vector3 GetPlayerHeroPosition(){
		if (IsConquerLevel ()) {
			return new Vector3(0, -3f, 0);
		}
		if (IsTowerDefense ()) {
			return new Vector3 (0, -6.05f, 0);
		}
		return new Vector3(0, GameScript.PLAYER_TEAM == 0 ? -3f : 2.8f, 0);
	}

	public Vector3 GetEnemyHeroPosition(){
		if (IsConquerLevel ()) {
			return new Vector3 (1.46f, 6.66f, 0);
		}
		if (IsDota ()) {
			return new Vector3 (0, 7.23f, 0);
		}
		// Example: Spider1 has hero Gnu, so with PLAYER_TEAM 0 the enemy hero sits at (0.07, 2.8,
		// 0), and with team 1 it moves to (0.07, -3, 0).
		float x = type == HeroMenu.Hero.Disciple || type == HeroMenu.Hero.Gnu ? 0.07f : 0;
		float y = GameScript.PLAYER_TEAM == 0 ? 2.8f: -3f;
		return new Vector3(x, y, 0);
	}
	
	/// <summary>
	/// Dota gets 7 and every other level 5; Dota is also the level with the highest GetCameraMaxY.
	/// </summary>
	public float GetCameraMaxX(){
		return IsDota() ? 7 : 5f;
	}
}
