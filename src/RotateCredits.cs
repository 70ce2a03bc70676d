/*
 * Each frame, spins every transform not tagged Neutral, the root included, that is within 50 units
 * of the main camera in height. Names containing a dot spin at 8 degrees per second, the rest at
 * 15 in the opposite direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateCredits : MonoBehaviour {
	
	public List<Transform> items;
	
	// Use this for initialization
	void Start () {
		items = new List<Transform>();
			foreach(Transform t in gameObject.GetComponentsInChildren<Transform>()) {
				if (t.gameObject.tag != "Neutral") {
					items.Add(t);
				}
			}
	}
	
	// Update is called once per frame
	void Update () {
		foreach(Transform t in items) {
			if (Mathf.Abs(Camera.mainCamera.transform.position.y - t.position.y) < 50f) {
				if(t.name.IndexOf(".") > -1) {
					t.Rotate(Vector3.up * Time.deltaTime * 8f,Space.World);
				} else {
					t.Rotate(Vector3.up * Time.deltaTime * -15f,Space.World);
				}
			}
		}
	}
}
