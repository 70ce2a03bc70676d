/*
 * A drifting astronaut pickup. It drifts toward a chosen point and sometimes prepares a character
 * voice line. It also plays its SOS loop and keeps an oxygen meter tied to its lifespan. When the
 * player or the player's train touches it, it adds points, hides itself and leaves play.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Point Drops/Astronaut")]
public class AstronautBehavior : PointDropBehavior {
	
	public GameObject meter;
	public CharacterText characterText1;
	public bool driftToTug = true;
	public float driftSourceDistance = 50f;
	public Vector3 offset = Vector3.zero;
	
	private AudioUtilities au;
	private AudioSource sosLoop;
	
	/// <summary>
	/// The lerp in FixedUpdate multiplies by this, so lowering it slows the drift over time.
	/// </summary>
	private float delta = 1f; //Magnitude of lag bewteen tug and current location, will approach 0 or some minimum
	
	public float rotationSpeedMin = 0.1f;
	public float rotationSpeedMax = 0.5f;
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		
		if (offset == Vector3.zero) {
			// With no offset set, the target is a random point up to driftSourceDistance away on x
			// and z, at the same height.
			offset = new Vector3(Random.Range(transform.localPosition.x-driftSourceDistance,transform.localPosition.x+driftSourceDistance),transform.localPosition.y,Random.Range(transform.localPosition.z-driftSourceDistance,transform.localPosition.z+driftSourceDistance));
		}
		
		if ( driftToTug ) {
			// This moves the target 70% of the way to the player: an offset x of 0 and a player x
			// of 100 give 70.
			offset = Vector3.Lerp(offset,GameController.Instance.playerReference.transform.position,0.7f);
		}
		
		CharacterText.BuildDatabase();
		// The integer Range returns 0 to 9, so only 7, 8 and 9 pass, a 3 in 10 chance.
		if ( Random.Range(0,10) > 6 ) { 
			// Index 0 of the database is never picked.
			int characterIndex = Random.Range(1,CharacterText.database.Count);
			Hashtable table = (Hashtable)CharacterText.database[characterIndex];
			// The max is exclusive, so any pickup line can be chosen.
			int voiceIndex = Random.Range(0,((System.Collections.Generic.List<string>)table["Pickup"]).Count);
			string voiceLine = ((System.Collections.Generic.List<string>)table["Pickup"])[voiceIndex];
			// The third argument grows by 0.1 per character, so a 40-character line gives 5.
			GameObject t = CharacterText.Generate((string)table["Character"],voiceLine,(1f+voiceLine.Length*0.1f),string.Empty);
			characterText1 = t.GetComponent<CharacterText>();
		} 
		
		au = AudioUtilities.Instance;
		AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();
		foreach(AudioSource s in sources) {
			// Every child source whose clip name contains astronautSOS is scaled by the
			// environment volume, clamped to 0..1, and played. If several match, the last one is
			// kept in sosLoop.
			if (s.clip != null && s.clip.name.IndexOf("astronautSOS") > -1) {
				sosLoop = s;
				sosLoop.volume = Mathf.Clamp(s.volume*au.EnvironmentGroupVolume,0.0f,1.0f);
				sosLoop.Play();
			}
		}
		
		RotateNamed rn = GetComponent<RotateNamed>();
		if ( rn != null ) {
			rn.speed = Random.Range(0.1f,0.5f);
		}
	}
	
	void FixedUpdate(){
		if (meter == null){
			// The first physics step only creates the meter and returns, so drift begins on the
			// next step.
			meter = ((GameObject)Instantiate(Resources.Load("Prefabs/OxygenMeter_Prefab")));
			return;
		} else {
			meter.GetComponent<MeterBehavior>().target = gameObject; 
			meter.GetComponent<MeterBehavior>().meterMax = this.maxLifespan; 
			meter.GetComponent<MeterBehavior>().meterCurrent = this.lifespan; 
			// The meter is destroyed once less than half a unit of lifespan remains.
			if (lifespan < 0.5f){
				Destroy(meter);
			}
			
		}
		
		// delta drops by 0.001 per physics step, from 1 down to about 0.01 after roughly 990
		// steps.
		if ( delta > 0.01f ) { delta -= 0.001f; }
		transform.localPosition = Vector3.Lerp(transform.localPosition,offset,Time.deltaTime*delta);
		
		// The object's own audio source stops while the game is stopped and restarts otherwise.
		if (MetaSFX.Instance.gameStopped) {
			audio.Stop();
		} else {
			if (audio.isPlaying == false) { 
				audio.Play();
			}
		}
	}
	
	public override void OnCollisionEnter(Collision c) {
		HandleHit(c.gameObject);
	}
	
	public override void OnTriggerEnter(Collider c) {
		HandleHit(c.gameObject);
	}
	
	/// <summary>
	/// Collisions and triggers both end up here. Renderers and colliders are switched off before
	/// RemoveFromPlay, so a second hit in the same step finds nothing to touch.
	/// </summary>
	private void HandleHit(GameObject g) {
		if (g.tag == "Player" || IsInPlayerTrain(g)) {
			AddPoints();
			audio.Stop();
			PlayerSFX ps = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<PlayerSFX>();
			ps.playPickupSound("astronaut");
			if ( characterText1 != null ) {
				characterText1.Register();
			}
			MeshRenderer[] meshes = gameObject.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer mr in meshes) {
				mr.enabled = false;
			}
			// Disabling colliders also stops trigger calls from the Train code
			Collider[] cs = gameObject.GetComponentsInChildren<Collider>();
			foreach(Collider col in cs) {
				col.enabled = false;
			}
			RemoveFromPlay();
		}
	}
}
