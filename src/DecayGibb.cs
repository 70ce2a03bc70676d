/*
 * Breaks a model apart piece by piece. Start gathers child transforms whose names contain
 * affectedTransformPrefix and that have a MeshFilter, and stores each one's start position, random
 * fall target and speed in lists that share its index. Activate starts Pop, which calls Decay
 * every 0.1 to 0.3 seconds to release more pieces. Update moves only released pieces and destroys
 * each one once it drops below local y -250.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DecayGibb : MonoBehaviour, IActivatable {
	public string affectedTransformPrefix;
	
	public float averagePartMass = 250f;
	public float averagePartDrag = 0.25f;
	
	public bool isActive;
	
	public float adjustColliderRadius = 0.3f;
	public enum ColliderType {
		Sphere = 1,
		Box	= 2, 
		Mesh = 3
	}
	
	public ColliderType colliderType;
	
	private List<Transform> affectedTransforms;
	
	private List<Vector3> originPositions;
	private List<Vector3> targetPositions;
	private List<float> speeds;
	
	/// <summary>
	/// Number of pieces released so far. Update animates only the pieces at indices below it, and
	/// it only grows, up to the piece count.
	/// </summary>
	private int decayIndex;
	
	// Use this for initialization
	void Start () {
		originPositions = new List<Vector3>();
		targetPositions = new List<Vector3>();
		speeds = new List<float>();
		
		Transform[] list = gameObject.GetComponentsInChildren<Transform>();
		affectedTransforms = new List<Transform>();
		
		foreach (Transform t in list) {
			// IndexOf returns -1 when the prefix is absent, so only names that contain it pass.
			// SetupTransform must run for the same pieces in the same order so that
			// targetPositions and speeds line up with affectedTransforms.
			if (t.name.IndexOf(affectedTransformPrefix) > -1 && (bool)t.gameObject.GetComponent<MeshFilter>()) {
				SetupTransform(t);
				affectedTransforms.Add(t);
				originPositions.Add(t.localPosition);
			}
		}
		
		if (isActive) {
			Activate();	
		}
	}
	
	void SetupTransform (Transform t) {
		// The target lies 400 to 500 units below the start and up to 50 units to either side. A
		// piece at local y 100 aims for somewhere between -400 and -300, so it crosses the -250
		// removal line on the way.
		targetPositions.Add(new Vector3(
			Random.Range(t.localPosition.x-50, t.localPosition.x+50),
			Random.Range(t.localPosition.y-500, t.localPosition.y-400),
			Random.Range(t.localPosition.z-50, t.localPosition.z+50)
		));
		
		speeds.Add(Random.Range(0f, 0.2f));
	}
	
	// Update is called once per frame
	void Update () {
		
		for (int i = 0; i < decayIndex; i++) {

			if (affectedTransforms[i] == null) { continue; }
			
			affectedTransforms[i].localPosition = Vector3.Slerp(
				affectedTransforms[i].localPosition,
				targetPositions[i],
				Time.deltaTime * (Random.Range(0.01f, 0.03f) * speeds[i])
			);
			
			affectedTransforms[i].Rotate(new Vector3(1f, 1f, 1f) * speeds[i]);
			
			// Speed grows every frame, so both the slide and the spin speed up the longer a piece
			// falls.
			speeds[i] += 0.01f;
						
			if (affectedTransforms[i].localPosition.y < -250f) {
				Destroy(affectedTransforms[i].gameObject);
				// Nulling the slot keeps the list indices aligned, and the null check above then
				// skips the destroyed piece.
				affectedTransforms[i] = null;
			}
		}
	}
	
	IEnumerator Pop() {
		// The loop stops once decayIndex reaches Count, when Update's i < decayIndex check has
		// released every piece.
		while (decayIndex < affectedTransforms.Count) {
			yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));	
			Decay();
		}
	}
	
	public void Decay() {
		// Each step releases 1 to 9 more pieces, since Random.Range with ints excludes the upper
		// bound. The clamp stops at the piece count; the dust goes to the last piece released.
		decayIndex += Random.Range(1, 10);
		decayIndex = Mathf.Clamp(decayIndex, 0, affectedTransforms.Count);
		
		Vector3 decayPos = affectedTransforms[decayIndex-1].parent.TransformPoint(originPositions[decayIndex-1]);
		
		GameObject dust = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/JustDecayParticles_Prefab"));
		
		float decaySize = affectedTransforms[decayIndex-1].gameObject.GetComponentInChildren<MeshRenderer>().bounds.size.x;
		
		dust.transform.position = decayPos;
		dust.GetComponentInChildren<ParticleSystem>().startSize = Random.Range(decaySize*10f, decaySize*20f);
		dust.GetComponentInChildren<ParticleSystem>().enableEmission = true;
		dust.GetComponentInChildren<ParticleSystem>().Emit(1);
	}
	
	public void Activate() {
		isActive = true;
		StartCoroutine("Pop");
		StartCoroutine("PlayCrumblingSound");
	}
	
	IEnumerator PlayCrumblingSound() {
		if (gameObject.GetComponents<AudioSource>().Length > 1) {
			AudioSource aS1 = gameObject.GetComponents<AudioSource>()[0];
			AudioSource aS2 = gameObject.GetComponents<AudioSource>()[1];
				
			aS1.pitch = Random.Range(0.5f, 0.8f);
			aS2.pitch = Random.Range(0.25f, 0.35f);
			
			aS1.volume = Random.Range(0.5f, 0.8f);
			aS2.volume = Random.Range(0.7f, 0.9f);
			
			aS1.Play();
			aS2.Play();
			
			yield return new WaitForSeconds(10f);
			
			aS1.Stop();
			aS2.Stop();
		}
	}
	
	public void Deactivate() {
		Debug.Log("Decay cannot be deactivated once it has been activated");
	}
}
