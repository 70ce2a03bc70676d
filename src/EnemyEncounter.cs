/*
 * Hides every object tagged Enemy within reach of this object's BoxCollider, plus all of its
 * children, when the scene wakes. It shows them again the first time an object tagged Player
 * enters the trigger. Awake fills the enemies list, and the trigger and the selection gizmo read
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyEncounter : MonoBehaviour {
	public List<GameObject> enemies;

	// Use this for initialization
	void Awake () {
		DisableAll();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void DisableAll()
	{
		enemies = new List<GameObject>();

		BoxCollider bc = gameObject.GetComponent<BoxCollider>();

		// Half the diagonal of the box's x-z footprint, so the sphere reaches the footprint's
		// corners: a 30 by 40 box gives sqrt(900 + 1600) / 2 = 25.
		float maxRadius = Mathf.Sqrt(Mathf.Pow(bc.size.x, 2) + Mathf.Pow(bc.size.z, 2)) / 2;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, maxRadius);

        foreach (Collider c in hitColliders) {
        	if (c.gameObject != this && c.gameObject.tag == "Enemy")
        	{
        		c.gameObject.active = false;
        		enemies.Add(c.gameObject);
        	}
        }

        // Children are added whatever their tag, so a child the sphere already found can appear
        // twice in the list.
        foreach (Transform child in transform) {
        	child.gameObject.active = false;
        	enemies.Add(child.gameObject);
        }

	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			foreach (GameObject go in enemies) {
				go.active = true;
			}

			// Turning the trigger off keeps later entries from running this again.
			this.collider.enabled = false;
		}
	}

	void OnDrawGizmosSelected() {

		if (enemies != null)
		{
			Gizmos.color = Color.yellow;

			for (int i = 0 ; i < enemies.Count; i++)
			if (enemies[i] != null) Gizmos.DrawWireCube(enemies[i].transform.position, new Vector3(10.0f, 0.0f, 10.0f));
		}
	}

	void OnDrawGizmos () {		
		BoxCollider bc = gameObject.GetComponent<BoxCollider>();

		Gizmos.color = new Color (1.0f, 0.0f, 0.0f, 0.3f);
		Gizmos.DrawCube(transform.position + bc.center, new Vector3(bc.size.x, 0, bc.size.z));
	}



}
