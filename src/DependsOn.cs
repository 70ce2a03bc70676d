/*
 * Keeps this object alive only while the objects in dependencies still have health. Each frame it
 * sums their DamageableBehavior currentHealth and drops destroyed entries. Once that total is
 * exactly zero, it lowers this object's own currentHealth by one per frame until
 * DamageableBehavior's death check fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class DependsOn : MonoBehaviour {



    public List<GameObject> dependencies;

    public float sumHealth;

	// Use this for initialization
	void Start () {
        sumHealth = 0; // Sanity Check

        if(dependencies != null && dependencies.Count > 0) {
            for(int i = 0; i < dependencies.Count; i++) {
                if(dependencies[i] != null) {
                    sumHealth += dependencies[i].GetComponent<DamageableBehavior>().currentHealth;
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        // The sum is rebuilt from scratch each frame, so damaged or destroyed dependencies show up
        // at once.
        float newSumHealth = 0;
        if(dependencies != null && dependencies.Count > 0) {
            for(int i = 0; i < dependencies.Count; i++) {
                // Unity's null comparison is also true for destroyed objects, so dependencies that
                // have been killed are pruned here.
                if(dependencies[i] == null) {
                    // Removing an item moves the next one into index i, so i steps back to read it.
                    dependencies.RemoveAt(i--);
                } else if (dependencies[i].GetComponent<DamageableBehavior>() != null) {
                    newSumHealth += dependencies[i].GetComponent<DamageableBehavior>().currentHealth;
                }
            }
        }
        sumHealth = newSumHealth;

        // An emptied list also sums to zero, so the drain starts once every dependency is gone; at
        // 100 health it takes 100 frames.
        if(gameObject.GetComponent<DamageableBehavior>() != null && sumHealth == 0) {
            gameObject.GetComponent<DamageableBehavior>().currentHealth--;
        }
	}

    void OnDrawGizmos() {
        // Draw a line to every object we depend on...
        if(dependencies != null && dependencies.Count > 0) {
            foreach(GameObject dependency in dependencies) {
                if(dependency != null) {
                    // Draw Lightning Bolts :D!
                    int boltCount = 10;
                    Vector3 lastBoltPosition = dependency.transform.position;

                    for(int boltIndex = 0; boltIndex < boltCount; boltIndex++) {
                        Gizmos.DrawLine(
                            Vector3.Lerp(lastBoltPosition, gameObject.transform.position, 1f / boltCount * boltIndex - 0.01f),
                            Vector3.Lerp(lastBoltPosition, gameObject.transform.position, 1f / boltCount * boltIndex + 0.01f));
                        // Each dash restarts from the previous one, so the spacing widens toward
                        // this object: over a 10-unit gap the dashes sit at about 0, 1, 2.8 and 5
                        // units.
                        lastBoltPosition = Vector3.Lerp(lastBoltPosition, gameObject.transform.position, 1f / boltCount * boltIndex);
                    }
                }
            }
        }
    }

}
