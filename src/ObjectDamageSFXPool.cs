/*
 * Keeps per-enemy-type pools of damage sound objects and plays a pooled sound at the position of
 * whatever was hit. Start scans this object's named child groups and fills one array per group.
 * PlayDamageSound then uses the hit object's name to pick a group, chooses a random entry and
 * takes its first child AudioSource. It sets pitch, rolloff distances and volume, moves the source
 * to the hit point and plays it. Most branches skip a source that is still playing, so a burst of
 * hits only sounds as often as free sources allow.
 */
using UnityEngine;

public class ObjectDamageSFXPool : MonoBehaviour
{

	
	/// <summary>
	/// Player object found by tag in Start; PlayDamageSound measures distance from it and never
	/// plays a sound for hits on the player itself.
	/// </summary>
	private GameObject tugRef;
	private AudioUtilities au;
	
	/// <summary>
	/// Public so they show in the Inspector, but Start replaces every one of these arrays with what
	/// it finds among the children.
	/// </summary>
	public GameObject[] genericDamageSounds;
	/// <summary>
	/// Each counter holds the number of matches while Start fills its staging array, then is reset
	/// to zero once the final array is built.
	/// </summary>
	private int genericDamageSoundCounter;
	
	public GameObject[] fiveSideDamageSounds;
	private int fiveSideDamageSoundCounter;

	public GameObject[] sevenSideDamageSounds;
	private int sevenSideDamageSoundCounter;

	public GameObject[] nineSideDamageSounds;
	private int nineSideDamageSoundCounter;

	public GameObject[] elevenSideDamageSounds;
	private int elevenSideDamageSoundCounter;

	public GameObject[] spiderDamageSounds;
	private int spiderDamageSoundCounter;

	public GameObject[] asteroidDamageSounds;
	private int asteroidDamageSoundCounter;

	public GameObject[] noDamageSounds;
	private int noDamageSoundCounter;

	public GameObject[] Boss07DamageSounds;
	private int Boss07DamageSoundCounter;

	/// <summary>
	/// Hits farther than this from the player play no sound at all.
	/// </summary>
	public float maxDistance = 100.0f;
	
