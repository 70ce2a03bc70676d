/*
 * Colours every child mesh. Start records each original material colour and switches to colorA.
 * While doAnimation is on, all meshes blend between colorA and colorB on a sine wave. Otherwise
 * each eases back to its recorded colour.
 */
using UnityEngine;

[AddComponentMenu("Animation/Animate Two Colors on a Sin Wave")]
public class SinColorAnimator : MonoBehaviour {
	
	public Color colorA = Color.green;
	public Color colorB = Color.red;
	public float speed = 5f;
	public bool doAnimation = false;
	
	private MeshRenderer[] mrs;
	private Color[] originalColors;
	
	// Use this for initialization
	void Start () {
		mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
		originalColors = new Color[mrs.Length];
		int i = 0;
		foreach( MeshRenderer mr in mrs ) {
			// originalColors is index-aligned with mrs.
			originalColors[i++] = mr.material.color;
			mr.material.color = colorA;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!doAnimation) {
			int i = 0;
			foreach( MeshRenderer mr in mrs ) {
				mr.material.color = Color.Lerp(mr.material.color,originalColors[i++],Time.deltaTime*speed);
			}
			return;
		}
		
		// This maps the sine's -1..1 onto a 0..1 blend, so sine 0 gives halfway. The frequency
		// jitters by 0.1% each frame.
		float f = 0.5f * Mathf.Sin(Time.time * Random.Range(speed*0.999f,speed*1.001f)) + 0.5f;
		foreach( MeshRenderer mr in mrs ) {
			mr.material.color = Color.Lerp(colorA,colorB,f);
		}
	}
}
