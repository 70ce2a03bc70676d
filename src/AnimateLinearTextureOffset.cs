/*
 * Scrolls the first child mesh's main texture by influence units per second.
 */
using UnityEngine;

[AddComponentMenu("Animation/Animate Linear Texture Offset")]
public class AnimateLinearTextureOffset : MonoBehaviour {
	public Vector2 influence;
	private Material mat;
	
	void Start () {
		MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
		if(meshRenderer != null)
			mat = gameObject.GetComponentInChildren<MeshRenderer>().material;
	}
	
	void Update () {
		if(mat != null) {
		Vector2 offset = mat.mainTextureOffset;
		// Lerping by deltaTime toward offset + influence adds influence × deltaTime each frame.
		mat.mainTextureOffset = Vector2.Lerp(offset, offset + influence, Time.deltaTime);
		}
	}
}
