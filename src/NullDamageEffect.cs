/*
 * Spawns a short-lived flash effect and animates it. Generate clones the effect prefab and a
 * randomly picked burst prefab, parents the burst under it, then scales and places it. It copies
 * speed and hold into rampSpeed and ticker, emits 20 burst particles and schedules destruction.
 * Update grows tint and scale while ticker is positive, counts ticker down only at full ramp, then
 * fades and shrinks at double speed; the first instance started alone runs Gen.
 */
using UnityEngine;
using System.Collections;

public class NullDamageEffect : MonoBehaviour 
{
	private float ramp;
	private Vector3 pScale;
	
	public static NullDamageEffect instance;
	public float rampSpeed = 2F;
	public float ticker = 0.5F;
	
	/// <summary>
	/// Prefab names under Prefabs/SimpleBursts; Generate picks one uniformly, since the int
	/// Random.Range excludes bursts.Length.
	/// </summary>
	public static string[] bursts = new string[]{"SquareBurst", "TriangleBurst"};
	public static void Generate(Vector3 atPosition, float speed, float hold, float size)
	{	
		GameObject effect = (GameObject)Resources.Load("Prefabs/NullDamageEffect_Prefab");
		
		GameObject burst = (GameObject)Resources.Load("Prefabs/SimpleBursts/"+bursts[Random.Range(0, bursts.Length)]);
		GameObject newEffect = (GameObject)GameObject.Instantiate(effect);
		GameObject newBurst = (GameObject)GameObject.Instantiate(burst);
		
		newBurst.transform.parent = newEffect.transform;
		// GetComponentInChildren searches the object itself first, so this multiplies the effect
		// root's own scale by size.
		newEffect.GetComponentInChildren<Transform>().localScale = newEffect.GetComponentInChildren<Transform>().localScale * size;
		newEffect.transform.localPosition = atPosition;
		
		newEffect.GetComponent<NullDamageEffect>().rampSpeed = speed;
		newEffect.GetComponent<NullDamageEffect>().ticker = hold;
		
		newBurst.GetComponentInChildren<ParticleSystem>().Emit(20);
		// Lifetime is speed*5 seconds, e.g. speed 2 gives 10 s, whatever hold is.
		newEffect.GetComponent<NullDamageEffect>().DestroyAfter(speed*5F);
	}
	
	void Start () {
		gameObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", Color.black*0F);
		pScale = gameObject.GetComponentInChildren<Transform>().localScale;
		gameObject.GetComponentInChildren<Transform>().localScale = Vector3.zero;
		// Only the first instance keeps spawning a new random effect every 5 seconds until it is
		// destroyed; the effects it spawns do not spawn more.
		if(instance == null)
		{
			instance = this;
			StartCoroutine("Gen");
		}
	}
	
	IEnumerator Gen()
	{
		while(true)
		{
			yield return new WaitForSeconds(5F);
			// Every coordinate gets the same value in 0 to 10, so effects appear along the x=y=z
			// diagonal.
			Generate(Vector3.one*Random.Range(0F, 10F), Random.Range(0.1F, 3F), Random.Range(0.5F, 2F), Random.Range(1F, 2F));
		}
	}
	
	public void DestroyAfter(float time)
	{
		Destroy(gameObject, time);
	}
	
	// Update is called once per frame
	void Update () {
		Color newRampColor = new Color(ramp*Random.Range(0F, 1F), ramp*Random.Range(0F, 1F), ramp*Random.Range(0F, 1F), ramp*0.25F);
		gameObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", newRampColor);
		
		if(ticker > 0F)
		{
			// Ramp rises by rampSpeed per second, capped at 1: with rampSpeed 2 it is full after
			// 0.5 s, when alpha peaks at 0.25.
			ramp = Mathf.Min(ramp+Time.deltaTime*rampSpeed, 1F);
			gameObject.GetComponentInChildren<Transform>().localScale = Vector3.Lerp(gameObject.GetComponentInChildren<Transform>().localScale, pScale*ramp, Time.deltaTime*rampSpeed);
		}
		else
		{
			ramp = Mathf.Max(ramp-Time.deltaTime*rampSpeed*2F, 0F);
			gameObject.GetComponentInChildren<Transform>().localScale = Vector3.Lerp(gameObject.GetComponentInChildren<Transform>().localScale, Vector3.zero, Time.deltaTime*rampSpeed*2F);
		}
		
		// Exact comparison works because Mathf.Min clamps ramp to exactly 1; the hold countdown
		// starts only then.
		if(ramp == 1F)
			ticker -= Time.deltaTime;
	}
}
