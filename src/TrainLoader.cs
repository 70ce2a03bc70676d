/*
 * One-shot loader: on Start it appends each listed pod to the train under toLoad, or under the
 * Player-tagged object when unset, then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainLoader : MonoBehaviour
{
	public GameObject toLoad;
	public List<GameObject> pods = new List<GameObject>();

	void Start()
	{
		if (toLoad == null) {
			toLoad = GameObject.FindWithTag("Player");
		}

		// try to find the train
		TrainBehavior tb = toLoad.GetComponentInChildren<TrainBehavior>();
		if (tb != null) {
			foreach (GameObject obj in pods) {
				tb.AddToTrain(obj);
			}
		}
		Destroy(this.gameObject);
	}

	void Update()
	{

	}
}
