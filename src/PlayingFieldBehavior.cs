using UnityEngine;

/// <summary>
/// Sits on the object tagged "PlayingField" and holds the field's size. WaveController reads x
/// as the width it spreads its spawn slices over.
/// </summary>
public class PlayingFieldBehavior : MonoBehaviour {
	// Width of the playing field
	public float x = 500f;
}
