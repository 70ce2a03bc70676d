/*
 * Drives a laser's particle colours. Start builds ten fully saturated hues, 0.1 to 1.0. At random
 * intervals of up to 0.25 s, Update picks one and eases the start colours of the Blobs and Noise
 * particle systems toward it. Bootstrap must find both systems before Update does more than pick
 * colours and before Activate or Deactivate are used.
 */
using UnityEngine;
using System.Collections.Generic;

public class SineLaser : MonoBehaviour, ILaserAnimation {
	
	private List<Color> colors;
	private Color currentColor;
	private ParticleSystem blobs;
	private ParticleSystem noise;
	/// <summary>
	/// This starts at 1 and is lowered only once both systems are found, so no new colour is picked
	/// before then.
	/// </summary>
	private float tick = 1.0f;
	
	// Use this for initialization
	void Start () {
		colors = new List<Color>();
		for(int i=1;i<=10;i++) {
			float f = i / 10f;
			HSBColor c = new HSBColor(f,1.0f,1.0f,1.0f);
			colors.Add(c.ToColor());
		}
	}
	
	public void Bootstrap() {
		Transform[] children = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			if (child.gameObject.name == "Blobs") {
				blobs = child.gameObject.GetComponentInChildren<ParticleSystem>();
			}
			if (child.gameObject.name == "Noise") {
				noise = child.gameObject.GetComponentInChildren<ParticleSystem>();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (tick < 0) {
			tick = Random.Range(0,0.25f);
			// The integer Range excludes its max, so only the first nine hues, 0.1 to 0.9, can be
			// picked.
			currentColor = colors[Random.Range(0,colors.Count-1)];
		}
		if (noise == null || blobs == null) { return; }
		Color c2 = noise.startColor;
		Color c1 = blobs.startColor;
		// Blobs move toward the colour 1.5 times faster than Noise.
		blobs.startColor = Color.Lerp(c1,currentColor,Time.deltaTime*1.5f);
		noise.startColor = Color.Lerp(c2,currentColor,Time.deltaTime);
		tick -= Time.deltaTime;
	}
	
	public void Activate() {
		blobs.enableEmission = true;
		noise.enableEmission = true;
	}
	
	public void Deactivate() {
		blobs.enableEmission = false;
		noise.enableEmission = false;
	}
}
