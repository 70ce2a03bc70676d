// Stand-in for the Unity Standard Assets (Pro) Vignetting image effect: holds the settings the game tweaks, draws nothing.
using UnityEngine;

public class Vignetting : MonoBehaviour {
	public float intensity = 0.375f;
	public float chromaticAberration = 0.2f;
	public float blur = 0.1f;
}
