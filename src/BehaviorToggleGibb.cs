/*
 * Switches on or off, as a group, the behaviours whose type name is listed in behaviors, searching
 * each target and all its children. Activate enables the matches and Deactivate disables them.
 * When no targets are set, Start falls back to this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorToggleGibb : MonoBehaviour, IActivatable {
	public List<string> behaviors = new List<string>();
	public List<GameObject> targets = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
		if (targets.Count == 0)
			targets.Add(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Activate()
	{
		foreach (GameObject target in targets)
		{
			// find all scripts of each target
			MonoBehaviour[] allBehaviors = target.GetComponentsInChildren<MonoBehaviour>();
			
			foreach (MonoBehaviour m in allBehaviors)
			{
				Debug.Log(m.GetType().ToString());
				// Matching uses the full name from GetType().ToString(), so a type declared inside
				// a namespace must be listed with that namespace prefix.
				if (behaviors.Contains(m.GetType().ToString()))
					m.enabled = true;
			}
		}
	}
	
	public void Deactivate()
	{
		Debug.Log("Deactivate");
		foreach (GameObject target in targets)
		{
			// find all scripts of each target
			MonoBehaviour[] allBehaviors = target.GetComponentsInChildren<MonoBehaviour>();
			
			foreach (MonoBehaviour m in allBehaviors)
			{
				if (behaviors.Contains(m.GetType().ToString()))
				{
					Debug.Log("Deactivating: " + m.GetType().ToString());
					m.enabled = false;
				}
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawCube(transform.position, new Vector3(5, 5, 5));
	}
}
