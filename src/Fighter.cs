using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Fighter : Unit {

	private FighterInfo.Weapon weapon;
	private Animator animator;
    internal FighterType Unit;

    private Unit target;

    internal Platoo platoo;
    private Platoo platooTarget;
	private SpriteRenderer healthbar;
	private Rigidbody2D rigidbody2D;

	private Unit closestEnemy;
	private Vector2 enemyPositionDifference;

	private float moveSpeed = 0.3f;
	private float lifesteal;
	private float hitMultiplier = 3f;

	private float closestDistance = 10000f;

	internal bool isMidLane;

	private float lastAttack;
	private float lastClosestCheck;

	private float dieAnimationLength;
	private float fightAnimationLength;

	internal FighterType hunterTarget;

	private bool invisibilityUpdate;

	private bool stunUpdate;

	private bool checkedWaypoint;

	private int criticalHitCount;
	private int criticalHitRate;

	private bool skipMoving;

	void Start() {
		animator = GetComponent<Animator>();
		rigidbody2D = GetComponent<Rigidbody2D>();

		healthbar = unitTransform.GetChild(0).GetComponent<SpriteRenderer>();

		foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips) {
			if (clip.name.Contains("DieAnimation")) {
				dieAnimationLength = clip.length / 0.5f;
			} else if (clip.name.Contains("FightAnimation")) {
				fightAnimationLength = clip.length / 0.5f;
			}
		}

		if (Unit == FighterType.Hunter) {
			//this happens in next frame because animator has to be initialized first
			MakeInvisible();
		}
	}

	public void InitUnit(InstanceManager i, int t, bool midLane, FighterType u, List<UpgradeType> upgrades) {

		instances = i;
		instances.fighters.Add(this);
		instances.units.Add(this);

		team = t;
		Unit = u;

		var info = FighterInfo.GetFighterInfoWithUpgrades(u, upgrades);

		health = maxHealth = info.GetHealth();

		damage = info.GetDamage();
		armor = info.GetArmor();
		attackSpeed = info.attackSpeed;
		lifesteal = info.GetLifesteal();
		hitMultiplier = info.GetHitmultiplier();
		attackDistance = info.attackDistance;

		weapon = info.weaponType;

		moveSpeed = info.GetMovingspeed();

		isMidLane = midLane;

		invisibilityUpdate = upgrades.Contains(UpgradeType.Invisibility);

		fireDamage = upgrades.Contains(UpgradeType.FireBow1) || upgrades.Contains(UpgradeType.FireSword1) ? 3 : 0;
		stunUpdate = upgrades.Contains(UpgradeType.Stun);

		if (upgrades.Contains(UpgradeType.CriticalSword1)) {
			criticalHitRate = 4;
		}

		if (upgrades.Contains(UpgradeType.FireSword1)) {
			fireDamage = 3;
		}

		var idx = 0;

		foreach (UpgradeType upgrade in upgrades) {

			if (unitTransform.GetChild(1).childCount > idx) {
				var upgradeInfo = UpgradeInfo.GetUpgradeInfo(upgrade);
				unitTransform.GetChild(1).GetChild(idx).GetComponent<SpriteRenderer>().sprite =
					Resources.LoadAll<Sprite>("Units/items")[upgradeInfo.resourceIndex];
			}

			idx++;
		}

		//healthbar have to be changed in delayed way
		if (team == GameScript.ENEMY_TEAM) {
			StartCoroutine(ChangeHealthbarSprite());
		}
	}

	void Update() {

		if (!IsAwake()) {
			return;
		}

		lastClosestCheck += Time.deltaTime;
		lastAttack += Time.deltaTime;

		if (weapon == FighterInfo.Weapon.BEEAURA) {
			UpdateBeeAura();
			return;
		}

		if (target) {
			if (Vector2.Distance(unitTransform.position, target.unitTransform.position) < attackDistance + attackDistanceExtra) {
				if (weapon != FighterInfo.Weapon.HEAL && lastAttack >= attackSpeed) {
					lastAttack = 0;
					StartCoroutine(Attack());
				}

				if (attackDistanceExtra != 0) {
					rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
				}

			} else {
				LookAtTarget();
			}
		}

		//must check earlier than less
		if (!target || lastClosestCheck > 2f) {
			UpdateClosestEnemy();
		}

		if (weapon == FighterInfo.Weapon.HEAL) {
			UpdateHealer();
		}
	}

	private void UpdateBeeAura() {

		if (!platooTarget) {

			Platoo closestPlatooTarget = null;
			var closestPlatooTargetDist = 10000f;

			foreach (var candidate in instances.platoos) {

				if (candidate.beeSpawn || candidate.unit == FighterType.None || candidate.team != team || candidate.isTower) {
					continue;
				}

				float distance = Vector2.Distance(unitTransform.position, candidate.transform.position);

				if (distance < closestPlatooTargetDist) {
					closestPlatooTarget = candidate;
					closestPlatooTargetDist = distance;
				}
			}

			if (!closestPlatooTarget) {
				Kill(-1);
				return;
			}

			platooTarget = closestPlatooTarget;

		} else {

			if (Vector2.Distance(unitTransform.position, platooTarget.transform.position) < attackDistance) {

				var beaSpawnGO = Instantiate(Resources.Load("Prefabs/Effects/BeeSpawn")) as GameObject;

				beaSpawnGO.transform.position = new Vector3(
					platooTarget.transform.position.x,
					platooTarget.transform.position.y + (team == 0 ? 0.25f : -0.25f), unitTransform.position.z);

				var beaSpawn = beaSpawnGO.GetComponent<BeeSpawn>();
				beaSpawn.Init(team, isMidLane);
				beaSpawn.Spawn();

				platooTarget.beeSpawn = beaSpawn;

				instances.blossoms.Add(beaSpawn);
				instances.units.Add(beaSpawn);

				Kill(-1);
				return;
			}

			if (skipMoving) {
				skipMoving = false;
				return;
			}

			unitTransform.position =
				Vector2.MoveTowards(
					unitTransform.position,
					platooTarget.transform.position,
					moveSpeed * Time.deltaTime);

			SetRotation(platooTarget.transform.position);
		}
	}

	private void UpdateHealer() {

		if (lastAttack >= attackSpeed) {

			lastAttack = 0;

			foreach (var unit in instances.units) {

				if (unit.team == team &&
					Vector2.Distance(unitTransform.position, unit.unitTransform.position) < attackDistance) {

					HealingScript.GetInstance(damage, unit);
				}
			}

			instances.PlayHealSound();
		}
	}

	private void UpdateClosestEnemy() {

		closestEnemy = null;
		closestDistance = 10000f;
		attackDistanceExtra = 0;

		//prefer to attack lane platoos or golems if inside of lane
		if (!isMidLane) {

			if (!checkedWaypoint) {

				//waypoints are not added pails, they are added as closestEnemy
				foreach (var waypoint in instances.waypoints) {
					if (waypoint.lane == lane) {
						var distance = Vector2.Distance(unitTransform.position, waypoint.unitTransform.position);
						if (!closestEnemy || distance < closestDistance) {
							closestDistance = distance;
							closestEnemy = waypoint;

							var reachDistance = attackDistance + attackDistanceExtra;

							if (reachDistance < 1.2f) {
								reachDistance = 1.2f;
							}

							if (distance < reachDistance) {
								checkedWaypoint = true;

								closestEnemy = null; //this is workaround, so waypoints are not attacked
								closestDistance = 0;
							}
						}
					}
				}
			}

			foreach (var golem in instances.golems) {
				if (golem.team != team && golem.lane == lane) {
					float distance = Vector2.Distance(unitTransform.position, golem.unitTransform.position);

					//manipulate distance in this way, so golems are preferred
					if (!closestEnemy || distance * 10 < closestDistance) {
						closestDistance = distance * 10;
						closestEnemy = golem;
					}
				}
			}

			foreach (var fighter in instances.fighters) {
				if (!fighter.isMidLane && fighter.IsAttackable() && fighter.team != team && fighter.lane == lane) {
					float distance = Vector2.Distance(unitTransform.position, fighter.unitTransform.position);
					if (!closestEnemy || distance < closestDistance) {
						closestDistance = distance;
						closestEnemy = fighter;
					}
				}
			}

			if (!closestEnemy && instances.waypoints.Count == 0) {
				isMidLane = true;
			}
		}

		if (!closestEnemy) {

			foreach (var fighter in instances.fighters) {
				if (fighter.isMidLane && fighter.IsAttackable() && fighter.team != team) {
					float distance = Vector2.Distance(unitTransform.position, fighter.unitTransform.position);

					//manipulate distance in this way, so target is prefered
					if (Unit == FighterType.Hunter && fighter.Unit == hunterTarget) {
						distance /= 100;
					}

					if (!closestEnemy || distance < closestDistance) {
						closestDistance = distance;
						closestEnemy = fighter;
					}
				}
			}
		}

		if (!closestEnemy) {
			foreach (var blossom in instances.blossoms) {

				if (!isMidLane && blossom.lane != lane) {
					continue;
				}

				if (blossom.team != team) {
					float distance = Vector2.Distance(unitTransform.position, blossom.unitTransform.position);

					if (!closestEnemy || distance < closestDistance) {
						closestDistance = distance;
						closestEnemy = blossom;
					}
				}
			}
		}

		if (!closestEnemy) {
			attackDistanceExtra = 0.1f;

			foreach (var defenseTower in instances.defenseTowers) {

				if (!isMidLane && defenseTower.lane != lane) {
					continue;
				}

				if (defenseTower.team != team) {
					float distance = Vector2.Distance(unitTransform.position, defenseTower.unitTransform.position);

					if (!closestEnemy || distance < closestDistance) {
						closestDistance = distance;
						closestEnemy = defenseTower;
					}
				}
			}
		}

		if (closestEnemy) {
			target = closestEnemy;
		} else {

			//no one... so attack towers
			attackDistanceExtra = 0.2f;

			var fireName = team == 0 ? "CampFire1" : "CampFire0";

			var towerGO = GameObject.Find(fireName);
			var tower = towerGO.GetComponent<Hero>();
			target = tower;
		}

		LookAtTarget();

		lastClosestCheck = 0;
	}

	private void LookAtTarget() {

		if (skipMoving) {
			skipMoving = false;
			return;
		}

		unitTransform.position = Vector2.MoveTowards(unitTransform.position, target.unitTransform.position,
			moveSpeed * Time.deltaTime);
		SetRotation(target.unitTransform.position);
	}

	private void SetRotation(Vector3 position) {
		enemyPositionDifference = position - unitTransform.position;
		enemyPositionDifference.Normalize();

		//unit is starting with rotation 90
		unitTransform.rotation = Quaternion.Euler(0f, 0f,
			Mathf.Atan2(enemyPositionDifference.y, enemyPositionDifference.x) * Mathf.Rad2Deg + 90);
	}

	void OnCollisionStay2D(Collision2D other) {

		if (other.gameObject.CompareTag("Defense") || other.gameObject.CompareTag("Tower")) {
			if (target && other.gameObject == target.gameObject) {
				return;
			}

			Vector3 sidestepTarget;

			//try to flank when attacking pail
			float selfX = unitTransform.position.x;
			if (platooTarget) {
				selfX = platooTarget.transform.position.x;
			}

			float randomY = unitTransform.position.y + Random.Range(-0.01f, 0.01f);

			if (other.gameObject.transform.position.x > selfX) {
				sidestepTarget = new Vector3(unitTransform.position.x - 0.5f, randomY, 0f);
			} else {
				sidestepTarget = new Vector3(unitTransform.position.x + 0.5f, randomY, 0f);
			}

			unitTransform.position = Vector2.MoveTowards(unitTransform.position, sidestepTarget , moveSpeed * Time.deltaTime);
		}
	}

    IEnumerator Attack() {

	    //animation + 1 second for fire mage
	    if (Unit == FighterType.FireMage) {
		    yield return new WaitForSeconds(1f);
	    }

	    animator.SetTrigger(Misc.AnimatorUtils.ID_FIGHT);

	    yield return new WaitForSeconds(fightAnimationLength * 0.7f);

	    if (invisibleAttacks > 0) {
		    invisibleAttacks--;
		    if (invisibleAttacks == 0) {
			    MakeVisible();
		    }
	    }

	    if (target) {

		    if (weapon == FighterInfo.Weapon.BOW) {
			    Arrow.GetInstance(this, target, damage);

			    float multiplier = hitMultiplier;
			    if (multiplier > 0) {
				    foreach (var unit in instances.units) {
					    if (unit.team != team
					        && unit != target && unit.IsAttackable()
					        && Vector2.Distance(unitTransform.position, unit.unitTransform.position) <
					        attackDistance + 0.2f) {

						    Arrow.GetInstance(this, unit, damage);

						    multiplier--;

						    if (multiplier <= 0) {
							    break;
						    }
					    }
				    }
			    }

			    instances.PlayArrowSound();
		    } else if (weapon == FighterInfo.Weapon.FIRE) {
			    FlameScript.GetInstance(instances, this, damage, target.unitTransform.position, 0.1f);

			    var ring = 1;
			    var multiplier = hitMultiplier;

			    while (multiplier > 0) {
				    var flameCount = multiplier;
				    if (flameCount > 5) {
					    flameCount = 5;
				    }
				    multiplier -= 5;

				    for (var i = 0; i < flameCount; i++) {
					    var angle = 360f / flameCount * i;
					    float offsetX = Mathf.Cos(angle * Mathf.Deg2Rad) * (0.2f * ring);
					    float offsetY = Mathf.Sin(angle * Mathf.Deg2Rad) * (0.2f * ring);

					    FlameScript.GetInstance(instances, this, damage, target.unitTransform.position +
					                                                     new Vector3(offsetX, offsetY, 0), 0.1f);
				    }

				    ring++;
			    }

			    instances.PlayFireSound();
		    } else if (weapon == FighterInfo.Weapon.LIGHTNING) {

				var count = hitMultiplier + 1;
			    LightingBoltScript.GetInstance(
				    this, instances,
				    damage, team, (int)count, stunUpdate,
				    unitTransform.position, target, new List<string>());

			    instances.PlayElectroSound();

		    } else if (weapon == FighterInfo.Weapon.UNDEAD) {
			    var upgrades = GetUpgradesForSkeloton(instances, team);

			    for (var multiplier = hitMultiplier + 1; multiplier > 0; multiplier--) {
				    var resource = Resources.Load("Prefabs/Units/SkelotonFighter");

				    var skeletonGO = Instantiate(resource) as GameObject;

				    skeletonGO.transform.position = new Vector3(
					    unitTransform.position.x,
					    unitTransform.position.y + (team == 0 ? 0.25f : -0.25f),
					    unitTransform.position.z);

				    var skeletonFighter = skeletonGO.GetComponent<Fighter>();
				    skeletonFighter.platoo = platoo;
				    skeletonFighter.InitUnit(instances, team, isMidLane, FighterType.Skeloton, upgrades);
			    }

			    instances.PlayUndeadSound();

		    } else if (weapon == FighterInfo.Weapon.MAZE) {

			    if (target.TakeDamage(damage, false, team)) {
				    IncreaseKill();
			    }

			    foreach (var unit in instances.units) {
				    if (unit.team != team
				        && target.id != unit.id
				        && unit.IsAttackable()
				        && Vector2.Distance(unitTransform.position, unit.unitTransform.position) <
				        attackDistance + attackDistanceExtra + 0.01f) {

					    if (unit.TakeDamage(damage, false, team)) {
						    IncreaseKill();
					    }
				    }
			    }

			    instances.PlaySwordSound();

		    } else if (weapon == FighterInfo.Weapon.FIRECROSS) {

			    FireCrossScript.GetInstance(this, target, damage,
				    unitTransform.position);

			    var extraTargets = 0;

			    foreach (var unit in instances.units) {
				    if (unit.team != team
				        && unit.id != target.id
				        && unit.IsAttackable() && Vector2.Distance(unitTransform.position, unit.unitTransform.position) <
				        attackDistance) {

					    FireCrossScript.GetInstance(this, unit, damage,
						    unitTransform.position);

					    extraTargets++;
					    if (extraTargets == 5) {
						    break;
					    }
				    }
			    }

			    instances.PlaySpellOtherSound();

		    } else if (weapon == FighterInfo.Weapon.SOULSPLODE) {
			    SoulsplodeScript.GetInstance(this, target, damage);
			    instances.PlaySpellOtherSound();
		    } else if (weapon == FighterInfo.Weapon.CANON) {
			    CanonScript.GetInstance(this, instances, target, damage);
			    instances.PlayCatapultSound();
		    } else if (weapon == FighterInfo.Weapon.BALISTA_ARROW) {
			    BalistaArrowScript.GetInstance(this, target, damage);
			    instances.PlaySwordSound();
		    } else if (weapon == FighterInfo.Weapon.WHIRLWIND) {
			    WhirlwindScript.GetInstance(this, target, damage);
			    instances.PlayWindSound();
		    } else if (weapon == FighterInfo.Weapon.GOLDENSWORDAURA || weapon == FighterInfo.Weapon.HEALTHAURA) {
			    //no attack - this is an aura
		    } else if (weapon == FighterInfo.Weapon.BITE) {
			    if (target.TakeDamage(damage, false, team)) {
				    IncreaseKill();
			    }

			    instances.PlayBarkSound();
		    } else if (weapon == FighterInfo.Weapon.SPEER) {

			    if (target.TakeDamage(damage, false, team)) {
				    IncreaseKill();
			    }

			    instances.PlaySpeerSound();

		    } else {

			    float damageToAdd = damage;

				if (criticalHitRate > 0) {
					criticalHitCount++;

					if (criticalHitCount == criticalHitRate) {
						damageToAdd *= 2;
						criticalHitCount = 0;
					}
				}

			    if (fireDamage > 0) {
				    Burn.GetInstance(fireDamage, target.unitTransform, target);
			    }

			    if (target.TakeDamage(damageToAdd, false, team)) {
				    IncreaseKill();
			    }

			    instances.PlaySwordSound();
		    }

			Heal(lifesteal);
	    }

	    yield return new WaitForSeconds(fightAnimationLength * 0.3f);
	    animator.SetTrigger(Misc.AnimatorUtils.ID_WALK);
    }

    public static List<UpgradeType> GetUpgradesForSkeloton(InstanceManager instances, int team) {
        var upgrades = new List<UpgradeType>();

        foreach (var platoo in instances.platoos) {
            if (platoo.team == team) {
                if (platoo.unit == FighterType.King) {
                    upgrades.Add(UpgradeType.GoldenSword);
                } else if (platoo.unit == FighterType.Priest) {
                    upgrades.Add(UpgradeType.WiseHeart);
                }
            }
        }

        return upgrades;
    }

    IEnumerator Die() {
		animator.SetTrigger(Misc.AnimatorUtils.ID_DIE);

		GetComponent<Fighter>().enabled = false;
		GetComponent<Collider2D>().enabled = false;

		yield return new WaitForSeconds(dieAnimationLength);

		CorpseScript.GetInstance(unitTransform);

		Destroy(rigidbody2D);

		Destroy(gameObject);

		instances.fighters.Remove(this);
		instances.units.Remove(this);

		if (team == 0) {
			instances.PlayDieHumanSound();
		} else {
			instances.PlayDieMonsterSound();
		}

	}

	IEnumerator ChangeHealthbarSprite() {
		yield return new WaitForEndOfFrame();
		healthbar.sprite = Resources.Load<Sprite>("UI/bar_red_top");
	}

    public override void Kill(int t) {
    	base.Kill(t);
		StopAllCoroutines();
		StartCoroutine(Die());
	}

	public override void UpdateHealthbar() {
		base.UpdateHealthbar();
		healthbar.size = new Vector2(health / maxHealth * 2f, 0.4f);
	}

	public override void IncreaseKill() {
		base.IncreaseKill();
		platoo?.IncreaseKills();

		if (Unit == FighterType.Hunter && invisibilityUpdate) {
			MakeInvisible();
		}
	}
}
