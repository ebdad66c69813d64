using System.Collections;
using Misc;
using UnityEngine;

/// <summary>
/// A farm creep. CreepSpawn puts it in place of the prefab's Fighter: it stands where it was
/// spawned and strikes enemy fighters in its reach. Killed, it pays its gold to the killer's hero
/// and to its spawn's income.
/// </summary>
public class Golem : Unit {

	internal FighterType type;
	internal CreepSpawn creepSpawn;
	internal bool isGolem;

	private FighterInfo.Weapon weapon;
	private Animator animator;
	private int gold;
	private float lastAttack;

	public void Setup(FighterInfo info, int t, CreepSpawn spawn) {
		type = info.type;
		team = t;
		creepSpawn = spawn;

		health = maxHealth = info.GetHealth();
		damage = info.GetDamage();
		armor = info.GetArmor();
		attackSpeed = info.attackSpeed;
		attackDistance = info.attackDistance;
		weapon = info.weaponType;
		gold = info.GetGold();

		animator = GetComponent<Animator>();
	}

	void Update() {
		lastAttack += Time.deltaTime;

		if (!IsAwake() || lastAttack < attackSpeed) {
			return;
		}

		foreach (var fighter in instances.fighters) {
			if (fighter.team != team && fighter.IsAttackable()
			    && Vector2.Distance(unitTransform.position, fighter.unitTransform.position) < attackDistance) {
				lastAttack = 0;
				Attack(fighter);
				return;
			}
		}
	}

	private void Attack(Unit target) {
		animator.SetTrigger(AnimatorUtils.ID_FIGHT);

		if (weapon == FighterInfo.Weapon.WHIRLWIND) {
			WhirlwindScript.GetInstance(this, target, damage);
		} else if (weapon == FighterInfo.Weapon.SOULSPLODE) {
			SoulsplodeScript.GetInstance(this, target, damage);
		} else if (target.TakeDamage(damage, false, team)) {
			IncreaseKill();
		}
	}

	public override void Kill(int t) {
		base.Kill(t);
		StartCoroutine(Die());

		if (t >= 0) {
			GameObject.Find("CampFire" + t).GetComponent<Hero>().AddGold(gold);
			creepSpawn.IncreaseIncome(gold);
		}
	}

	private IEnumerator Die() {
		animator.SetTrigger(AnimatorUtils.ID_DIE);
		GetComponent<Collider2D>().enabled = false;

		yield return new WaitForSeconds(0.5f);

		CorpseScript.GetInstance(unitTransform);
		Destroy(gameObject);

		instances.golems.Remove(this);
		instances.units.Remove(this);
		instances.PlayDieMonsterSound();
	}
}
