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
    public static void Build()
    {
        GameObject elements = Scenes.Obj("GUIText_Elements", null, Vector3.zero);
        Scenes.Obj("Proximity", elements.transform, Vector3.zero, typeof(TextMesh));
        elements.AddComponent<UIOverlay>();
    }
}
