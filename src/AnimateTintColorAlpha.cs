using UnityEngine;

[AddComponentMenu("Animation/Animate Tint Color Alpha")]
public class AnimateTintColorAlpha : MonoBehaviour {
    // Which material color to pulse
    private string colorType = "_TintColor";
     
    // Material to animate
    private Material targetMaterial;
     
    // Internal values
    private float currentAlpha = 0.0f;
    private float targetAlpha = 0.0f;
    private bool burnedOut = false;
    private float phase = 0f;
	// Use this for initialization
	private void Start () {
        var components = gameObject.GetComponentsInChildren<MeshRenderer>();
        // A random phase per instance keeps neighbouring glows out of step.
        phase = Random.Range(1f, 5f);
        foreach (var r in components) {
            // Only the last material carrying _TintColor is animated.
            foreach (var m in r.materials) {
                if (m.HasProperty("_TintColor")) {
                    targetMaterial = m;
                }
            }
        }
        currentAlpha = Random.Range(0f, 1.0f);
	}

	// Update is called once per frame
	private void Update () {
        if (targetMaterial == null) {
            return;
        }
        if (Mathf.Abs(currentAlpha - targetAlpha) < 0.01f && !burnedOut) {
            // targetAlpha flips between 1 and 0.01; only the burned-out target of 0 feeds the alpha below.
            targetAlpha = (targetAlpha == 1.0f ? 0.01f : 1.0f);
        }

        if (burnedOut) {
            targetAlpha = 0;
        }
        // Alpha comes from nested sin and cos, mapped into 0 to 1 by the 0.5 scale and offset; once
        // burned out it fades to targetAlpha instead.
        currentAlpha = burnedOut ? Mathf.Max(currentAlpha - Time.deltaTime, targetAlpha) : 0.5f * Mathf.Sin(Mathf.Cos(Time.time * phase + currentAlpha)) + 0.5f;

        Color currentColor = targetMaterial.GetColor(colorType);
        currentColor.a = currentAlpha;
        targetMaterial.SetColor(colorType, currentColor);
	}

    public void Burnout() {
        burnedOut = true;
    }
}
