/*
 * Gives a parasite a twitching motion. Every descendant whose name contains Skeleton, apart from
 * Skeleton_Joint, gets a random target rotation. Each frame the node slerps toward its target. A
 * node also has a 5% chance per frame to pick a new target halfway toward a fresh random rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParasiteAnimation : MonoBehaviour {
	
	private List<Transform> leafNodes;
	private List<Quaternion> leafEndPoints;
	
	// Use this for initialization
	void Start () {
		leafNodes = new List<Transform>();
		leafEndPoints = new List<Quaternion>();
		Transform[] arr = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform t in arr) {
			if (t.name.IndexOf("Skeleton") > -1 && t.name != "Skeleton_Joint") {
				leafNodes.Add(t);
				// leafEndPoints is index-aligned with leafNodes.
				leafEndPoints.Add(Random.rotation);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		for(int i=0;i<leafNodes.Count;i++) {
			leafNodes[i].rotation = Quaternion.Slerp(leafNodes[i].rotation,leafEndPoints[i],Time.deltaTime);
			if (Random.Range(0.0f,1.0f) > 0.95f) {
				leafEndPoints[i] = Quaternion.Slerp(leafNodes[i].rotation,Random.rotation,0.5f);
			}
		}
	}
}
