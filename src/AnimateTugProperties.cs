/*
 * When Engines is called, it collects every child with a ParticleRenderer whose object name
 * contains Bank, then turns on emit in each one's ParticleEmitter.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimateTugProperties : MonoBehaviour {
	
    public void Engines() {
        Debug.Log("Firing Engines");
        var targets = new List<GameObject>();
        var emits = gameObject.GetComponentsInChildren<ParticleRenderer>();
        foreach (var e in emits) {
            if (e.gameObject.name.IndexOf("Bank") > -1) {
                targets.Add(e.gameObject); 
            }
        }
        foreach (var t in targets) {
            t.GetComponent<ParticleEmitter>().emit = true;
        }
    }
}
