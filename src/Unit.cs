using System.Collections;
using UnityEngine;

/// <summary>
/// Base of everything on the battlefield: fighters, heroes, towers, blossoms, farm creeps. Holds the
/// combat stats, takes damage and heals, and knows whether the unit is dead, stunned or invisible.
/// </summary>
public class Unit : MonoBehaviour {

	// Set in the scene or prefab for towers, waypoints and blossoms, in code for the others.
	public int team;
	public int lane;

	internal float health;
	internal float maxHealth;
	internal float damage;
	internal float armor;
	protected float attackSpeed;
	internal float attackDistance;
	internal float attackDistanceExtra;
	internal int fireDamage;

	internal string id;
	protected InstanceManager instances;

	// Attacks left before an invisible unit shows itself; 0 means visible.
	protected int invisibleAttacks;

	private bool awake = true;
	private bool dead;
	private bool killed;

	private static int lastId;

	internal Transform unitTransform => transform;

	protected void Awake() {
		id = "" + ++lastId;
		instances = GameObject.Find("InstanceManager")?.GetComponent<InstanceManager>();
	}

	/// <summary>
	/// Armor is taken off the damage unless ignoreArmor (fire and lightning); a hit that armor
	/// swallows does nothing. Returns true only for the hit that kills, so the kill is counted once.
	/// The kill itself follows in the next frame: attackers hit while walking the instance lists,
	/// and a dying unit leaves those lists.
	/// </summary>
	internal virtual bool TakeDamage(float dmg, bool ignoreArmor, int attackerTeam) {
		var loss = ignoreArmor ? dmg : dmg - armor;
		if (dead || loss <= 0) {
			return false;
		}

		health -= loss;
		if (health <= 0) {
			health = 0;
			dead = true;
			StartCoroutine(KillAfterHit(attackerTeam));
		}

		UpdateHealthbar();
		return dead;
	}

	private IEnumerator KillAfterHit(int attackerTeam) {
		yield return null;
		if (!killed) {
			Kill(attackerTeam);
		}
	}

	internal void Heal(float amount) {
		if (dead || amount <= 0 || health >= maxHealth) {
			return;
		}

		health = Mathf.Min(health + amount, maxHealth);
		UpdateHealthbar();
	}

	/// <summary>
	/// Stunned and dead units do not act.
	/// </summary>
	protected bool IsAwake() {
		return awake && !dead;
	}

	internal void SetAwake(bool a) {
		awake = a;
	}

	internal bool IsDead() {
		return dead;
	}

	/// <summary>
	/// Enemies do not pick dead or invisible units as targets.
	/// </summary>
	internal bool IsAttackable() {
		return !dead && invisibleAttacks == 0;
	}

	/// <summary>
	/// The unit stays hidden until its next attack.
	/// </summary>
	protected void MakeInvisible() {
		invisibleAttacks = 1;
		SetAlpha(0.3f);
	}

	protected void MakeVisible() {
		invisibleAttacks = 0;
		SetAlpha(1f);
	}

	private void SetAlpha(float alpha) {
		var spriteRenderer = GetComponent<SpriteRenderer>();
		var color = spriteRenderer.color;
		color.a = alpha;
		spriteRenderer.color = color;
	}

	/// <summary>
	/// Marks the unit dead. The subclasses then play their death, leave the instance lists and
	/// destroy the object. t is the killer's team, -1 for none.
	/// </summary>
	public virtual void Kill(int t) {
		dead = true;
		killed = true;
	}

	public virtual void UpdateHealthbar() {
	}

	public virtual void IncreaseKill() {
	}
}
