/*
 * Pulses the scale of a named descendant. At random intervals it jumps to scaleBy times its
 * starting scale. Each frame it lerps back by a fraction between deltaTime and twice that.
 */
using UnityEngine;

[AddComponentMenu("Animation/Strobe a Named Transforms Scale")]
public class StrobingScale : MonoBehaviour {
	
	public string meshName;
	public float recoveryRate = 1.0f;
	public float strobeFrequencySeconds = 3.0f;
	public float scaleBy = 2.0f;
	
	private Transform meshItem;
	private float tick;
	private Vector3 originalScale;
	
	// Use this for initialization
	void Start () {
		Transform[] childs = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in childs){
			if (child.gameObject.name == meshName) {
				meshItem = child;
			}
		}
		// A descendant named meshName must exist, since meshItem is read here.
		originalScale = meshItem.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if (tick < 0) {
			// As in StrobingColor, tick drains 1 to 2 times faster than real time.
			tick = strobeFrequencySeconds + Random.Range(0.0f,1.0f);
			meshItem.localScale = originalScale*scaleBy;
		}
		meshItem.localScale = Vector3.Lerp(meshItem.localScale,originalScale,Random.Range(Time.deltaTime,Time.deltaTime*2f));
		tick -= (Time.deltaTime + Random.Range(0.0f,Time.deltaTime));
	}
}
