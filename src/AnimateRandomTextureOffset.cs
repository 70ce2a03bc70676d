/*
 * Drifts the first child mesh's texture offset toward a random target with a very slow, per-axis
 * ease.
 */
using UnityEngine;


[AddComponentMenu("Animation/Animate Random Texture Offset")]
public class AnimateRandomTextureOffset : MonoBehaviour {
	private Material mat;
	private Vector2 influence;
	
	private Vector2 target;
	
	// Use this for initialization
	void Start () {
		MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
		if(meshRenderer != null) {
			mat = gameObject.GetComponentInChildren<MeshRenderer>().material;
			influence = new Vector2(Random.Range(0.000f, 0.01f), Random.Range(0.000f, 0.01f));
			// Each axis eases by deltaTime × influence of the remaining gap. With influence 0.01
			// at 60 fps that is about 0.017% per frame, so the target is approached but
			// effectively never reached.
			target = new Vector2(Random.Range(-10f, 10f), Random.Range(-10f, 10f));
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(mat != null) {
			Vector2 offset = mat.mainTextureOffset;
			mat.mainTextureOffset = new Vector2(Mathf.Lerp(offset.x, target.x, Time.deltaTime * influence.x),
            									Mathf.Lerp(offset.y, target.y, Time.deltaTime * influence.y));
		}
	}
}
