using System.Collections.Generic;
using Misc;
using UnityEngine;

/// <summary>
/// The ranged unit (archer, fire mage or electro mage) standing on a tower platoo. It is built once
/// and stays for the whole game, shooting the nearest enemy in reach; its kills count for the
/// platoo. Nothing attacks it: it is not in the instance lists.
/// </summary>
public class TowerUnit : Unit {

	private Platoo platoo;
	private FighterType type;
	private FighterInfo.Weapon weapon;
	private Animator animator;
	private float hitMultiplier;
	private bool stunUpdate;
	private float lastAttack;

	public static GameObject GetInstance(Transform parent, int team, List<UpgradeType> upgrades, Platoo platoo) {
		var unitGO = UnitForPlatoo.GetInstance(parent, FighterInfo.GetFighterInfo(platoo.unit), team);

		var towerUnit = unitGO.AddComponent<TowerUnit>();
		towerUnit.team = team;
		towerUnit.platoo = platoo;
		towerUnit.type = platoo.unit;
		towerUnit.animator = unitGO.GetComponent<Animator>();
		towerUnit.UpdateUpgrades(upgrades);

		return unitGO;
	}

	/// <summary>
	/// Takes the stats of the unit type with these upgrades and shows them in the icon slots.
	/// </summary>
	public void UpdateUpgrades(List<UpgradeType> upgrades) {
		var info = FighterInfo.GetFighterInfoWithUpgrades(type, upgrades);

		damage = info.GetDamage();
		attackSpeed = info.attackSpeed;
		attackDistance = info.attackDistance;
		hitMultiplier = info.GetHitmultiplier();
		weapon = info.weaponType;
		fireDamage = upgrades.Contains(UpgradeType.FireBow1) ? 3 : 0;
		stunUpdate = upgrades.Contains(UpgradeType.Stun);

		var slots = unitTransform.GetChild(1);
		for (var i = 0; i < slots.childCount; i++) {
			slots.GetChild(i).GetComponent<SpriteRenderer>().sprite = i < upgrades.Count
				? Resources.LoadAll<Sprite>("Units/items")[UpgradeInfo.GetUpgradeInfo(upgrades[i]).resourceIndex]
				: null;
		}
	}

	void Update() {
		lastAttack += Time.deltaTime;

		if (!IsAwake() || lastAttack < attackSpeed) {
			return;
		}

		Unit target = null;
		var closestDistance = attackDistance;

		foreach (var unit in instances.units) {
			if (unit.team != team && unit.IsAttackable()) {
				var distance = Vector2.Distance(unitTransform.position, unit.unitTransform.position);
				if (distance < closestDistance) {
					closestDistance = distance;
					target = unit;
				}
			}
		}

		if (target) {
			lastAttack = 0;
			Attack(target);
		}
	}

	private void Attack(Unit target) {
		var difference = target.unitTransform.position - unitTransform.position;
		unitTransform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg + 90);
		animator.SetTrigger(AnimatorUtils.ID_FIGHT);

		if (weapon == FighterInfo.Weapon.FIRE) {
			// One flame on the target and a ring of hitMultiplier flames around it.
			FlameScript.GetInstance(instances, this, damage, target.unitTransform.position, 0.1f);
			for (var i = 0; i < hitMultiplier; i++) {
				var angle = 360f / hitMultiplier * i * Mathf.Deg2Rad;
				FlameScript.GetInstance(instances, this, damage,
					target.unitTransform.position + new Vector3(Mathf.Cos(angle) * 0.2f, Mathf.Sin(angle) * 0.2f), 0.1f);
			}
			instances.PlayFireSound();

		} else if (weapon == FighterInfo.Weapon.LIGHTNING) {
			LightingBoltScript.GetInstance(this, instances, damage, team, (int)hitMultiplier + 1, stunUpdate,
				unitTransform.position, target, new List<string>());
			instances.PlayElectroSound();

		} else {
			// An arrow for the target and one for each of hitMultiplier other enemies in reach.
			Arrow.GetInstance(this, target, damage);
			var extraArrows = hitMultiplier;
			foreach (var unit in instances.units) {
				if (extraArrows <= 0) {
					break;
				}
				if (unit != target && unit.team != team && unit.IsAttackable()
				    && Vector2.Distance(unitTransform.position, unit.unitTransform.position) < attackDistance) {
					Arrow.GetInstance(this, unit, damage);
					extraArrows--;
				}
			}
			instances.PlayArrowSound();
		}
	}

	public override void IncreaseKill() {
		base.IncreaseKill();
		platoo.IncreaseKills();
	}

	public override void Kill(int t) {
		base.Kill(t);
		Destroy(gameObject);
	}
}
