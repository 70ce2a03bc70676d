/*
 * Gives the transform of every MeshFilter at or below this object a fixed rotation, applied each
 * frame without time scaling. The rotation is either rotation times speed or a random value per
 * axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateTransforms : MonoBehaviour {
	
	List<Transform> children;
	/// <summary>
	/// rotations is index-aligned with children.
	/// </summary>
	List<Vector3> rotations;
	public Vector3 rotation;
	public float speed;
	public bool randomize;
	
	// Use this for initialization
	void Start () {
		MeshFilter[] childs = gameObject.GetComponentsInChildren<MeshFilter>();
		children = new List<Transform>();
		rotations = new List<Vector3>();
		foreach(MeshFilter mf in childs) {
			children.Add(mf.transform);
			if ( randomize ) {
				// Each axis lies within plus or minus its rotation component, and the whole vector
				// is then scaled by speed.
				Vector3 v = new Vector3(Random.Range(-rotation.x,rotation.x),Random.Range(-rotation.y,rotation.y),Random.Range(-rotation.z,rotation.z));
				rotations.Add(v * speed);
			} else {
				rotations.Add(rotation*speed);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (children.Count > 0) {
			for(int i=0;i<children.Count;i++) {
				children[i].Rotate(rotations[i]);
			}
		}
	}
}
