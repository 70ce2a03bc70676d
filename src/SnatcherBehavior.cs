/*
 * Hunts pods within vision range and adds them to a train found among its children. When it has no
 * target or the target leaves visionRange, Update starts a coroutine that polls once a second for
 * a pod not already in the train. The pod it finds is passed to every ITargeting component. Once
 * the target is within linkLength times tensileStrength, it joins the train. The object's own
 * destruction clears the train and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Enemies/Snatcher")]
public class SnatcherBehavior : MonoBehaviour {

	public List<ITargeting> targetingBehaviors;
	public GameObject target;
	public bool lookingForNewTarget;
	public float visionRange = 100f;

	private TrainBehavior train;

	void Start()
	{
		// Grab any targeting behaviors that are attached
		targetingBehaviors = Velrano.Helper.GetInterfacesFromBehaviors<ITargeting>(gameObject);

		train = gameObject.GetComponentInChildren<TrainBehavior>();
		GameController.Instance.ObjectDestroyed += HandleDestruction;

		if (train == null) {
			enabled = false;
			Debug.Log("Snatcher requires a train.");
		}
	}

	void Update () {

		if (target == null || OutOfRange()) {
			// The flag keeps only one search coroutine running, and Update does nothing else until
			// a new target is found.
			if (!lookingForNewTarget) {
				StartCoroutine(LookForNewTarget());
			}
			return;
		}

		// Example: linkLength 5 and tensileStrength 2 attach a pod at 10 units or closer.
		if (Vector3.Distance(transform.position, target.transform.position) <= train.linkLength * train.tensileStrength) {
			train.AddToTrain(target);
			target = null;
		}
	}

	private IEnumerator<WaitForSeconds> LookForNewTarget()
	{
		lookingForNewTarget = true;
		// A target out of vision range is dropped, so the search below runs.
		target = null;
		while (target == null) {
			yield return new WaitForSeconds(1f);

			Collider[] hits = Physics.OverlapSphere(transform.position, visionRange);
			for (int i = 0; i<hits.Length; i++) {
				if (hits[i].transform.gameObject != gameObject &&
					hits[i].transform.gameObject.GetComponent<PodBehavior>() != null &&
					!train.pods.Contains(hits[i].transform.gameObject)) {
					target = hits[i].transform.gameObject;
					lookingForNewTarget = false;
					break;
				}
			}
		}

		ProcessTarget (target);
	}

	private void ProcessTarget (GameObject obj)
	{
		foreach (var behavior in targetingBehaviors) 
		{
			behavior.SetTarget (obj);
		}
	}

	private bool OutOfRange()
	{
		return Vector3.Distance(transform.position, target.transform.position) > visionRange;
	}

	void HandleDestruction (GameObject obj)
	{
		if (obj == gameObject) {
			train.Clear();
			enabled = false;
			GameController.Instance.ObjectDestroyed -= HandleDestruction;
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, visionRange);
	}
}
