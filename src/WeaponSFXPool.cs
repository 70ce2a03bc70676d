/*
 * At startup, collects the audio objects nested under five named child groups into one array per
 * weapon category. PlayFireSound then takes the next object from a category in round-robin order,
 * moves it to the firing object's position, sets pitch and sometimes volume, and plays it. The
 * firing object's name and its chain of parents choose the category, and the player's own guns
 * take a separate path. Each counter field first counts matches in Start, then is reset to zero
 * and reused as that category's round-robin index, so Start must run before any PlayFireSound
 * call.
 */
#pragma warning disable 219

using UnityEngine;

/// <summary>
/// A pooled sound library using prefab game objects for quick audio spawing
/// </summary>
public class WeaponSFXPool : MonoBehaviour {
	
	////////////// ---------- CLASS VARIABLES ---------////////////
	AudioUtilities au;
	/// <summary>
	/// The object tagged "Player". It separates the player's own guns from all other weapons and is
	/// the point that maxDistance is measured from.
	/// </summary>
	GameObject tugRef;
	
	/// <summary>
	/// Each public array is rebuilt in Start from the children that are found, so anything assigned
	/// in the inspector is replaced.
	/// </summary>
	public GameObject[] genericBallisticSounds;
	int genericBallisticSoundCounter;
	public GameObject[] mainBallisticSounds;
	int mainBallisticSoundCounter;
	public GameObject[] quadBarrelSounds;
	int quadBarrelSoundCounter;
	public GameObject[] missileSounds;
	int missileSoundCounter;
	public GameObject[] helixBomberBombDropSounds;
	int helixBomberBombDropSoundCounter;
	
	/// <summary>
	/// Sounds from any firing object farther than this from the player are skipped entirely; the
	/// player's own guns are never distance-checked.
	/// </summary>
	public float maxDistance = 300.0f;

	////////////// ---------- INITS, UPDATES, QUERIES & CALCULATIONS ---------////////////
	private void Start() {
		au = AudioUtilities.Instance;
		tugRef = GameObject.FindWithTag("Player");
		
			// Temporary buffers hold at most ten matches per category, so an eleventh matching
			// child would index past the end.
			GameObject[] genericBallisticSoundBuffer = new GameObject[10];
				genericBallisticSoundCounter = 0;
			GameObject[] mainBallisticSoundBuffer = new GameObject[10];
				mainBallisticSoundCounter = 0;
			GameObject[] quadBarrelSoundBuffer = new GameObject[10];
				quadBarrelSoundCounter = 0;
			GameObject[] missileSoundBuffer = new GameObject[10];
				missileSoundCounter = 0;
			GameObject[] helixBombDropSoundBuffer = new GameObject[10];
				helixBomberBombDropSoundCounter = 0;
		
		// Only direct children with these exact names are treated as groups, and inside them the
		// match is a case-sensitive substring test. The "generic" group is searched one level
		// deeper than the others.
		foreach (Transform child in gameObject.transform) {
			if(child.gameObject.name == "generic") {
				foreach (Transform childBallistic in child.gameObject.transform) {
					if(childBallistic.gameObject.name.IndexOf("ballistic") > -1) {
						foreach (Transform childBallisticFire in childBallistic.gameObject.transform) {
							if(childBallisticFire.gameObject.name.IndexOf("ballisticFire") > -1) {
								genericBallisticSoundBuffer[genericBallisticSoundCounter] = childBallisticFire.gameObject;
								genericBallisticSoundCounter++;
							}		
						}
					}			
				}
			}
			if(child.gameObject.name == "mainGun") {
				foreach (Transform childMainFire in child.gameObject.transform) {
					if(childMainFire.gameObject.name.IndexOf("ballisticFire") > -1) {
						mainBallisticSoundBuffer[mainBallisticSoundCounter] = childMainFire.gameObject;
						mainBallisticSoundCounter++;
					}					
				}
			}
			if(child.gameObject.name == "QuadBarrel") {
				foreach (Transform childBarrelFire in child.gameObject.transform) {
					if(childBarrelFire.gameObject.name.IndexOf("quadBarrel") > -1) {
						quadBarrelSoundBuffer[quadBarrelSoundCounter] = childBarrelFire.gameObject;
						quadBarrelSoundCounter++;
					}					
				}
			}
			if(child.gameObject.name == "Missile") {
				foreach (Transform childMissileFire in child.gameObject.transform) {
					if(childMissileFire.gameObject.name.IndexOf("missile") > -1) {
						missileSoundBuffer[missileSoundCounter] = childMissileFire.gameObject;
						missileSoundCounter++;
					}					
				}
			}
			if(child.gameObject.name == "HelixBombDrops") {
				foreach (Transform childBombDrop in child.gameObject.transform) {
					if(childBombDrop.gameObject.name.IndexOf("helixBombDrop") > -1) {
						helixBombDropSoundBuffer[helixBomberBombDropSoundCounter] = childBombDrop.gameObject;
						helixBomberBombDropSoundCounter++;
					}	
				}
			}
		}
	
		// Each buffer is copied into an array sized to its match count. The counter is then zeroed
		// so that round-robin playback starts at slot 0.
		genericBallisticSounds = new GameObject[genericBallisticSoundCounter];
		for(int i = 0; i < genericBallisticSounds.Length; i++) {
			genericBallisticSounds[i] = genericBallisticSoundBuffer[i];
		}
			genericBallisticSoundCounter = 0; 
		mainBallisticSounds = new GameObject[mainBallisticSoundCounter];
		for(int i = 0; i < mainBallisticSounds.Length; i++) {
			mainBallisticSounds[i] = mainBallisticSoundBuffer[i];	
		}
			mainBallisticSoundCounter = 0;
		quadBarrelSounds = new GameObject[quadBarrelSoundCounter];
		for(int i = 0; i < quadBarrelSounds.Length; i++) {
			quadBarrelSounds[i] = quadBarrelSoundBuffer[i];	
		}
			quadBarrelSoundCounter = 0;
		missileSounds = new GameObject[missileSoundCounter];
		for(int i = 0; i < missileSounds.Length; i++) {
			missileSounds[i] = missileSoundBuffer[i];	
		}
			missileSoundCounter = 0;
		helixBomberBombDropSounds = new GameObject[helixBomberBombDropSoundCounter];
		for(int i = 0; i < helixBomberBombDropSounds.Length; i++) {
			helixBomberBombDropSounds[i] = helixBombDropSoundBuffer[i];	
		}
			helixBomberBombDropSoundCounter = 0;
		genericBallisticSoundBuffer = null;
		mainBallisticSoundBuffer = null;
		quadBarrelSoundBuffer = null;
		missileSoundBuffer = null;
	}
	
