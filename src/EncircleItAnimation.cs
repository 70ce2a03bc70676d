/*
 * Spawns spinning, expanding rings of plane prefabs around a source object, and the rings remove
 * themselves. The static Encircle calls create an object carrying this component and hand it to
 * GoEncircle. They also track live encirclers in the shared count, capped at MAX_CIRCLES, and
 * OnDestroy gives the slot back. GoEncircle instantiates the planes with a random tint, texture
 * cell, size and target spin. Update turns, follows, grows and fades them, then drops them as
 * lifespan counts down.
 */
using time=UnityEngine.Time;
using vector2=UnityEngine.Vector2;
using vector3=UnityEngine.Vector3;
using vector4=UnityEngine.Vector4;
using matrix44=UnityEngine.Matrix4x4;
using Random = UnityEngine.Random;


using UnityEngine;
using System.Collections.Generic;

public class EncircleItAnimation : MonoBehaviour {

	public List<GameObject> planes;
	public int lifespan = 100; 
	private float rotationSpeed = 1f;
	public float[] rots;
	public Color colorBias;
	private GameObject prototype;
	public static int count;
	/// <summary>
	/// GoEncircle stops making planes once the shared encircler count reaches this value. The count
	/// does not change inside that loop, so the loop makes either all planes or none. For example,
	/// a single-invocation encircler has maxCount 1 and makes its plane only while no other
	/// encircler is alive.
	/// </summary>
	private int maxCount = 1;
	public static Color nearBlack = new Color(0.125f, 0.125f, 0.125f, 1.0f);
	public static Color darkGray = new Color(0.4f, 0.4f, 0.4f, 1.0f);
	public static Color nearRed = new Color(0.75f, 0.1f, 0.0f, 1.0f);
	public static int MAX_CIRCLES = 40;
	private int baseLifespan;
	private GameObject originator;

	public static void Encircle(GameObject source, int invocations, float speed, int lifetime) {
		Color c = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		Encircle(source, invocations, speed, lifetime, c);
	}

	public static void Encircle(GameObject source, int invocations, float speed, int lifetime, Color bias) {
		if (count < MAX_CIRCLES) {
			GameObject encircler = new GameObject();
			encircler.name = "Encircler";
			EncircleItAnimation animation = encircler.AddComponent<EncircleItAnimation>();
			if (invocations == 1) {
				animation.maxCount = 1;
			} else {
				animation.maxCount = MAX_CIRCLES;
			}
			animation.GoEncircle(source, invocations, speed, lifetime, bias);
			++count;
		}
	}
	
	private void  Start () {
		
	}
	
	private void  Update () {
		if (planes == null || prototype == null) { return; }
		for (int i = 0; i < planes.Count; ++i) {
			float yRotationAtFrame = Mathf.Lerp(planes[i].transform.rotation.eulerAngles.y, rots[i], Time.deltaTime * rotationSpeed);
			planes[i].transform.rotation = Quaternion.Euler(0, yRotationAtFrame, 0);
			if (originator != null) {
				planes[i].transform.position = new Vector3(originator.transform.position.x, originator.transform.position.y, originator.transform.position.z);
			}
			// Each frame the scale is multiplied by 1 + 0.25 × 0.25 × deltaTime, about 1.001 at 60
			// fps, so the growth compounds over the ring's life.
			planes[i].transform.localScale = Vector3.Lerp(planes[i].transform.localScale, planes[i].transform.localScale * 1.25f, Time.deltaTime * 0.25f);
			// Once a quarter of the lifespan has passed, the planes fade toward black and grow
			// faster; with lifetime 100 this starts when lifespan drops below 75.
			if (lifespan < baseLifespan * 0.75f) {
				planes[i].GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", Color.Lerp(planes[i].GetComponentInChildren<MeshRenderer>().material.GetColor("_TintColor"), Color.black, Time.deltaTime));
				planes[i].transform.localScale = Vector3.Lerp(planes[i].transform.localScale, planes[i].transform.localScale * 5f, Time.deltaTime * 0.5f);
			}
			// The plane at index i is destroyed once lifespan drops below 3 × i, so higher indices
			// go first. Index 0 goes last, when lifespan turns negative.
			if (lifespan < (i * 3)) {
				Destroy(planes[i]);
                planes.RemoveAt(i);
			}
		}
		// lifespan counts frames, not seconds; the encircler removes itself once all planes are
		// gone.
		if (planes.Count > 0) {
			--lifespan;
		} else {
			Destroy(gameObject);
		}
	}

	// The slot is freed however the encircler goes, a scene load included.
	private void OnDestroy () {
		--count;
	}

	public void GoEncircle(GameObject source, int invocations, float speed, int lifetime, Color bias) {
		originator = source;
		colorBias = bias;
		prototype = (GameObject)Resources.Load("Prefabs/CirclePlane_Prefab");
		planes = new List<GameObject>();
		Vector3 location = source.transform.position;
		rots = new float[invocations];
		rotationSpeed = speed;
		baseLifespan = lifetime;
		lifespan =  lifetime;
		for (int i = 0; i < invocations; ++i) {
			if (count >= maxCount) { break; }
			GameObject plane = (GameObject)Instantiate(prototype, location, Quaternion.Euler(0, Random.Range(-360f, 360f), 0));
			plane.transform.parent = this.gameObject.transform;
			MeshRenderer r = plane.GetComponentInChildren<MeshRenderer>();
			// The int overload of Random.Range excludes its upper bound, so each offset is 0, 0.25
			// or 0.5.
			r.material.mainTextureOffset = new Vector2(Random.Range(0, 3) * 0.25f, Random.Range(0, 3) * 0.25f);
			if (bias == Color.white) {
				r.material.SetColor("_TintColor", Color.white);
			} else {
				r.material.SetColor("_TintColor", new Color(Random.Range(0.1f, 0.75f) * colorBias.r, Random.Range(0.1f, 0.75f) * colorBias.g, Random.Range(0.1f, 0.75f) * colorBias.b, Random.Range(0.5f, 0.75f)));
			}
			MeshFilter f = plane.GetComponentInChildren<MeshFilter>();
			float meshScale = Random.Range(0.75f, 1.25f);
			f.transform.localScale = new Vector3(meshScale, meshScale, meshScale);
			// Sizes the plane to between 1 and 1.25 times the z size of the source's first mesh
			// bounds, so the ring scales with the source.
			plane.transform.localScale = Vector3.one * Random.Range(source.GetComponentInChildren<MeshFilter>().mesh.bounds.size.z, source.GetComponentInChildren<MeshFilter>().mesh.bounds.size.z * 1.25f);
			rots[i] = Random.Range(-360f, 360f);
			planes.Add(plane);
		}
	}
}
