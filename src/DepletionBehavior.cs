/*
 * Shows an inventory level as glowing ticks: Start gathers child mesh renderers whose names begin
 * with "M", and each Update eases the emission of the leading share of them toward glowColor and
 * the rest toward black.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Pods/Depletion Behavior")]
public class DepletionBehavior : MonoBehaviour {
	
	List< MeshRenderer > ticks;
	
	public float inventoryMax = 10;
	public float inventoryCurrent = 10;
	public Color glowColor = Color.red;
	
	void Start() {
		MeshRenderer[] mrs = gameObject.GetComponentsInChildren< MeshRenderer >();
		ticks = new List< MeshRenderer >();
		
		foreach(MeshRenderer mr in mrs) {
			if (mr.name.IndexOf("M") == 0) {
				ticks.Add(mr);
			}
		}
	}
	
	void Update() {
		if (ticks == null) {
			return;	
		}
		if (ticks.Count == 0) {
			return;	
		}
		
		if (inventoryCurrent > 0) {
			// With 5 of 10 held and 8 ticks, (int)(0.5 * 8) = 4 ticks light; the cast truncates,
			// so partial shares stay dark.
			int litCount = (int)((inventoryCurrent / inventoryMax) * ticks.Count);
			for(int i = 0; i < ticks.Count; i ++) {
				Color c = ticks[i].material.GetColor("_Emission");
				if (i < litCount) {
					ticks[i].material.SetColor("_Emission", Color.Lerp(c, glowColor, Time.deltaTime));
				}
				else {
					ticks[i].material.SetColor("_Emission", Color.Lerp(c, Color.black, Time.deltaTime));
				}
			}
		}
	}
	
}