	// Use this for initialization
	void Start ()
	{

		au = AudioUtilities.Instance;
		
		tugRef = GameObject.FindWithTag("Player");
		
		// Staging buffers hold at most ten entries per group, so a group with more than ten
		// matching children overflows its buffer in the scan below.
		GameObject[] fauxGenericDamageSounds = new GameObject[10];
		genericDamageSoundCounter = 0;
		
		GameObject[] fauxFiveSideDamageSounds = new GameObject[10];
		fiveSideDamageSoundCounter = 0;
		
		GameObject[] fauxSevenSideDamageSounds = new GameObject[10];
		sevenSideDamageSoundCounter = 0;
		
		GameObject[] fauxNineSideDamageSounds = new GameObject[10];
		nineSideDamageSoundCounter = 0;
		
		GameObject[] fauxElevenSideDamageSounds = new GameObject[10];
		elevenSideDamageSoundCounter = 0;
		
		GameObject[] fauxSpiderDamageSounds = new GameObject[10];
		spiderDamageSoundCounter = 0;
		
		GameObject[] fauxAsteroidDamageSounds = new GameObject[10];
		asteroidDamageSoundCounter = 0;
		
		GameObject[] fauxNoDamageSounds = new GameObject[10];
		noDamageSoundCounter = 0;

		GameObject[] fauxBoss07DamageSounds = new GameObject[10];
		Boss07DamageSoundCounter = 0;
		
		// A direct child is matched on its exact name, and its own children are matched on a
		// substring of their names. Example: child "generic" with grandchildren "genericDamage1"
		// and "genericDamage2" gives a count of 2.
		foreach (Transform t in this.gameObject.transform)
		{
			if (t.gameObject.name == "generic")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("genericDamage") > -1)
					{
						fauxGenericDamageSounds[genericDamageSoundCounter] = et.gameObject;
						genericDamageSoundCounter++;
					}	
				}
			}
			if (t.gameObject.name == "5side")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("5sideDamage") > -1)
					{
						fauxFiveSideDamageSounds[fiveSideDamageSoundCounter] = et.gameObject;
						fiveSideDamageSoundCounter++;
					}	
				}
			}
	
			if (t.gameObject.name == "7side")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("7sideDamage") > -1)
					{
						fauxSevenSideDamageSounds[sevenSideDamageSoundCounter] = et.gameObject;
						sevenSideDamageSoundCounter++;
					}	
				}
			}
			
			if (t.gameObject.name == "9side")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("9sideDamage") > -1)
					{
						fauxNineSideDamageSounds[nineSideDamageSoundCounter] = et.gameObject;
						nineSideDamageSoundCounter++;
					}	
				}
			}	
			
			if (t.gameObject.name == "11side")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("11sideDamage") > -1)
					{
						fauxElevenSideDamageSounds[elevenSideDamageSoundCounter] = et.gameObject;
						elevenSideDamageSoundCounter++;
					}	
				}
			}				
			if (t.gameObject.name == "Spider")
			{
				au.pp("BLAHBLAH");
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("spiderDamage") > -1)
					{
						fauxSpiderDamageSounds[spiderDamageSoundCounter] = et.gameObject;
						spiderDamageSoundCounter++;
					}	
				}				
			}	
			
			if (t.gameObject.name == "asteroids")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("asteroidDamage") > -1)
					{
						fauxAsteroidDamageSounds[asteroidDamageSoundCounter] = et.gameObject;
						asteroidDamageSoundCounter++;
					}	
				}				
			}	
			
			// This group's entries are matched on "invuln", not on a "...Damage" pattern.
			if (t.gameObject.name == "NoDamage")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("invuln") > -1)
					{
						fauxNoDamageSounds[noDamageSoundCounter] = et.gameObject;
						noDamageSoundCounter++;
					}	
				}				
			}

			if (t.gameObject.name == "07Boss")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("07Boss") > -1)
					{
						fauxBoss07DamageSounds[Boss07DamageSoundCounter] = et.gameObject;
						Boss07DamageSoundCounter++;
					}	
				}				
			}
		}
		
		

		
		// Copies only the filled slots, so each public array is exactly as long as its match
		// count. A group with no matches becomes an empty array, and playing from it fails later.
		genericDamageSounds = new GameObject[genericDamageSoundCounter];
		for (int i = 0; i < genericDamageSounds.Length; i++)
		{
			genericDamageSounds[i] = fauxGenericDamageSounds[i];
		}
		genericDamageSoundCounter = 0;
				
		
		
		
		
		fiveSideDamageSounds = new GameObject[fiveSideDamageSoundCounter];
		for (int i = 0; i < fiveSideDamageSounds.Length; i++)
		{
			fiveSideDamageSounds[i] = fauxFiveSideDamageSounds[i];
		}
		fiveSideDamageSoundCounter = 0;
		
		
		
		sevenSideDamageSounds = new GameObject[sevenSideDamageSoundCounter];
		for (int i = 0; i < sevenSideDamageSounds.Length; i++)
		{
			sevenSideDamageSounds[i] = fauxSevenSideDamageSounds[i];
		}
		sevenSideDamageSoundCounter = 0;		
		
		
		nineSideDamageSounds = new GameObject[nineSideDamageSoundCounter];
		for (int i = 0; i < nineSideDamageSounds.Length; i++)
		{
			nineSideDamageSounds[i] = fauxNineSideDamageSounds[i];
		}
		nineSideDamageSoundCounter = 0;
		
		
		elevenSideDamageSounds = new GameObject[elevenSideDamageSoundCounter];
		for (int i = 0; i < elevenSideDamageSounds.Length; i++)
		{
			elevenSideDamageSounds[i] = fauxElevenSideDamageSounds[i];
		}
		elevenSideDamageSoundCounter = 0;
		
		
		spiderDamageSounds = new GameObject[spiderDamageSoundCounter];
		for (int i = 0; i < spiderDamageSounds.Length; i++)
		{
			spiderDamageSounds[i] = fauxSpiderDamageSounds[i];
		}
		spiderDamageSoundCounter = 0;	
		
		asteroidDamageSounds = new GameObject[asteroidDamageSoundCounter];
		for (int i = 0; i < asteroidDamageSounds.Length; i++)
		{
			asteroidDamageSounds[i] = fauxAsteroidDamageSounds[i];
		}
		asteroidDamageSoundCounter = 0;
		
		noDamageSounds = new GameObject[noDamageSoundCounter];
		for (int i = 0; i < noDamageSounds.Length; i++)
		{
			noDamageSounds[i] = fauxNoDamageSounds[i];
		}
		noDamageSoundCounter = 0;


		Boss07DamageSounds = new GameObject[Boss07DamageSoundCounter];
		for (int i = 0; i < Boss07DamageSounds.Length; i++)
		{
			Boss07DamageSounds[i] = fauxBoss07DamageSounds[i];
		}
		Boss07DamageSoundCounter = 0;
		
		
		fauxGenericDamageSounds = null;
		fauxFiveSideDamageSounds = null;
		fauxSevenSideDamageSounds = null;
		fauxNineSideDamageSounds = null;
		fauxElevenSideDamageSounds = null;
		fauxSpiderDamageSounds = null;
		fauxAsteroidDamageSounds = null;
		fauxBoss07DamageSounds = null;
	}

	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// dfactor scales volume for most groups. It is clamped to 1..100, so values below 1, including
	/// zero and negatives, act as 1.
	/// </summary>
	public void PlayDamageSound(GameObject go, float dfactor = 1.0f)
	{
		// Returns without sound while the game is stopped.
		if (MetaSFX.Instance.gameStopped)
			return;
		
		float maxForce = 100.0f;
		// Example: dfactor 0.3 becomes 1, dfactor 250 becomes 100.
		dfactor = Mathf.Clamp(dfactor,1.0f,maxForce);
		
		float scaledDFactor = dfactor/maxForce;
		
		// Divides by the enemy's level plus one, so a level-2 enemy gets one third of the scaled
		// value.
		if (go.GetComponentInChildren<EnemyStyle>() != null)
			scaledDFactor *= 1.0f/((int)go.GetComponentInChildren<EnemyStyle>().level+1.0f);
		
		// The first condition compares transforms, which excludes only the player object itself.
		if ((go.transform != tugRef.transform)  && (Vector3.Distance(go.transform.position,tugRef.transform.position) < maxDistance))
		{
			// Names are tested in this order and the first match wins. A name containing both
			// "Spider" and "Asteroid" uses the spider group, for example.
			if (go.name.Contains("5Side")) 
			{
				// The int form of Random.Range excludes its upper bound, so the index is always
				// within the array, but the group must not be empty.
				AudioSource myDamageSound = fiveSideDamageSounds[Random.Range(0,fiveSideDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					myDamageSound.pitch = Random.Range(0.8f,1.2f);
					myDamageSound.minDistance = 10;
					// Escort ships get a longer rolloff (400), so their hits stay audible farther
					// away.
					if (go.name.Contains("Escort"))
						myDamageSound.maxDistance = 400;
					else
						myDamageSound.maxDistance = 100;
					
					// Example: dfactor 1 with a group volume of 1 gives 0.5; dfactor 5 gives 2.5,
					// which is capped at 1.
					myDamageSound.volume = Mathf.Clamp(0.5f*dfactor*au.CollisionGroupVolume,0.01f,1.0f);
					
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
				}
			}
			else if (go.name.Contains("7Side")) 
			{
				AudioSource myDamageSound = sevenSideDamageSounds[Random.Range(0,sevenSideDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					// This group uses a wider, lower pitch range than the others.
					myDamageSound.pitch = Random.Range(0.5f,1.2f);
					myDamageSound.minDistance = 10;
					myDamageSound.maxDistance = 100;
					myDamageSound.volume = Mathf.Clamp(0.8f*dfactor*au.CollisionGroupVolume,0.01f,1.0f);
					
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
				}
			}
			else if (go.name.Contains("9Side"))				
			{
				AudioSource myDamageSound = nineSideDamageSounds[Random.Range(0,nineSideDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					myDamageSound.pitch = Random.Range(0.8f,1.2f);
					myDamageSound.minDistance = 10;
					myDamageSound.maxDistance = 100;
					myDamageSound.volume = Mathf.Clamp(0.5f*dfactor*au.CollisionGroupVolume,0.01f,1.0f);
					
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
				}
			}			
			else if (go.name.Contains("11Side"))				
			{
				AudioSource myDamageSound = elevenSideDamageSounds[Random.Range(0,elevenSideDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					myDamageSound.pitch = Random.Range(0.8f,1.2f);
					myDamageSound.minDistance = 10;
					myDamageSound.maxDistance = 100;
					myDamageSound.volume = Mathf.Clamp(0.5f*dfactor*au.CollisionGroupVolume,0.01f,1.0f);
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
				}
			}				
			else if (go.name.Contains("Spider"))				
			{
				AudioSource myDamageSound = spiderDamageSounds[Random.Range(0,spiderDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					// Spider hits ignore dfactor and the group volume: pitch is low, volume is
					// fixed at 0.5 and rolloff is long.
					myDamageSound.pitch = Random.Range(0.4f,0.6f);
					myDamageSound.minDistance = 100;
					myDamageSound.maxDistance = 300;
					myDamageSound.volume = 0.5f;
					
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
				}
			}				
			else if (go.name.Contains("3Side"))				
			{
				AudioSource myDamageSound = genericDamageSounds[Random.Range(0,genericDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					myDamageSound.pitch = Random.Range(0.8f,1.2f);
					myDamageSound.minDistance = 10;
					myDamageSound.maxDistance = 100;
					// This group and the groups below leave out the collision group volume. Their
					// volume follows only dfactor, within the clamp's own ceiling.
					myDamageSound.volume = Mathf.Clamp(0.2f*dfactor,0.01f,0.5f);
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
				}
			}			
			else if ((go.name.Contains("Asteroid")) || (go.name.Contains("Spawner")))			
			{
				// Asteroids and spawners share the asteroid group. Volume reaches its 0.6 ceiling
				// once dfactor is 1.5 or more.
				AudioSource myDamageSound = asteroidDamageSounds[Random.Range(0,asteroidDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					myDamageSound.pitch = Random.Range(0.8f,1.2f);
					myDamageSound.minDistance = 10;
					myDamageSound.maxDistance = 100;
					myDamageSound.volume = Mathf.Clamp(0.4f*dfactor,0.01f,0.6f);
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
				}
			}				
			else if (go.name.Contains("QuadBarrel")) 
			{
				// The index is kept so that a second, neighbouring entry can be layered on top.
				int myRand = Random.Range(0,asteroidDamageSounds.Length);
				AudioSource myDamageSound = asteroidDamageSounds[myRand].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					myDamageSound.pitch = Random.Range(0.8f,1.2f);
					myDamageSound.minDistance = 10;
					myDamageSound.maxDistance = 100;
					myDamageSound.volume = Mathf.Clamp(0.8f*dfactor,0.01f,1.0f);
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
					
					// Uses the next entry, wrapping around. Example: with 3 entries and myRand 2
					// it uses index 0. The second source is pitched about double. With a single
					// entry it is the source just started, so it is skipped as still playing.
					myDamageSound = asteroidDamageSounds[(myRand + 1) % asteroidDamageSounds.Length].GetComponentsInChildren<AudioSource>()[0];
					if (myDamageSound.isPlaying == false)
					{
						myDamageSound.pitch = Random.Range(1.6f,2.4f);				
						myDamageSound.minDistance = 10;
						myDamageSound.maxDistance = 100;
						myDamageSound.volume = Mathf.Clamp(0.8f*dfactor,0.01f,1.0f);
						myDamageSound.gameObject.transform.position = go.transform.position;
						myDamageSound.Play();
					}
				}
			}
			
			else if (go.name.Contains("Boss_Body")) 
			{
				// Unlike the other branches, this one has no isPlaying check, so a repeated hit
				// restarts the sound.
				AudioSource myDamageSound = Boss07DamageSounds[Random.Range(0,Boss07DamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				myDamageSound.pitch = Random.Range(0.8f,1.2f);
				myDamageSound.minDistance = 10;
				myDamageSound.maxDistance = 300;
				myDamageSound.volume = 1.0f;
				myDamageSound.gameObject.transform.position = go.transform.position;
				myDamageSound.Play();
			}
			
			else
			{
				
				// Names that match no earlier branch fall back to the generic group at low volume:
				// dfactor 5 already reaches the 0.5 ceiling.
				AudioSource myDamageSound = genericDamageSounds[Random.Range(0,genericDamageSounds.Length)].GetComponentsInChildren<AudioSource>()[0];
				
				if (myDamageSound.isPlaying == false)
				{
					myDamageSound.pitch = Random.Range(0.8f,1.2f);
					myDamageSound.minDistance = 10;
					myDamageSound.maxDistance = 100;
					myDamageSound.volume = Mathf.Clamp(0.1f*dfactor,0.01f,0.5f);
					myDamageSound.gameObject.transform.position = go.transform.position;
					myDamageSound.Play();
					genericDamageSoundCounter++;
				}
			}
		}
	}
}
