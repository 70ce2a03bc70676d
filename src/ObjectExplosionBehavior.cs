/*
 * Gives a mesh object a particle explosion and a fade to black as it dies. Start must run first:
 * it finds the first child MeshFilter, sets up a mesh particle emitter on it with random size,
 * energy, colors and one of five materials, picks a random shard color, and fills the prototype
 * list and the sound pool. ExplodeAt returns early without that mesh. Otherwise it emits particles
 * scaled by maxObjects on every call, but plays the poof and enemy shard burst once, until Restore
 * clears hasExploded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(Rigidbody))]
public class ObjectExplosionBehavior : MonoBehaviour {

	public bool hasExploded = false;
	public List<GameObject> prototypes;
	public List<GameObject> objectsCreated;
	public float lifespan = 10f;
	public int maxObjects = 20;
	
	public bool generatedPrototype = false;
	public MeshFilter meshReference = null;

	public List<Material> pMats;
	public Material impact;

	Color shardColor;

	public ObjectExplosionSFXPool explosionSFX;

	string[] particleMaterialNames = new string[] { "GeneralExplosionParticle-01", "GeneralExplosionParticle-02", "GeneralExplosionParticle-03", "GeneralExplosionParticle-04", "GeneralExplosionParticle-05" };

	void Start () {
		// Without a child mesh, Start stops here, leaving meshReference, objectsCreated,
		// prototypes and explosionSFX unset.
		if (gameObject.GetComponentInChildren<MeshFilter>() == null) {
			return;
		}
		meshReference = gameObject.GetComponentsInChildren<MeshFilter>()[0];
		float lowerLimit = 0.7f;
		float upperLimit = 0.75f;
		// Each RGB channel falls in 0.7 to 0.75, a light grey with a slight random tint, with
		// alpha 0.9 to 1. ExplodeAt uses it to tint enemy shards.
		shardColor = new Color (Random.Range (lowerLimit, upperLimit), Random.Range (lowerLimit, upperLimit), Random.Range (lowerLimit, upperLimit), Random.Range (0.9f, 1f));
		ParticleEmitter meshEmitter = meshReference.gameObject.GetComponent<ParticleEmitter > ();
		if (meshEmitter == null) {
			meshEmitter = meshReference.gameObject.AddComponent ("MeshParticleEmitter") as MeshParticleEmitter;
		}
		if (meshEmitter != null) {
			ParticleAnimator meshAnimator = meshReference.gameObject.GetComponent<ParticleAnimator> ();
			if (meshAnimator == null) {
				meshAnimator = meshReference.gameObject.AddComponent<ParticleAnimator> ();
			}
			ParticleRenderer meshRenderer = meshReference.gameObject.GetComponent<ParticleRenderer>();
			if (meshRenderer == null) {
				meshRenderer = meshReference.gameObject.AddComponent<ParticleRenderer>();
			}
			meshEmitter.minSize = 1f;
			meshEmitter.maxSize = 2f;
			// The integer overload of Random.Range excludes its maximum, so minEnergy is 8 or 9
			// and maxEnergy 10 or 11.
			meshEmitter.minEnergy = Random.Range (8,10);
			meshEmitter.maxEnergy = Random.Range (10,12);
			// Particles start moving opposite to the body, at twice its speed.
			meshEmitter.worldVelocity = gameObject.rigidbody.velocity*-2f;
			meshEmitter.rndVelocity = new Vector3 (Random.Range (-10f,10f), Random.Range (0.1f,10f), Random.Range (-10f,10f))*5f;
			// Keeps the emitter idle so particles only appear when ExplodeAt calls Emit.
			meshEmitter.emit = false;
			// The integer Random.Range gives an index from 0 to 4, picking one of the five names.
			string selectedParticle = particleMaterialNames[Random.Range(0,particleMaterialNames.Length)];
			Material[] particleMaterials = new Material[] { (Material)Resources.Load ("Materials/" + selectedParticle, typeof(Material)) };
			meshRenderer.particleRenderMode = ParticleRenderMode.Stretch;
			meshRenderer.lengthScale = 10f;
			meshRenderer.materials = particleMaterials;
			meshRenderer.uvAnimationXTile = 2;
			meshRenderer.uvAnimationYTile = 2;
			meshRenderer.uvAnimationCycles = 2f;
			meshEmitter.useWorldSpace = true;
			Color[] meshColors = meshAnimator.colorAnimation;
			// Each channel is the product of two values in 0.5 to 1, so 0.25 to 1. Alpha drops by
			// 0.1 per key (1, 0.9, 0.8 and so on), so particles fade over their life.
			for (int i = 0; i < meshColors.Length; i++) {
				Vector3 colorVec = new Vector3 (Random.Range (0.5f, 1f), Random.Range (0.5f, 1f), Random.Range (0.5f, 1f));
				meshColors [i] = new Color (Random.Range (0.5f, 1f) * colorVec.x, Random.Range (0.5f, 1f) * colorVec.y, Random.Range (0.5f, 1f) * colorVec.z, 1f - i * 0.1f);
			}
			meshAnimator.colorAnimation = meshColors;
			meshAnimator.rndForce = new Vector3 (0, Random.Range (3f, 10f), 0);
		}
		
		if (objectsCreated == null) {
			objectsCreated = new List<GameObject>();
		}
		
		if (prototypes == null) {
			prototypes = new List<GameObject>();
		}
		if (prototypes.Count == 0) {
			prototypes.Add(((GameObject)Resources.Load ("Prefabs/DefaultCashDrop")));
		}
		
		explosionSFX = GameObject.Find("ObjectExplosionSFXPools").GetComponent<ObjectExplosionSFXPool>();
	}

	void Awake() {

	}

	void Update() {
		// Runs only while health is strictly below zero.
		if ( gameObject.GetComponent<DamageableBehavior>() != null && gameObject.GetComponent<DamageableBehavior>().currentHealth < 0f) {
			MeshRenderer[] rendererList = gameObject.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer r in rendererList) {
				foreach (Material m in r.materials) {
					if (m.HasProperty("_Color")) {
						// Lerping by deltaTime each frame moves the color a small share of the
						// remaining way to opaque black, about 1/60 at 60 frames a second, so it
						// darkens gradually.
						m.SetColor("_Color", Color.Lerp(m.GetColor("_Color"), new Color(0f, 0f, 0f, 1f), Time.deltaTime));
					}
					if (m.HasProperty("_Emission")) {
						m.SetColor("_Emission", Color.Lerp(m.GetColor("_Emission"), new Color(0f, 0f, 0f, 1f), Time.deltaTime));
					}
					if (m.HasProperty("_TintColor")) {
						m.SetColor("_TintColor", Color.Lerp(m.GetColor("_TintColor"), new Color(0f, 0f, 0f, 1f), Time.deltaTime));
					}
				}
			}
		}
	}

	public void ExplodeAt(Vector3 loc, Vector3 initialVelocity, int withQuantity) {
		// Set before the call so both the emission amounts and the cap check use the new quantity.
		maxObjects = withQuantity;
		ExplodeAt (loc, initialVelocity);
	}

	public void ExplodeAt (Vector3 loc, Vector3 initialVelocity) {
		if (meshReference == null) {
			Debug.LogWarning("Mesh Filter went away.");
			return;
		}
		
		if (meshReference.gameObject == null) {
			Debug.LogWarning("Mesh Filter GameObject went away.");
		}
		
		if (meshReference.gameObject.renderer == null) {
			Debug.LogWarning("Renderer went away.");
		} else if (meshReference.gameObject.renderer.enabled) {
			ParticleEmitter emitter = meshReference.gameObject.GetComponent<ParticleEmitter>();
			if (emitter != null) {
				emitter.worldVelocity = initialVelocity * 0.75f;
				// For example, maxObjects 20 gives an emission between 150 and 200 particles.
				emitter.minEmission = maxObjects*7.5f;
				emitter.maxEmission = maxObjects*10f;
				emitter.Emit();
			}
		}
		
		// Emission above runs on every call. The poof and shards run only while hasExploded is
		// false.
		if (hasExploded == false && objectsCreated.Count < maxObjects) {
			hasExploded = true;

			if (gameObject.GetComponent<Poof>() != null) {
				gameObject.GetComponent<Poof>().DoPoof();
			}
			if (gameObject.GetComponent<BaseEnemyBehavior>() != null) {
				GameObject shapedExplosion = (GameObject)Instantiate(Resources.Load ("Prefabs/ExplosionBits_Prefab"));
				shapedExplosion.transform.position = transform.position;
				shapedExplosion.GetComponentInChildren<ParticleSystem>().renderer.material.SetColor("_Color", shardColor);
				shapedExplosion.GetComponentInChildren<ParticleSystem>().enableEmission = true;
				shapedExplosion.GetComponentInChildren<ParticleSystem>().Emit(25);
				// Hides the original mesh so only the shards remain visible.
				foreach(MeshRenderer r in gameObject.GetComponentsInChildren<MeshRenderer>()) {
					r.enabled = false;
				}
			}
		}
	}

	IEnumerator Restore () {
		// Waits from 1% to 200% of lifespan, e.g. 0.1 to 20 seconds when lifespan is 10.
		yield return new WaitForSeconds(Random.Range(lifespan*0.01f, lifespan*2f));

		hasExploded = false;
		// The bound is re-read each pass as removals shrink the list.
		for (int i = 0; i < objectsCreated.Count*0.3f; i++) {
			Destroy (objectsCreated[i]);
			objectsCreated.RemoveAt(i);
		}
		// Runs again after another random wait while any created objects remain.
		if (objectsCreated.Count > 0) {
			StartCoroutine(Restore());
		}
	}
}
