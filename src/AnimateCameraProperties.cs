/*
 * Cycles the camera background between randomly picked colors, choosing a new target whenever the
 * countdown drops below zero and easing toward it every frame.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Animation/Animate Camera Properties")]
public class AnimateCameraProperties : MonoBehaviour {
	public float changeInSeconds = 3.0f;
	public bool	randomizeTime = true;
	public List<Color> backgroundcolors;
	
	float actualInSeconds;
	public float tickerInSeconds;
	Color targetColor;
	
	void Start() {
		actualInSeconds = changeInSeconds;
	}
	
	
	void Update() {
		if (tickerInSeconds < 0.0f) {
			tickerInSeconds = actualInSeconds;
			if(randomizeTime) {
				// The new length applies to the next interval, not the current one, and ranges
				// from 0 to twice changeInSeconds (0–6 s for 3).
				actualInSeconds = Random.Range(0.0f, changeInSeconds * 2.0f);
			}
			// backgroundcolors needs at least one entry.
			targetColor = backgroundcolors[Random.Range(0, backgroundcolors.Count)];
		}
		
		camera.backgroundColor = Color.Lerp(camera.backgroundColor, targetColor, Time.deltaTime);
		
		tickerInSeconds -= Time.deltaTime;
	}
}
