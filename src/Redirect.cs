using UnityEngine;

public class Redirect : MonoBehaviour {
	public int sceneIndex = 2;
	public float timer = 10;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown runs down once per frame from the inspector value, so 10 means about ten
		// seconds.
		timer -= Time.deltaTime;
		// Loads once the timer goes below zero. The level is requested again on each later frame
		// until the scene changes.
		if(timer < 0)
			Application.LoadLevel(sceneIndex);
	}
}
