// Stand-in for the Unity Standard Assets (Pro) TiltShift image effect: holds the settings the game tweaks, draws nothing.
using UnityEngine;

public class TiltShift : MonoBehaviour {
	public float focalPoint = 10f;
	public float smoothness = 1.65f;
}
