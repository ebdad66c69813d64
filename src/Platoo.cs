using System;
using System.Collections.Generic;
using UnityEngine;

public class Platoo : MonoBehaviour
{
	// Instance manager to search over the scene
    private InstanceManager instances;

	// Current Unit, None by default
	public FighterType unit = FighterType.None;
    /// <summary>
    /// Empty until Setup runs for a non-tower unit. SpawnUnit uses it to build the prefab path.
    /// </summary>
    private String prefabName = "";

	// kills made by this platoo's units
    internal int kills = 0;

	// number of spawns of this platoo
    internal int spawns = 0;
	
	// Current upgrades. All unlocked upgrades + the upgrades from statues
    internal readonly List<UpgradeType> upgrades = new List<UpgradeType>();

	// Bee Spawn to spawn bees whenever the platoo spawns
	public BeeSpawn beeSpawn;

	// Unit type the hunter is targeting
	public FighterType hunterTarget = FighterType.None;

	private GameObject towerUnit;
	// To check if it is a mid lane platoo
    public bool isMidLane = false;
	// Team 0 or 1
	public int team = 0;

	// lane number
	public int lane = 1;

	// true for all 3 tower platoos
	public bool isTower = false;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a scene object named exactly "InstanceManager". Find returns null otherwise,
        // and this line throws.
        instances = GameObject.Find("InstanceManager").GetComponent<InstanceManager>();
        // To add a unit if the platoo was created by code
		if (unit != FighterType.None) {
			Setup ();
		}
		UpdateSkillprogressbar();
    }
    
    private void UpdateSkillprogressbar(){
        // A tower platoo has one extra child, so the bar is drawn only when a unit child also
        // exists. Child 0 / child 0 is assumed to be the progress bar.
        if(gameObject.transform.childCount > (isTower ? 1 : 0)){
            float progress = 0;
            if(GetNextHeroUpgradeKills() > 0){
                // The bar width is 2 × kills / next threshold. For example, 15 kills toward 30
                // gives width 1.0. After 100 kills the threshold is 0, so the width is 0.
                progress = (float)kills / (float)GetNextHeroUpgradeKills();
            }
            gameObject.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().size = new Vector2(progress * 2f, 0.4f);
        }
    }
    
	// Build unit on platoo
	private void Setup(){
		// A normal platoo shows its unit; a tower platoo inits its tower unit.
		if (!isTower) {
			GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("platoo");
			FighterInfo info = FighterInfo.GetFighterInfo (unit);
			prefabName = info.prefabName;
			UnitForPlatoo.GetInstance (transform, info, team);
			if (unit == FighterType.Hunter) {
				List<FighterType> hunterTargets = GetHunterTargets ();
				if (hunterTargets.Count > 0) {
					hunterTarget = hunterTargets [0];
				}
			}
		} else {
			InitTowerArcher ();
		}
		
		// add auras for priest and king
		if (unit == FighterType.King) {
			gameObject.AddComponent<KingScript> ();
			foreach (Platoo platoo in instances.platoos) {
				platoo.UpdateAuras ();
			}
		} else if (unit == FighterType.Priest) {
			gameObject.AddComponent<WiseHeartScript> ();
			foreach (Platoo platoo in instances.platoos) {
				platoo.UpdateAuras ();
			}
		}
		UpdateAuras ();
		UpdateSkillprogressbar();
	}

	private void UpdateAuras(){
		// kingsguard and swordman upgrade, others to
		if (unit == FighterType.Kingsguard || unit == FighterType.Swordman) {
			// Aura upgrades are removed first and then added again, once for each matching King or
			// Priest on the same team. This keeps repeated refreshes from piling up duplicates.
			upgrades.RemoveAll (it => {
				return it == UpgradeType.GoldenSword;
			});
			foreach (Platoo platoo in instances.platoos) {
				if (platoo.team == team && platoo.unit == FighterType.King) {
					upgrades.Add (UpgradeType.GoldenSword);
				}
			}
		}
		if (unit != FighterType.None) {
			upgrades.RemoveAll (it => {
				return it == UpgradeType.WiseHeart;
			});
			
			foreach (Platoo platoo in instances.platoos) {
				if (platoo.team == team && platoo.unit == FighterType.Priest) {
					upgrades.Add (UpgradeType.WiseHeart);
				}
			}
		}
		SetupUpgradesForShowOffUnit ();
	}

	// shows upgrades for all time the same unit, so the player doesn't have to wallow a round to notice the upgrade
	public void SetupUpgradesForShowOffUnit(){
		if (isTower) {

			if (towerUnit) {
				TowerUnit towerUnitScript = towerUnit.GetComponent<TowerUnit> ();
				towerUnitScript.UpdateUpgrades (upgrades);
			}
		} else {
			int index = 0;
			foreach (UpgradeType upgrade in upgrades) {
				// Icons go only into the slots that exist under child 0 / child 1. Any upgrades
				// beyond the slot count are not shown.
				if(gameObject.transform.GetChild(0).GetChild(1).childCount > index){
					UpgradeInfo info = UpgradeInfo.GetUpgradeInfo (upgrade);
					gameObject.transform.GetChild(0).GetChild(1).GetChild(index).GetComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>("Units/items")[info.resourceIndex];
				}
				index++;
			}
		}
	}

	/*
     * Spawn the unit on the platoo. Increments spawns because hunter only spawn once.
     */
    public void SpawnUnit()
    {
        if (unit != FighterType.None){
            // Counted even for towers, and counted before the prefab loads.
            spawns++;
			// default platoo spawn
			if (!isTower) {
                GameObject unitObject = Instantiate(Resources.Load("Prefabs/Units/" + prefabName)) as GameObject;
                if (unitObject)
                {
                    unitObject.transform.position = transform.position;
                    Fighter fighter = unitObject.GetComponent<Fighter>();
                    fighter.platoo = this;
                    fighter.InitUnit(instances, team, isMidLane, unit, upgrades);
                    fighter.lane = lane;
					fighter.hunterTarget = hunterTarget;
                }
			} else {
				InitTowerArcher();
			}
        }
		
		// Bees spawn every round even if this platoo has no unit.
		if(beeSpawn){
			beeSpawn.Spawn();
		}
    }
    
    /*
     * Init tower unit. Only inits once a game
     */
    private void InitTowerArcher(){
		// A tower unit is created only once. Later spawns and Setup calls reuse it.
		if (!towerUnit) {
			towerUnit = TowerUnit.GetInstance(transform, team, upgrades, this);
		}
    }

	/*
     * Sets a unit. Only used by code ( ai or campaign )
     */
	public void SetUnit(FighterType u){
		unit = u;
		Setup();
	}

	/*
     * Remove unit from platoo. Used by waypoints to remove units that didn't hold there position
     */
	public void RemoveUnit(){
		// Does nothing on an empty platoo, so it is safe to call repeatedly.
		if (unit == FighterType.None) {
			return;
		}
		if (unit == FighterType.King) {
			Destroy (GetComponent<KingScript> ());
		} else if (unit == FighterType.Priest) {
			Destroy (GetComponent<WiseHeartScript> ());
		}
		unit = FighterType.None;
		kills = 0;
		upgrades.Clear ();
		foreach (Platoo platoo in instances.platoos) {
			platoo.UpdateAuras ();
		}
        UpdateSkillprogressbar();
		if (!isTower) {
			Destroy (transform.GetChild (0).gameObject);
			GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("platoo_empty");
		} else {
			// A tower keeps its GameObject, and its TowerUnit is told to Kill with -1 instead.
			towerUnit.GetComponent<TowerUnit> ().Kill (-1);
		}
	}

	/*
     * If a unit dies, this method increments kills and adds unit upgrades once the threshold of kills is reached
     */
    public void IncreaseKills()
    {
        kills += 1;
		
		// These checks use ==, so each tier fires exactly once when kills reaches 10, 30 or 100.
		// Each higher Killer tier replaces the one below it.
		if (kills == 10) {
			upgrades.Add (UpgradeType.Killer1);
            SetupUpgradesForShowOffUnit ();
			// it is to much noise if the ai spawns its units so let the notification just appear if player is owner
			if (team == GameScript.PLAYER_TEAM) {
                Notification.ShowUpgradeNotification(UpgradeType.Killer1, unit);
			}
		}
		if (kills == 30) {
			upgrades.Remove (UpgradeType.Killer1);
			upgrades.Add (UpgradeType.Killer2);

            SetupUpgradesForShowOffUnit ();
            if (team == GameScript.PLAYER_TEAM) { 
				Notification.ShowUpgradeNotification (UpgradeType.Killer2, unit);
			}
		}
		if (kills == 100) {
			upgrades.Remove (UpgradeType.Killer2);
			upgrades.Add (UpgradeType.Killer3);

            SetupUpgradesForShowOffUnit ();
            if (team == GameScript.PLAYER_TEAM) { 
				Notification.ShowUpgradeNotification (UpgradeType.Killer3, unit);
			}
		}
        UpdateSkillprogressbar();
    }

    /// <summary>
    /// Returns 0 once all tiers are reached. Callers treat 0 as "no further upgrade".
    /// </summary>
    public int GetNextHeroUpgradeKills(){
        if(kills < 10){
            return 10;
        }
        if(kills < 30){
            return 30;
        }
        if(kills < 100){
            return 100;
        }
        return 0;
    }

	/*
     * Search over all platoos and get the enemy unit types which should be countered by the hunter
     */
    public List<FighterType> GetHunterTargets(){
        List<FighterType> hunterTargets = new List<FighterType>();
            foreach(Platoo platoo in instances.platoos){
				// Only distinct enemy unit types are collected, excluding empty platoos, Hunters
				// and BeePrincess. The order follows instances.platoos, and Setup picks the first
				// entry.
				if (team != platoo.team && !hunterTargets.Contains (platoo.unit) && platoo.unit != FighterType.None 
					&& platoo.unit != FighterType.Hunter && platoo.unit != FighterType.BeePrincess) {
				hunterTargets.Add (platoo.unit);
			}
        }
        return hunterTargets;
    }
}
