using UnityEngine;

/// <summary>
/// Marks the main camera as the game's panning camera, the one that CameraBarrier looks up.
/// </summary>
public class PanCamera : MonoBehaviour
{
}
