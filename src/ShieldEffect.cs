/*
 * Shows a shield bubble over a target and plays hit sounds. For good guys, Start gathers the
 * AudioSources whose clip name contains shieldColl from the
 * SFXPools/ObjectDamageSFXPools/ship/Shields object. Update sizes the shield once to the target's
 * largest x or z bound, then eases the tint toward the side's colour and toward full alpha while
 * isActive. Play shows the shield for two seconds through DoPlay and, for good guys, plays a
 * collision sound.
 */
using UnityEngine;
using System.Collections;

public class ShieldEffect : MonoBehaviour 
{
	public Color goodGuyColor;
	public Color badGuyColor;
	public bool isActive;
	public bool isGoodGuy;
	public GameObject target;
	private MeshRenderer mr;
	private float currentAlpha;
	private Color currentColor;
	private float scale;
	
	public AudioSource[] shieldColls;
	int shieldCollCounter;
	
	// Use this for initialization
	void Start () 
	{
		if(isGoodGuy)
		{
			// Temporary buffer holds at most ten matching sources; the exact-size shieldColls
			// array is copied from it.
			AudioSource[] pool = new AudioSource[10];
			shieldCollCounter = 0;
			AudioSource[] candidates;
			candidates = GameObject.Find("SFXPools/ObjectDamageSFXPools/ship/Shields").GetComponents<AudioSource>();
			foreach(AudioSource a in candidates)
			{
				if(a.clip.name.IndexOf("shieldColl") > -1)
				{
					pool[shieldCollCounter] = a;
					shieldCollCounter++;
				}
			}
			
			shieldColls = new AudioSource[shieldCollCounter];
			
			for(int i = 0; i < shieldColls.Length; i++)
				shieldColls[i] = pool[i];
			
			pool = null;
			shieldCollCounter = 0;
		}
		mr = gameObject.GetComponentInChildren<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(target != null)
		{
			if(scale == 0F)
			{
				foreach(MeshRenderer obj in target.GetComponentsInChildren<MeshRenderer>())
				{
					if(obj.bounds.size.x > scale)
						scale = obj.bounds.size.x;
	
					if(obj.bounds.size.z > scale)
						scale = obj.bounds.size.z;
				}
			}
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one*scale, Time.deltaTime);
		}
		Color currentMaterialColor = mr.material.GetColor("_TintColor");
		currentMaterialColor.a = Mathf.Lerp(currentMaterialColor.a, currentAlpha, Time.deltaTime);
		currentMaterialColor.r = Mathf.Lerp(currentMaterialColor.r, currentColor.r, Time.deltaTime);
		currentMaterialColor.g = Mathf.Lerp(currentMaterialColor.g, currentColor.g, Time.deltaTime);
		currentMaterialColor.b = Mathf.Lerp(currentMaterialColor.b, currentColor.b, Time.deltaTime);
		mr.material.SetColor("_TintColor", currentMaterialColor);
		
		// Goals set here take effect in the next frame's lerp.
		if(isActive) currentAlpha = 1F;
		else currentAlpha = 0F;
		
		if(isGoodGuy) currentColor = goodGuyColor;
		else currentColor = badGuyColor;
	}
	
	public void Play()
	{
		if(isGoodGuy) PlayShieldCollisionSound();
		StartCoroutine(DoPlay());
	}
	
	public void PlayShieldCollisionSound()
	{
		// Volume follows remaining shields over 100, e.g. 50 gives 0.5 before the collision group
		// scaling.
		float shieldFraction = gameObject.transform.parent.gameObject.GetComponentInChildren<DamageableBehavior>().currentShields/100F;
		float v = 1F;
		// Sources are used round-robin; the counter moves on only when the chosen source was idle,
		// so a hit while it still plays makes no sound.
		AudioSource a = shieldColls[shieldCollCounter%shieldColls.Length];
		if(!a.isPlaying)
		{
			// Pitch is picked afresh on every play, so it jitters around 1.
			a.pitch = Random.Range(0.995F, 1.01F);
			a.volume = v*shieldFraction;
			a.volume = Mathf.Clamp(a.volume * AudioUtilities.Instance.CollisionGroupVolume, 0F, 1F);
			a.Play();
			shieldCollCounter++;
		}
	}
	
	IEnumerator DoPlay()
	{
		isActive = true;
		yield return new WaitForSeconds(2F);
		isActive = false;
	}
}
