/*
 * Draws an energy line between anchor objects and, in barrier or damage mode, a second flickering
 * line. With exactly two anchors the line is split into anchors + slack segments; barrier mode
 * also places one box collider per segment, built in Start and repositioned every frame by
 * UpdateTwoPointLine. Each Update first applies isActive through CheckActiveState, which passes
 * the state on to the anchors' isConnected and IActivatable methods. Activate and Deactivate flip
 * isActive and drive sounds on the parent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Velrano;

public class LineGibb : Gibb, IActivatable {

	public List<GameObject> anchorObjects = new List<GameObject>(2);
	public bool isBarrier = false;
	public float damage = 0.0f;
	public LineRenderer subLine;
	/// <summary>
	/// Extra interior points beyond the two anchors; the line uses anchors + slack segments, so
	/// slack 5 with two anchors gives 7.
	/// </summary>
	public int slack = 5;
	public bool isActive = true;

	/// <summary>
	/// One box collider per segment, filled in Start and indexed by segment in UpdateTwoPointLine,
	/// so their count must match the segment count.
	/// </summary>
	private List<GameObject> barrierItems = new List<GameObject>(2);
	private LineRenderer lineRenderer;

	void Start () {
		lineRenderer = gameObject.GetComponent<LineRenderer>();

		// Setup runs only when no LineRenderer is already on the object; an existing one is used
		// as is.
		if (lineRenderer == null) {
			lineRenderer = gameObject.AddComponent<LineRenderer>();
			lineRenderer.material = (Material) Resources.Load("Materials/EnergyLine", typeof(Material));

			if (isBarrier || damage > 0.0f) {
				GameObject subLineObject = new GameObject();
				subLineObject.transform.parent = transform;
				subLine = subLineObject.AddComponent<LineRenderer>();
				subLine.material = (Material) Resources.Load("Materials/BarrierLine", typeof(Material));
			} 
			
			
			if (anchorObjects.Count == 2) {
				int segments = anchorObjects.Count + slack;
				// The main line is anchor 0, one point per segment, then anchor 1, so 7 segments
				// need 9 vertices. The sub-line skips the leading anchor and needs 8.
				lineRenderer.SetVertexCount(segments+2);
				if (isBarrier || damage > 0.0f) {
					subLine.SetVertexCount(segments+1);
				}




				lineRenderer.SetPosition(0, anchorObjects[0].transform.position);
				for (int i = 0; i < segments; i++) {
					Vector3 barrierPosition = Vector3.Slerp(anchorObjects[0].transform.position, anchorObjects[1].transform.position, (float)i / segments);
					
					if (isBarrier) {
						GameObject o = new GameObject();
						o.transform.parent = transform;
						o.transform.position = barrierPosition;
						float anchorDistance = Mathf.Abs(Vector3.Distance(anchorObjects[0].transform.position, anchorObjects[1].transform.position));
						// Boxes split the anchor span evenly across segments and stand 20 high:
						// anchors 70 apart with 7 segments give 10 × 20 × 10.
						Vector3 newScale = Vector3.one * (anchorDistance / (anchorObjects.Count + slack));
						newScale.y = 20;
						o.transform.localScale = newScale;
						o.AddComponent<BoxCollider>();
						o.GetComponent<Collider>().material = (PhysicMaterial) Resources.Load("Materials/Metal-Bouncy");

						o.transform.LookAt(anchorObjects[1].transform.position);
						o.transform.rotation = Quaternion.identity;

						barrierItems.Add(o);
					

						subLine.SetPosition(i, barrierPosition);
					}
					lineRenderer.SetPosition(i+1, barrierPosition);
				}
				lineRenderer.SetPosition(segments+1, anchorObjects[1].transform.position);
				if (isBarrier) {
					subLine.SetPosition(segments, anchorObjects[1].transform.position);
				}
			} else {
				lineRenderer.SetVertexCount(anchorObjects.Count);
			}


			lineRenderer.SetWidth(2, 2);

		}
	}
	
	void Update () {

		CheckActiveState();

		if (anchorObjects.Count == 2) {
			// A destroyed anchor hides both lines and skips drawing for this frame.
			if (anchorObjects[0] == null || anchorObjects[1] == null) {
				lineRenderer.enabled = false;
				if (subLine != null) {
					subLine.enabled = false;
				}
				return;
			}
		
			UpdateTwoPointLine();
		} else {
			UpdateMultiPointLine();
		}
		if (subLine != null && subLine.enabled == true) {
			// The sub-line flickers: each frame its width changes to between 10 and 15, and its
			// texture offset jumps to 0, 0.25 or 0.5 on each axis.
			subLine.SetWidth(UnityEngine.Random.Range(10.0f, 15.0f), UnityEngine.Random.Range(10.0f, 15.0f));
			float randX = UnityEngine.Random.Range(0, 3) * 0.25f;
			float randY = UnityEngine.Random.Range(0, 3) * 0.25f;
			subLine.material.mainTextureOffset = new Vector2(randX, randY);
			
			if (damage > 0) {
				subLine.material.SetColor("_TintColor", Color.magenta);
			}
		}
		// A random horizontal texture offset each frame makes the main line shimmer.
		lineRenderer.material.mainTextureOffset = new Vector2(UnityEngine.Random.Range(0.0f, 1.0f), 0);

		
	}

	/// <summary>
	/// lineRenderer.enabled holds the last applied state, so only a change of isActive acts.
	/// Anything else that disables the line, like the null-anchor branch in Update, is treated as a
	/// change on the next call.
	/// </summary>
	void CheckActiveState() {
		if (isActive == false) {
			if (lineRenderer.enabled == true) {
				lineRenderer.enabled = false;
				if (subLine != null) {
					subLine.enabled = false;
				}

				// Passes the state on to each remaining anchor: its isConnected flag and, if it
				// implements IActivatable, Activate or Deactivate.
				foreach (GameObject anchor in anchorObjects) {
					if (anchor == null) { continue; }
					Gibb g = anchor.GetComponent<Gibb>();
					if (g != null) {
						g.isConnected = false;
					}
					IActivatable activatable = Helper.GetInterfaceFromBehaviors<IActivatable>(anchor);
					if (activatable != null) {
						activatable.Deactivate();
					}
				}
			}
		} else {
			if (lineRenderer.enabled == false) {
				lineRenderer.enabled = true;
				if (subLine != null) {
					subLine.enabled = true;
				}

				foreach (GameObject anchor in anchorObjects) {
					if (anchor == null) { continue; }
					Gibb g = anchor.GetComponent<Gibb>();
					if (g != null) {
						g.isConnected = true;
					}

					IActivatable activatable = Helper.GetInterfaceFromBehaviors<IActivatable>(anchor);
					if (activatable != null) {
						activatable.Activate();
					}
				}
			}
		}
	}

	void UpdateTwoPointLine() {
		int segments = anchorObjects.Count + slack;
		// Barrier colliders and the sub-line are live only while both anchors report isConnected;
		// each anchor must carry a Gibb.
		bool active = anchorObjects[0].GetComponent<Gibb>().isConnected && anchorObjects[1].GetComponent<Gibb>().isConnected;

		lineRenderer.SetPosition(0, anchorObjects[0].transform.position);
		for (int i = 0; i < segments; i++) {
			// Each point is the average of a spherical and a straight interpolation at fraction
			// i/segments + 0.01, bowing the line partway off a straight path.
			Vector3 first = Vector3.Slerp(anchorObjects[0].transform.position, anchorObjects[1].transform.position, (float)i / segments + 0.01f);
			Vector3 second = Vector3.Lerp(anchorObjects[0].transform.position, anchorObjects[1].transform.position, (float)i / segments + 0.01f);
			lineRenderer.SetPosition(i+1, ((second + first) * 0.5f));
			Vector3 barrierPosition = Vector3.zero;

			if (barrierItems.Count > 0) {
				barrierItems[i].GetComponent<Collider>().enabled = active;
				barrierPosition = ((second + first) * 0.5f);

				// Boxes stay at the first anchor's height with no rotation.
				barrierPosition.y = anchorObjects[0].transform.position.y;
				barrierItems[i].transform.position = barrierPosition;
				barrierItems[i].transform.rotation = Quaternion.identity;

			}

			if (isBarrier || damage > 0) {
				subLine.SetPosition(i, ((second + first) * 0.5f));
				// While active, the sub-line shows on about half the frames.
				subLine.enabled = active && UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f;
			}

		}

		lineRenderer.SetPosition(segments+1, anchorObjects[1].transform.position);

		if (isBarrier || damage > 0) {
			subLine.SetPosition(segments, anchorObjects[1].transform.position);
		}
	}

	void UpdateMultiPointLine() {
		// With any other anchor count the vertices are just the anchor positions; Start set the
		// vertex count to match.
		for (int i = 0; i < anchorObjects.Count; i++) {
			lineRenderer.SetPosition(i, anchorObjects[i].transform.position);
		}
	}

	void OnDrawGizmos() {
		Gizmos.DrawCube(transform.position, new Vector3(5, 0.01f, 5));
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.cyan;
		// This reads anchors 0 and 1, so it expects two anchors whenever any are set.
		if (anchorObjects.Count > 0) {
			int segments = anchorObjects.Count + slack;
			for (int i = 0; i < segments; i++) {
				Vector3 barrierPosition = Vector3.Slerp(anchorObjects[0].transform.position, anchorObjects[1].transform.position, (float)i / segments);
				Gizmos.DrawCube(barrierPosition, Vector3.one * 1.25f);
			}
		}
	}

	public void Activate() {
		if (!isActive) {
			// Plays the parent's first AudioSource as the active sound; Deactivate stops it and
			// plays the second, so the parent needs at least two.
			transform.parent.gameObject.GetComponentsInChildren<AudioSource>()[0].Play();
			isActive = true;
		}
	}
	
	public void Deactivate() {
		if (isActive) {
			transform.parent.gameObject.GetComponentsInChildren<AudioSource>()[0].Stop();

			transform.parent.gameObject.GetComponentsInChildren<AudioSource>()[1].Play();
			isActive = false;
		}
	}
}
