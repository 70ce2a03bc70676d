/*
 * Plays pooled explosion sounds where objects are destroyed. Start finds a boss explosion source
 * and fills generic and asteroid arrays from named child groups. PlayExplosionSound cycles through
 * those arrays in order rather than picking at random.
 */
using UnityEngine;

public class ObjectExplosionSFXPool : MonoBehaviour
{

	
	private GameObject tugRef;
	
	public GameObject[] genericExplosionSounds;
	private int genericExplosionSoundCounter;
	
	public GameObject[] asteroidExplosionSounds;
	private int asteroidExplosionSoundCounter;
	
	/// <summary>
	/// The boss and freighter cases below play this one source.
	/// </summary>
	private AudioSource bossExplosionSound;
	
	public float maxDistance = 100.0f;


	// Use this for initialization
	void Start ()
	{
		tugRef = GameObject.FindWithTag("Player");
		
		GameObject[] fauxGenericExplosionSounds = new GameObject[10];
		genericExplosionSoundCounter = 0;
		
		GameObject[] fauxAsteroidExplosionSounds = new GameObject[10];
		asteroidExplosionSoundCounter = 0;
		
		// Matched on the clip name, not the object name; if several clips match, the last one
		// found is kept.
		foreach (AudioSource a in this.gameObject.GetComponentsInChildren<AudioSource>())
		{
			if (a.clip.name.Contains("07Boss"))
			{
				bossExplosionSound = a;
			}
		}
		
		// Same scan as the damage pool: exact child names, then substring matches on
		// grandchildren, with at most ten per group.
		foreach (Transform t in this.gameObject.transform)
		{
			if (t.gameObject.name == "generic")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("genericExplosion") > -1)
					{
						fauxGenericExplosionSounds[genericExplosionSoundCounter] = et.gameObject;
						genericExplosionSoundCounter++;
					}	
				}
			}

			if (t.gameObject.name == "asteroids")
			{
				foreach (Transform et in t.gameObject.transform)
				{
					if (et.gameObject.name.IndexOf("asteroidExplosion") > -1)
					{
						fauxAsteroidExplosionSounds[asteroidExplosionSoundCounter] = et.gameObject;
						asteroidExplosionSoundCounter++;
					}	
				}
			}
		}
		
		
		genericExplosionSounds = new GameObject[genericExplosionSoundCounter];
		for (int i = 0; i < genericExplosionSounds.Length; i++)
		{
			genericExplosionSounds[i] = fauxGenericExplosionSounds[i];
		}
		genericExplosionSoundCounter = 0;
		
		asteroidExplosionSounds = new GameObject[asteroidExplosionSoundCounter];
		for (int i = 0; i < asteroidExplosionSounds.Length; i++)
		{
			asteroidExplosionSounds[i] = fauxAsteroidExplosionSounds[i];
		}
		asteroidExplosionSoundCounter = 0;
	}

	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	
	public void PlayExplosionSound(GameObject go)
	{
		if (go.name.Contains("Boss_Body"))
		{
			// The boss case also starts success music and then still falls through to the distance
			// check below.
			StartCoroutine(MetaSFX.Instance.jukebox.PlaySuccessMusic());
			bossExplosionSound.Play();
		}
		
		if (go.name.Contains("Freighter"))
		{
			// Pitch set here stays on the shared source, so a later boss explosion plays at this
			// pitch too.
			bossExplosionSound.pitch = Random.Range(1.2f,1.4f);
			bossExplosionSound.Play();
		}
		
		if (Vector3.Distance(go.transform.position,tugRef.transform.position) < maxDistance)
		{
			if ((go.name.Contains("Asteroid")) || (go.name.Contains("Spawner")))
			{
				// The counter modulo the array length plays entries in turn. Example: with 3
				// entries, calls use 0, 1, 2, 0. An empty array makes the modulo throw.
				AudioSource myExplosion = asteroidExplosionSounds[asteroidExplosionSoundCounter % asteroidExplosionSounds.Length].audio;
				myExplosion.pitch = Random.Range(0.8f,1.2f);
				myExplosion.gameObject.transform.position = go.transform.position;
				myExplosion.Play();
				asteroidExplosionSoundCounter++;
			}
			else
			{
				AudioSource myExplosion = genericExplosionSounds[genericExplosionSoundCounter % genericExplosionSounds.Length].audio;
				myExplosion.pitch = Random.Range(0.8f,1.2f);
				myExplosion.minDistance = 20;
				myExplosion.maxDistance = 100;
				myExplosion.volume = 0.8f;
				myExplosion.gameObject.transform.position = go.transform.position;
				myExplosion.Play();
				genericExplosionSoundCounter ++;
			}
		}
	}				
}
