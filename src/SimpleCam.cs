using UnityEngine;

public class SimpleCam : MonoBehaviour {
    GameObject playerRef;

    public float height = 175;
    // Use this for initialization
    void Start() {
        playerRef = GameObject.FindWithTag("Player");
    }

    // Update is called once per frame
    void Update() {
        // Keeps the player's x and z and pins y to height for a top-down view. The rotation is
        // left unchanged.
        camera.transform.position = new Vector3(playerRef.transform.position.x, height, playerRef.transform.position.z);
    }
}