	private void Update() {}
	
	/// <summary>
	/// go is the object that fired, and its position becomes the sound's position. lvl only affects
	/// the volume of the player's own guns.
	/// </summary>
	public void PlayFireSound(GameObject go, float lvl = 1.0f) {			///go should be the location of the sound, it should already include the orientation
		
		// Only objects whose direct parent is the player take the else branch below; deeper
		// descendants of the player are handled here like any other weapon.
		if (go.transform.parent != tugRef.transform) {			//don't play sounds for tug's guns
			
			if (Vector3.Distance(go.transform.position, tugRef.transform.position) < maxDistance) {		//import max audio spatial distance
				
				// The first name that matches wins, so order matters. "DepthChargeDropper_Prefab"
				// must stay ahead of "DepthCharge", because a dropper's name also contains the
				// shorter text.
				if (go.name.Contains("Pod-Turret-BigGun-Gun_Prefab")) {		//1round,25mm WW1 Gun
					// Slot = counter modulo array length; for example, counter 13 with 4 objects
					// picks slot 1. Each category used needs at least one object, since the length
					// is the divisor.
					AudioSource genBallistic = genericBallisticSounds[genericBallisticSoundCounter % genericBallisticSounds.Length].audio;
					genBallistic.pitch = Random.Range(.25f, .35f);
					genBallistic.gameObject.transform.position = go.transform.position;
					genBallistic.Play();
					genericBallisticSoundCounter++;
					
				}
				else if (go.name.Contains("Blasters")) {		//just the turret part, probably not used
					AudioSource quad = quadBarrelSounds[quadBarrelSoundCounter % quadBarrelSounds.Length].audio;
					// When the chosen slot is still playing, nothing plays and the counter stays
					// put, so the next call tries the same slot again.
					if (!quad.isPlaying) {
						quad.pitch = Random.Range(.5f, .65f);
						quad.volume = 1.0f;
						quad.gameObject.transform.position = go.transform.position;
						quad.Play();
						quadBarrelSoundCounter++;
					}
				}
				else if (go.name.Contains("Missile")) { //missile launch
					AudioSource missile = missileSounds[missileSoundCounter % missileSounds.Length].audio;
					if (!missile.isPlaying) {
						missile.pitch = Random.Range(.5f, .7f);
						// The volume stays on the shared source until another branch sets it.
						missile.volume = .2f;
						missile.gameObject.transform.position = go.transform.position;
						missile.Play();
						missileSoundCounter++;
						
					}
				}
				else if (go.name.Contains("DepthChargeDropper_Prefab")) {		//helix bomb (main enemy bomb of game)'
					// Slot selection works like the generic branch, using the bomb-drop array and
					// its own counter.
					AudioSource helixBombDrop = helixBomberBombDropSounds[helixBomberBombDropSoundCounter % helixBomberBombDropSounds.Length].audio;
					helixBombDrop.pitch = Random.Range(.95f, 1.15f);
					helixBombDrop.gameObject.transform.position = go.transform.position;
					helixBombDrop.Play();
					helixBomberBombDropSoundCounter++;
					
				}
				else if (go.name.Contains("DepthCharge")) {	//DC probably not used
					AudioSource genBallistic = genericBallisticSounds[genericBallisticSoundCounter % genericBallisticSounds.Length].audio;
					genBallistic.pitch = Random.Range(.9f, 1.1f);
					genBallistic.gameObject.transform.position = go.transform.position;
					genBallistic.Play();
					genericBallisticSoundCounter++;
					
				}
				
				
			
				
				
				// This ancestry check runs after the name-based branch, so one call can play two
				// sounds. Only a fifth-level ancestor whose name contains "Boss_Turret" chooses
				// the quad-barrel sound. Every shallower hierarchy, and every other name, falls
				// through to one of the identical generic cannon blocks.
				if (go.transform.parent.parent != null) {
					/////Enemy parent section
					if (go.transform.parent.parent.parent != null) {
						if (go.transform.parent.parent.parent.parent != null) {
							if (go.transform.parent.parent.parent.parent.parent != null) {
								if (go.transform.parent.parent.parent.parent.parent.name.Contains("Boss_Turret")) {	//Boss4 fire sound loop
									AudioSource quad = quadBarrelSounds[quadBarrelSoundCounter % quadBarrelSounds.Length].audio;
									// As above, a slot that is still playing suppresses this sound
									// without advancing the counter.
									if (!quad.isPlaying) {
										quad.pitch = Random.Range(.25f, .65f);
										quad.volume = 1.0f;
										quad.gameObject.transform.position = go.transform.position;
										quad.Play();
										quadBarrelSoundCounter++;
									}
								}
								else {	//use generic for canons
									AudioSource genBallistic3FP = genericBallisticSounds[genericBallisticSoundCounter % genericBallisticSounds.Length].audio;
									// The wider pitch range, 0.8 to 1.2, sets these cannon shots
									// apart from the lower-pitched big-gun sound played at 0.25 to
									// 0.35.
									genBallistic3FP.pitch = Random.Range(.8f, 1.2f);
									genBallistic3FP.gameObject.transform.position = go.transform.position;
									genBallistic3FP.Play();
									genericBallisticSoundCounter++;
								}
							}
							else {	//use generic for canons
								AudioSource genBallistic3FP = genericBallisticSounds[genericBallisticSoundCounter % genericBallisticSounds.Length].audio;
								genBallistic3FP.pitch = Random.Range(.8f, 1.2f);
								genBallistic3FP.gameObject.transform.position = go.transform.position;
								genBallistic3FP.Play();
								genericBallisticSoundCounter++;
							}
						}
						else {	//use generic for canons
							AudioSource genBallistic3FP = genericBallisticSounds[genericBallisticSoundCounter % genericBallisticSounds.Length].audio;
							genBallistic3FP.pitch = Random.Range(.8f, 1.2f);
							genBallistic3FP.gameObject.transform.position = go.transform.position;
							genBallistic3FP.Play();
							genericBallisticSoundCounter++;
						}
					}
					else {	//use generic for canons
						AudioSource genBallistic3FP = genericBallisticSounds[genericBallisticSoundCounter % genericBallisticSounds.Length].audio;
						genBallistic3FP.pitch = Random.Range(.8f, 1.2f);
						genBallistic3FP.gameObject.transform.position = go.transform.position;  //need this, as some sounds use this weapon
						genBallistic3FP.Play();
						genericBallisticSoundCounter++;
					}
				}
				else {	//use generic for canons
					AudioSource genBallistic3FP = genericBallisticSounds[genericBallisticSoundCounter % genericBallisticSounds.Length].audio;
					genBallistic3FP.pitch = Random.Range(.8f, 1.2f);
					genBallistic3FP.gameObject.transform.position = go.transform.position;
					genBallistic3FP.Play();
					genericBallisticSoundCounter++;
				}

				
				
			}
		}
		else {//Tug's guns
		 	// The player's guns play whatever distance they are at and have no check for a slot
		 	// that is still playing, so a rapid shot can restart a source mid-sound.
		 	AudioSource ballistic = mainBallisticSounds[mainBallisticSoundCounter % mainBallisticSounds.Length].audio;
						// Pitch is scaled from its current value rather than set, so it drifts
						// over repeated calls; for example, 1.0 times 1.02 gives 1.02, then times
						// 0.99 gives about 1.01.
						ballistic.pitch = ballistic.pitch * Random.Range(.98f, 1.02f);
						// Volume is 0.2 times lvl, kept within 0.1 to 0.5. lvl 1 gives 0.2, lvl 3
						// gives 0.6 clamped to 0.5, and lvl 0.25 gives 0.05 raised to 0.1.
						ballistic.volume = Mathf.Clamp(.2f * lvl, .1f, .5f);
						ballistic.gameObject.transform.position = go.transform.position;
						ballistic.Play();
				mainBallisticSoundCounter++;
		}
	}
}
