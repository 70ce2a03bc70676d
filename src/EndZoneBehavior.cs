using UnityEngine;
using Velrano;

/**
* EndZoneBehavior executes level business when the player arrives in its zone
*/
public class EndZoneBehavior : MonoBehaviour {

    /// <summary>
    /// Passed as it is to LevelComplete when the player enters this zone.
    /// </summary>
    public string nextLevel = string.Empty;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider collider) {
        // Player ships don't do anything unless they are touching the endzone
        if(collider.gameObject.tag == "Player") {
            GameController.Instance.LevelComplete(nextLevel);
        }
    }
}
