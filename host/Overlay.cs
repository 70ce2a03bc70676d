using UnityEngine;

/// <summary>
/// The level's overlay: "GUIText_Elements" with its UIOverlay. UIOverlay's Awake builds the rest
/// itself (the "Parametrics" container, its groups and panels from the prefabs, and the
/// "parametricsCamera" with its Jostle), so only what it reads before then is made here: the
/// "Proximity" text it looks for among its children. Call it once the player is in the scene
/// (active): UIOverlay's Awake makes the GameController, which looks the player up in its own Awake.
/// </summary>
public static class Overlay
{
    /// <summary>
    /// The overlay camera's half height in world units. The HUD is laid out for it: the counters at
    /// x 125, the bars at -131.5, the edges read back through ScreenToWorldPoint at 4:3 give 133 (the
    /// engine of the time gave a new camera an orthographic size of 100; UIOverlay leaves it as made).
    /// </summary>
    public const float OverlayHalfHeight = 100;

    public static void Build()
    {
        GameObject elements = Scenes.Obj("GUIText_Elements", null, Vector3.zero);
        Scenes.Obj("Proximity", elements.transform, Vector3.zero, typeof(TextMesh));
        elements.AddComponent<UIOverlay>();
        GameObject overlayCamera = GameObject.Find("parametricsCamera");
        if (overlayCamera != null) overlayCamera.GetComponent<Camera>().orthographicSize = OverlayHalfHeight;
    }
}
