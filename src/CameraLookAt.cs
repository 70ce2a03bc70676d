using UnityEngine;

public class CameraLookAt : MonoBehaviour {

    public GameObject lookAt;
    
	// Use this for initialization
	private void Start () {
        // Defaults to the Player-tagged object when nothing is assigned.
        if (lookAt == null) {
            lookAt = GameObject.FindGameObjectWithTag("Player");
        }
	}
	
	// Update is called once per frame
	private void Update () {
        transform.LookAt(lookAt.transform.position);
	}
}
