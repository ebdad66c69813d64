/*
 * Keeps the shared lists that other scripts search to find platoos, fighters, creeps, towers,
 * waypoints and units in the scene, and plays the game's sound effects. Every Play method sends
 * one clip through the single AudioSource fetched in Start, and only when isSoundOn is true. The
 * Play methods therefore depend on Start having run on an object that carries an AudioSource
 * component.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * Holds instances that can be searched over the game
 */

public class InstanceManager : MonoBehaviour
{
    /// <summary>
    /// Platoo code loops over this list, across both teams, to recompute the King and Priest aura
    /// upgrades and to collect hunter targets.
    /// </summary>
    internal List<Platoo> platoos = new List<Platoo>();
    internal readonly List<Fighter> fighters = new List<Fighter>();
	internal readonly List<TowerDefenseCreep> towerDefenseCreeps = new List<TowerDefenseCreep> ();
	internal readonly List<Unit> golems = new List<Unit> ();
	internal readonly List<Waypoint> waypoints = new List<Waypoint> ();
	internal readonly List<BeeSpawn> blossoms = new List<BeeSpawn> ();
	internal readonly List<DefenseTower> defenseTowers = new List<DefenseTower> ();
	internal readonly List<Unit> units = new List<Unit> ();
	
	
	
	/// <summary>
	/// Starts false, so every Play method stays silent until something sets it to true.
	/// </summary>
	internal bool isSoundOn = false;
	public AudioClip arrowAudio;
	public AudioClip swordAudio;
	public AudioClip windAudio;
	public AudioClip electroAudio;
	public AudioClip fireAudio;
	public AudioClip undeadAudio;
	public AudioClip dieHumanAudio;
	public AudioClip dieMonsterAudio;
	public AudioClip speerAudio;
	public AudioClip healAudio;
	public AudioClip collapseAudio;
	public AudioClip spellOtherAudio;
	public AudioClip barkAudio;
	public AudioClip catapultAudio;
	/// <summary>
	/// Assigned in Start and null until then.
	/// </summary>
	private AudioSource audioSource;
	
	void Start(){
		audioSource = GetComponent<AudioSource>();
	}
	
	/// <summary>
	/// PlayOneShot lets several clips overlap on the one source instead of cutting off a clip that
	/// is already playing.
	/// </summary>
	internal void PlayArrowSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(arrowAudio);
		}
	}
	
	internal void PlaySwordSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(swordAudio);
		}
	}
	
	internal void PlayWindSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(windAudio);
		}
	}
	
	internal void PlayElectroSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(electroAudio);
		}
	}
	
	internal void PlayUndeadSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(undeadAudio);
		}
	}
	
	internal void PlayDieMonsterSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(dieMonsterAudio);
		}
	}
	internal void PlayDieHumanSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(dieHumanAudio);
		}
	}
	
	internal void PlayFireSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(fireAudio);
		}
	}
	
	internal void PlaySpellOtherSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(spellOtherAudio);
		}
	}
	
	internal void PlaySpeerSound(){
		if(isSoundOn){
			audioSource.PlayOneShot(speerAudio);
		}
	}
	
	internal void PlayHealSound(){
		if (isSoundOn) {
			audioSource.PlayOneShot (healAudio);
		}
	}
	
	public void PlayCollapseSound(){
		if (isSoundOn) {
			audioSource.PlayOneShot (collapseAudio);
		}
	}
	
	public void PlayBarkSound(){
		if (isSoundOn) {
			audioSource.PlayOneShot (barkAudio);
		}
	}
	
	public void PlayCatapultSound(){
		if (isSoundOn) {
			audioSource.PlayOneShot (catapultAudio);
		}
	}
}
