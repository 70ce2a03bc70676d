/*
 * Spins each child mesh whose object name contains Spinner about its up axis. The list is built
 * once in Start. The one at position i turns at (i + 15) × 2 degrees per second, so the first
 * turns at 30 and the second at 32.
 */
using UnityEngine;
using System.Collections.Generic;

public class NineSideCubeRotate : MonoBehaviour {

    public List<Transform> cubes;
    
    // Use this for initialization
    private void Start ()
    {
        cubes = new List<Transform>();
        MeshRenderer[] rs = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in rs) {
            if (r.gameObject.name.IndexOf("Spinner") > -1) {
                cubes.Add(r.gameObject.transform);
            }
        }
	}
	
	// Update is called once per frame
	private void Update () {
        int i = 0;
        foreach (Transform t in cubes) {
            t.Rotate(Vector3.up * ((i + 15)*2f) * Time.deltaTime);
            ++i;
        }
	}
}
