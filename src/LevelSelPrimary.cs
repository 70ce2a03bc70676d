/*
 * Copies text into the child TextMesh every frame, so edits show immediately.
 */
using UnityEngine;

public class LevelSelPrimary : MonoBehaviour {
    public string text;
    public bool open;
    private TextMesh tm;
    
    void Start() {
        tm = gameObject.GetComponentInChildren<TextMesh>();
    }
    
    void Update () {
        tm.text = text;
    }
}
