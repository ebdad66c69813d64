/*
 * A stationary tower unit that targets the nearest enemy, shoots arrows on a cooldown, and adds
 * extra arrows, flame rings and lightning according to multipliers derived from its upgrades. The
 * upgrades list drives damage, armor, max health and the three multipliers: AddUpgrade rebuilds
 * them from base values each time. Kills reported through IncreaseKill grant tiered killer
 * upgrades at 10, 30 and 100 and fill the skill bar. On death the tower leaves the InstanceManager
 * lists and a Platoo is spawned at its position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseTower : Unit
{
	
	private float lastAttack = 0;
	private Unit target;
	private float lastClosestCheck = 0;
	internal readonly List<UpgradeType> upgrades = new List<UpgradeType>();
	private SpriteRenderer healthbar;
	private SpriteRenderer skillbar;
	internal int kills = 0;
	internal float arrowHitMultiplier = 0f;
	internal float fireHitMultiplier = 2f;
	internal int lightningHitMultiplier = 5;
	private Unit closestEnemy = null;
	private float closestDistance = 10000;
	internal HealthUpdate uiUpdateHealth;
	internal readonly List<UpgradeType> AvailableUpgrades = new List<UpgradeType>()
	{
			UpgradeType.DefenseArmor1,
			UpgradeType.DefenseHealth1,
			UpgradeType.DefenseDamage1,
			UpgradeType.DefenseArrowHit1,
			UpgradeType.DefenseFireHit1,
			UpgradeType.DefenseLightningHit1
	}; 

	// Use this for initialization
	void Start()
	{
		// These base stats must match the reset values in AddUpgrade, which recomputes everything
		// from them.
		damage = 6;
		armor = 2;
		fireHitMultiplier = 0;
		lightningHitMultiplier = 0;
		arrowHitMultiplier = 0;
		attackDistance = 1.4f;
		health = maxHealth = 350;
		attackSpeed = 2;
		instances = GameObject.Find("InstanceManager").GetComponent<InstanceManager>();
		// Child 0 is the health bar and child 2 the skill bar; child 1 holds the upgrade icon
		// slots used by AddUpgrade.
		healthbar = unitTransform.GetChild(0).GetComponent<SpriteRenderer>();
		skillbar = unitTransform.GetChild(2).GetComponent<SpriteRenderer>();
		UpdateSkillprogressbar();
		if (team == GameScript.ENEMY_TEAM)
		{
			StartCoroutine(ChangeHealthbarSprite());
		}
	}

	void Update()
	{
		if (!IsAwake()) {
			return;
		}
		lastClosestCheck += Time.deltaTime;
		lastAttack += Time.deltaTime;
		if (target && lastAttack >= attackSpeed)
		{
			// When the target's reach exceeds the tower's, the distance is shortened by the
			// difference so out-ranging units can still be hit. For example, with range 1.4,
			// target reach 2.0 and distance 1.9, the adjusted distance is 1.3, so the tower fires.
			float d = Vector2.Distance(unitTransform.position, target.unitTransform.position);
			if (target.attackDistance + target.attackDistanceExtra > attackDistance)
			{
				d -= (target.attackDistance + target.attackDistanceExtra) - attackDistance;
			}
			if (d <= attackDistance)
			{
				// The cooldown resets only on a shot, so a ready tower fires on the first frame a
				// target comes in range.
				lastAttack = 0;
				StartCoroutine(Attack());
			}
		}
		// Rescans when there is no target or once lastClosestCheck exceeds 2.
		if (!target || lastClosestCheck > 2)
		{
			closestEnemy = null;
			closestDistance = 10000;
			foreach (Unit u in instances.units)
			{
				if (u.team != team)
				{
					float dist = Vector2.Distance(unitTransform.position, u.unitTransform.position);
					// The first enemy found is always accepted, so the 10000 start value does not
					// cap the search radius.
					if (!closestEnemy || (dist < closestDistance))
					{
						closestDistance = dist;
						closestEnemy = u;
					}
				}
			}
			// Becomes null when no enemy units exist, which stops attacks until one appears.
			target = closestEnemy;
		}
	}

	private IEnumerator ChangeHealthbarSprite()
	{
		yield return new WaitForEndOfFrame();
		healthbar.sprite = Resources.Load<Sprite>("UI/bar_red_top");
	}

	private IEnumerator Attack()
	{
		if (target)
		{
			Arrow.GetInstance(this, target, damage);
			instances.PlayArrowSound();
			// Each other enemy in adjusted range gets one extra arrow until the multiplier is used
			// up; unlike Update, attackDistanceExtra is not counted here.
			float arrowMultipler = arrowHitMultiplier;
			if (arrowMultipler > 0)
			{
				foreach (Unit u in instances.units)
				{
					if (u.team != team && u != target)
					{
						float d = Vector2.Distance(unitTransform.position, u.unitTransform.position);
						if (u.attackDistance > attackDistance)
						{
							d -= (u.attackDistance) - attackDistance;
						}
						if (d <= attackDistance)
						{
							Arrow.GetInstance(this, u, damage);
							arrowMultipler--;
							if (arrowMultipler <= 0)
							{
								break;
							}
						}
					}
				}
			}
			// Flames are placed in rings of up to five around the target, each ring 0.2 further
			// out. With a multiplier of 7, ring 1 gets 5 flames 72 degrees apart at radius 0.2,
			// and ring 2 gets 2 flames at 0 and 180 degrees at radius 0.4.
			int ring = 1;
			float flamesLeft = fireHitMultiplier;
			while (flamesLeft > 0)
			{
				float amountOfFlames = flamesLeft;
				if (amountOfFlames > 5)
				{
					amountOfFlames = 5;
				}
				flamesLeft -= 5;
				for (int i = 0; i < amountOfFlames; i++)
				{
					float angle = (360 / amountOfFlames) * (i);
					float offsetX = (Mathf.Cos(angle * Mathf.Deg2Rad)) * (0.2f * ring);
					float offsetY = (Mathf.Sin(angle * Mathf.Deg2Rad)) * (0.2f * ring);
					FlameScript.GetInstance(instances, this, damage, (target.unitTransform.position + new Vector3(offsetX,offsetY)), 0.1f);
				}
				ring++;
			}
			if (fireHitMultiplier > 0)
			{
				Burn.GetInstance(3, target.unitTransform, target);
				instances.PlayFireSound();
			}
			if (lightningHitMultiplier > 0)
			{
				// Bolt strength is the lightning multiplier, and owning the Stun upgrade makes it
				// stun.
				LightingBoltScript.GetInstance(this, instances, damage, team, lightningHitMultiplier, upgrades.Contains(UpgradeType.Stun), unitTransform.position, target, new List<string>());
			}
		}
		yield return null;
	}

	/// <summary>
	/// Returns the next kill milestone, or 0 once 100 kills are reached.
	/// </summary>
	public int GetNextHeroUpgradeKills()
	{
		if (kills < 10)
		{
			return 10;
		}
		else if (kills < 30)
		{
			return 30;
		}
		else if (kills < 100)
		{
			return 100;
		}
		return 0;
	}

	private void UpdateSkillprogressbar()
	{
		float progress = 0;
		if (GetNextHeroUpgradeKills() > 0)
		{
			// Progress is total kills over the next milestone: 15 kills gives 15/30 = 0.5, a bar
			// width of 1. Past 100 kills the bar is empty.
			progress = (float)kills / (float)GetNextHeroUpgradeKills();
		}
		skillbar.size = new Vector2(progress * 2, 0.4f);
	}

	private void IncreaseKills()
	{
		kills++;
		// Equality tests make each tier fire once, since kills only rise by one per call.
		if (kills == 10)
		{
			AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseTowerKiller1));
			if (team == GameScript.PLAYER_TEAM) {
				Notification.ShowUpgradeNotification(UpgradeType.DefenseTowerKiller1, FighterType.DefenseTower);
			}
		}
		if (kills == 30)
		{
			// The previous tier is removed first so killer bonuses replace rather than stack.
			upgrades.Remove(UpgradeType.DefenseTowerKiller1);
			AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseTowerKiller2));
			if (team == GameScript.PLAYER_TEAM) {
				Notification.ShowUpgradeNotification(UpgradeType.DefenseTowerKiller2, FighterType.DefenseTower);
			}
		}
		if (kills == 100)
		{
			upgrades.Remove(UpgradeType.DefenseTowerKiller2);
			AddUpgrade(UpgradeInfo.GetUpgradeInfo(UpgradeType.DefenseTowerKiller3));
			if (team == GameScript.PLAYER_TEAM) {
				Notification.ShowUpgradeNotification(UpgradeType.DefenseTowerKiller3, FighterType.DefenseTower);
			}
		}
		UpdateSkillprogressbar();
	}

	private void CloseInfoDialog()
	{
		// The dialog is destroyed only when uiUpdateHealth is assigned.
		if (uiUpdateHealth)
		{
			Destroy(GameObject.Find("FighterUpgradeDialog(Clone)"));
		}
	}

	public override void UpdateHealthbar() 
	{
		base.UpdateHealthbar();
		// Full health gives a width of 2.
		healthbar.size = new Vector2((health / maxHealth) * 2, 0.4f);
		uiUpdateHealth?.UpdateHealth((int)health);
	}

	public override void Kill(int t)
	{
		base.Kill(t);
		StartCoroutine(Die());
		CloseInfoDialog();
	}

	public override void IncreaseKill()
	{
		base.IncreaseKill();
		IncreaseKills();
	}

	private IEnumerator Die()
	{
		// Destroy is deferred by Unity until the end of the frame, so the following steps can
		// still read unitTransform.
		CorpseScript.GetInstance(unitTransform);
		Destroy(GetComponent<Rigidbody2D>());
		Destroy(gameObject);
		instances.defenseTowers.Remove(this);
		instances.units.Remove(this);
		GameObject platooObject = Instantiate(Resources.Load("Prefabs/Platoo")) as GameObject;
		platooObject.transform.position = new Vector3(unitTransform.position.x, unitTransform.position.y, 0);
		Platoo platoo = platooObject.GetComponent<Platoo>();
		// The flag depends on whether the current enemy level is a farming or warlord level.
		platoo.isMidLane = SpawnSkillMidLane();
		platoo.team = team;
		instances.platoos.Add(platoo);
		GetComponent<StageTrigger>()?.Finish();
		instances.PlayCollapseSound();
		yield return null;
	}

	// Do not spawn artifact skill for midlane in these levels
	private static bool SpawnSkillMidLane()
	{
		LevelInfo info = LevelInfo.GetLevelInfo(UserSettings.GetEnemy());
		return !info.IsFarmingLevel() && !info.IsWarlordLevel();
	}
	
	/// <summary>
	/// Stats are rebuilt from base values over the whole list, so duplicate upgrades each add their
	/// value again. Killer tiers add their value to both damage and armor.
	/// </summary>
	public void AddUpgrade(UpgradeInfo i) {
		upgrades.Add(i.type);
		damage = 6;
		armor = 2;
		fireHitMultiplier = 0;
		arrowHitMultiplier = 0f;
		lightningHitMultiplier = 0;
		maxHealth = 350;
		foreach (UpgradeType ut in upgrades) {
			UpgradeInfo ui = UpgradeInfo.GetUpgradeInfo(ut);
			if (ut.Equals(UpgradeType.DefenseArrowHit1)) {
				arrowHitMultiplier += ui.value;
			} else if (ut.Equals(UpgradeType.DefenseFireHit1)) {
				fireHitMultiplier += ui.value;
			} else if (ut.Equals(UpgradeType.DefenseLightningHit1)) {
				lightningHitMultiplier += (int)ui.value;
			} else if (ut.Equals(UpgradeType.DefenseDamage1)) {
				damage += ui.value;
			} else if (ut.Equals(UpgradeType.DefenseArmor1)) {
				armor += ui.value;
			} else if (ut.Equals(UpgradeType.DefenseHealth1)) {
				maxHealth += ui.value;
			} else if (ut.Equals(UpgradeType.DefenseTowerKiller1) || ut.Equals(UpgradeType.DefenseTowerKiller2) || ut.Equals(UpgradeType.DefenseTowerKiller3)) {
				damage += ui.value;
				armor += ui.value;
			}
		}
		// Only a health upgrade heals, by the same amount it raised max health.
		if (i.type.Equals(UpgradeType.DefenseHealth1)) {
			Heal(i.value);
		}
		// The nth upgrade's icon goes into the nth slot under child 1; upgrades beyond the slot
		// count get no icon.
		int nr = 0;
		foreach (UpgradeType ut in upgrades) {
			if (unitTransform.GetChild(1).childCount > nr) {
				UpgradeInfo ui = UpgradeInfo.GetUpgradeInfo(ut);
				unitTransform.GetChild(1).GetChild(nr).GetComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>("Units/items")[ui.resourceIndex];
			}
			nr++;
		}
	}
}
