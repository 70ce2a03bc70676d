using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrano;

/**
* DropZoneBehavior removes pods that are in the DropZone from the currently active Train.
*/
public class DropZoneBehavior : MonoBehaviour {
    public TrainBehavior playerTrain;

	// Use this for initialization
	void Start () {
        // This needs a Player-tagged object that has a TrainBehavior in its children when the zone
        // starts.
        playerTrain = GameObject.FindWithTag("Player").GetComponentInChildren<TrainBehavior>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Collected pods are turned into money and fame and then removed. The uncollected pods are put
    /// back into the train.
    /// </summary>
    void OnTriggerEnter(Collider collider) {
        // Player ships don't do anything unless they are touching the dropzone
        if(collider.gameObject.tag == "Player") {

            List<GameObject> carriages = new List<GameObject>();
            foreach(GameObject podObj in playerTrain.pods) {
                var pod = podObj.GetComponent<PodBehavior>();
                if(pod != null && pod.isCollected) {
                    GameController.Instance.money += pod.money;
                    GameController.Instance.fame += pod.astronautCount;
                    StartCoroutine(RemoveFromScene(podObj));
                } else {
                    carriages.Add(podObj);
                }
            }

            // Pod 1 is dropped from the train here, before the uncollected pods are added back.
            if(playerTrain.pods.Count > 1) {
                playerTrain.RemoveFromTrain(playerTrain.pods[1]);
            }

            foreach(GameObject carriage in carriages) {
                playerTrain.AddToTrain(carriage);
            }
        }
    }

    /// <summary>
    /// Spins the pod for one second before destroying it.
    /// </summary>
    IEnumerator RemoveFromScene(GameObject obj) {
        Debug.Log("removing pod: " + obj.name);
        if(obj != null) {
            Vector3 torqueAxis = new Vector3(Random.Range(0F, 1F), Random.Range(0F, 1F), Random.Range(0F, 1F));
            obj.rigidbody.AddTorque(torqueAxis * 500);

            yield return new WaitForSeconds(1);

            Destroy(obj);
        }
    }
}
