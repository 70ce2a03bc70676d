using UnityEngine;

public class AnimateFaultyLamp : MonoBehaviour {
	Light lightComponent;
	float frequency;
	public float faultFrequency = 5;
	
	// Use this for initialization
	void Start () {
		lightComponent = gameObject.GetComponentInChildren<Light>();
	}
	
	// Update is called once per frame
	void Update () {
		// Picks a new rate after the random countdown drains. The int overload of Random.Range
		// with a float argument gives a float in [1, faultFrequency).
		if(frequency <= 0) {
			frequency = Random.Range(1, faultFrequency);
		}
		
		// Floor(sin + 1) is 1 while the sine is at or above 0 and 0 otherwise, so the light
		// switches fully on or fully off.
		lightComponent.intensity = Mathf.Floor(Mathf.Sin(Time.time * frequency) + 1);
		frequency -= Random.Range(0f, 1f);
	}
}
