using UnityEngine;

[AddComponentMenu("Animation/Animate Emissive Color Alpha")]
public class AnimateEmissiveColorAlpha : MonoBehaviour {

	string colorType = "_Emission";
	
	private Material targetMaterial;
	private float currentAlpha;
	private float targetAlpha;
	private bool burnedOut;
	private float phase;
	
	Color startColor;
	
	void Start () {
		
		MeshRenderer[] meshElements = gameObject.GetComponentsInChildren<MeshRenderer>();

		// Stagger the rates of light flux.
		phase = Random.Range(1f, 5f);
		
		//Iterate through all of the materials, in all MeshRenderers of this object,
		//and obtain the last material that can be dynamically lit
		foreach (MeshRenderer meshElement in meshElements) {
			foreach (Material material in meshElement.materials) {
				// The last matching material found wins. The call to materials yields per-renderer
				// instances, so only this object's material is changed.
				if (material.HasProperty(colorType)) {
					targetMaterial = material;
				}
			}
		}
		
		
		if (targetMaterial == null)
			return;
		startColor = targetMaterial.GetColor(colorType);
		targetAlpha = Random.Range(-1f, 1f);
	}
	
	
	
	void Update () {
		
		if (targetMaterial == null)
			return;
		
		// Flips the target between 1 and 0.01 once currentAlpha gets near it.
		if ((Mathf.Abs(currentAlpha - targetAlpha) < 0.01f) && !burnedOut) {
			targetAlpha = (targetAlpha == 1.0f) ? 0.01f : 1.0f;
		}
		
		if (burnedOut) {
			targetAlpha = 0.0f;
		}
		
		// Determine actual dim value (rather than the 'theoretical' linear-level of dimming);
		// once burned out the lamp fades to targetAlpha instead.
		currentAlpha = burnedOut ? Mathf.Max(currentAlpha - Time.deltaTime, targetAlpha) : 0.5f * Mathf.Sin(Mathf.Cos(Time.time * phase + currentAlpha)) + 0.5f;
		
		targetMaterial.SetColor(colorType, startColor * currentAlpha);
	}
	
	public void Burnout() {
		burnedOut = true;
	}
}
