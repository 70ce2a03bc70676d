/*
 * Picks a texture for the enemy from a fixed list of names and applies it to every material on the
 * child mesh renderers. Names that contain baseImageName form a sublist, and level indexes into
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrano;

/*
 * EnemyStyle allows for simple assets based on an objects level.
 */
[AddComponentMenu("Enemies/Enemy Style")]
public class EnemyStyle : MonoBehaviour {
    public enum SomeLevels { Level_One, Level_Two, Level_Three };

    public static string[] stack = 
        new string[] {
            "S3-A", "S3-B", "S3-C",
            "S5-A", "S5-B", "S5-C",
            "S7-A", "S7-B", "S7-C",
            "S9-A", "S9-B", "S9-C",
            "S11-A", "S11-B", "S11-C"
        };


    public SomeLevels level = SomeLevels.Level_One;
    public string baseImageName = "S3-";

    MeshRenderer[] mrs;
    Texture2D tx;

    List<string> substack;

	// Use this for initialization
	void Start () {
        mrs = gameObject.GetComponentsInChildren<MeshRenderer>();

        substack = new List<string>();
        // Get Stack
        foreach(string s in stack) {
            // Matching is by substring: "S5-" keeps S5-A, S5-B and S5-C, so Level_Two selects S5-B
            // and loads Images/Enemies/S5-B from Resources.
            if(s.IndexOf(baseImageName) > -1) {
                substack.Add(s);
            }
        }

        // If fewer names match than the level needs, the materials are left unchanged.
        if((int)level < substack.Count) {
            tx = Resources.Load("Images/Enemies/" + substack[(int)level]) as Texture2D;
            foreach(MeshRenderer mr in mrs) {
                foreach(Material m in mr.materials) {
                    m.mainTexture = tx;
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        // Draws level+1 red spheres 2.75 units apart, offset from localPosition rather than from
        // the world position.
        for(int i = 0; i < (int)level + 1; i++) {
            Gizmos.DrawSphere(transform.localPosition + Vector3.forward * 6.5f + Vector3.right * (i * 2.75f), 1);
        }
    }
}
