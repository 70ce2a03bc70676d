/*
 * Builds a set of line-rendered streaks under this object and flashes them on a timer, with random
 * zig-zag paths and trigger colliders at their tips. It also jitters and retints a child sphere.
 * Update counts `tick` down: while it is negative, Spark redraws the streaks every frame; once it
 * passes a negative threshold it is reset to a positive delay, and while positive, Unspark clears
 * all vertices and colliders. When the streak counts change, Degenerate and Generate rebuild the
 * hierarchy. Start must find the sphere first, because Update uses it unchecked.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lightning : MonoBehaviour {

	public List<GameObject> children;
	public int originStreaks = 5;
	public int childStreaks = 3;
	public bool generateColliders = true;
	public float colliderRadius = 5;
	public float maxRadius = 50;
	public float sparkEverySeconds = 0.5f;
	public bool sparkEveryRandom = true;
	public float sparkForSeconds = 0.25f;
	public bool sparkForRandom = true;
	/// <summary>
	/// Countdown in seconds that drives the flash cycle: streaks are drawn while it is below zero
	/// and cleared while it is above zero.
	/// </summary>
	private float tick = 0;
	/// <summary>
	/// Last streak counts the hierarchy was built with; they start at 0, so the first Update with
	/// nonzero settings builds it.
	/// </summary>
	private int _originStreaks;
	private int _childStreaks;
	private bool canProcess = true;
	private Material lineStripe;
	private List<Color> startColors = new List<Color>{
		new Color(0.9f, 0.0f, 0.3f, 1.0f),
		new Color(0.3f, 0.0f, 0.9f, 1.0f),
		new Color(0.9f, 0.9f, 0.0f, 1.0f),
	};
	/// <summary>
	/// Most end colours fade to near-zero alpha, so a streak tapers out toward its tip.
	/// </summary>
	private List<Color> endColors = new List<Color>{
		new Color(0.9f, 0.0f, 0.3f, 0.01f),
		new Color(0.3f, 0.0f, 0.9f, 0.01f),
		new Color(0.9f, 0.9f, 0.0f, 0.01f),
		new Color(1.0f, 1.0f, 1.0f, 1.0f),
	};
	private Transform sphere = null;
	private Vector3 originalSphereScale;

	void Start () {
		// Find the mirrored sphere and set its scale.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform q in transforms) {
			if (q.gameObject.name == "MirroredSphere" && q.gameObject.GetComponent<MeshFilter>() == null) {
				sphere = q;
				// Scale is twice maxRadius on every axis, so maxRadius 50 gives 100.
				sphere.localScale = Vector3.one * (maxRadius * 2);
				originalSphereScale = sphere.localScale;
			}
		}
	}

	void Degenerate() {
		foreach (GameObject child in children) {
			// Destroy is deferred to the end of the frame; the list is emptied right away so later
			// code sees no stale entries.
			GameObject.Destroy(child);
		}
		children.RemoveRange(0, children.Count);
	}

	void Generate() {
		canProcess = false;
		lineStripe = (Material) Resources.Load("Materials/LineStripe");
		children = new List<GameObject>();
		for (int i = 0; i < originStreaks; i++) {
			// Each origin streak is a child at this object's origin with its own line and a
			// disabled trigger sphere for its tip. With useWorldSpace off, the points Spark sets
			// are relative to this object.
			GameObject child = new GameObject();
			child.name = "Streak_" + i;
			child.transform.parent = gameObject.transform;
			child.transform.localPosition = Vector3.zero;
			LineRenderer lineRenderer = child.AddComponent<LineRenderer>();
			lineRenderer.SetVertexCount(0);
			// Widths start between 2 and 3 and narrow to between 0.25 and 1.25.
			lineRenderer.SetWidth(2.0f + Random.Range(0.0f, 1.0f), 0.25f + Random.Range(0.0f, 1.0f));
			lineRenderer.useWorldSpace = false;
			lineRenderer.material = lineStripe;


			SphereCollider sphereCollider = child.AddComponent<SphereCollider>();
			sphereCollider.isTrigger = true;
			sphereCollider.enabled = false;

			for (int j = 0; j < childStreaks; j++) {
				// Sub-streaks nest under their origin streak, so Spark can reach them through that
				// streak's GetComponentsInChildren.
				GameObject subChild = new GameObject();
				subChild.name = "Streak_" + i + "_" + j;
				subChild.transform.parent = child.transform;
				subChild.transform.localPosition = Vector3.zero;
				LineRenderer subLineRenderer = subChild.AddComponent<LineRenderer>();
				subLineRenderer.SetVertexCount(0);
				subLineRenderer.SetWidth(1.0f, 0.0125f);
				subLineRenderer.useWorldSpace = false;
				subLineRenderer.material = lineStripe;

				SphereCollider subSphereCollider = subChild.AddComponent<SphereCollider>();
				subSphereCollider.isTrigger = true;
				subSphereCollider.enabled = false;
			}

			children.Add(child);
		}
		canProcess = true;
	}
	
	void Update () {
		if (!canProcess) {
			return;
		}
			
		// Spark runs on every frame while tick is negative, so the streaks take a new shape each
		// frame of a flash.
		if (tick < 0) {
			Spark();
			sphere.localScale = originalSphereScale * Random.Range(0.98f, 1.02f);
		}

		// A flash ends once tick passes a negative threshold. Fixed example: sparkForSeconds 0.25
		// and sparkEverySeconds 0.5 give 0.25 s of flashing, then tick resets to 0.5 for 0.5 s of
		// darkness. Random mode draws a new threshold each frame and a reset delay of up to
		// sparkEverySeconds.
		if (sparkForRandom) {
			if (tick < Random.Range(-sparkForSeconds, 0)) {
				if (sparkEveryRandom) {
					tick = Random.Range(0.0f, sparkEverySeconds);
				} else {
					tick = sparkEverySeconds;
				}
			}
		} else {
			if (tick < sparkForSeconds * -1) {
				if (sparkEveryRandom) {
					tick = Random.Range(0.0f, sparkEverySeconds);
				} else {
					tick = sparkEverySeconds;
				}
			}
		}

		// This also runs in the reset frame, so streaks Spark drew above are cleared at once.
		if (tick > 0) {
			Unspark();
		}

		// Rebuilds when the counts change in the inspector. It runs after Spark, which returns
		// early if the children list no longer matches originStreaks.
		if (originStreaks != _originStreaks || childStreaks != _childStreaks) {
			_childStreaks = childStreaks;
			_originStreaks = originStreaks;
			Degenerate();
			Generate();
		}

		// About a quarter of frames retint the sphere's mesh with a random colour and alpha.
		if (Random.Range(0f, 1f) > 0.75f) {
			sphere.gameObject.GetComponentInChildren<MeshRenderer>().material.SetColor(
				"_TintColor",  
				new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f))
			);
		}

		tick -= Time.deltaTime;
	}

	public void Unspark() {
		// Clears every line and collider under this object, origin streaks and sub-streaks alike.
		LineRenderer[] lines = gameObject.GetComponentsInChildren<LineRenderer>();
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		foreach (LineRenderer line in lines) {
			line.SetVertexCount(0);
		}
		foreach (Collider collider in colliders) {
			collider.enabled = false;
		}
	}

	public void Spark() {
		float randomOffsetMag = 0.1f;

		if (children == null || children.Count == 0) {
			return;
		}

		// The tip target is a random point on the flat square of side 2 × maxRadius around the
		// origin, at y 0.
		for (int i = 0; i < originStreaks; i++) {
			Vector3 end = new Vector3(
				Random.Range(-maxRadius, maxRadius),
				0,
				Random.Range(-maxRadius, maxRadius)
			);

			if (children.Count != originStreaks || children[i] == null) {
				return;
			}
			LineRenderer line = children[i].GetComponent<LineRenderer>();
			// The main streak has childStreaks vertices: vertex 0 at the origin and vertex j at
			// j/childStreaks of the way to end, jittered by up to maxRadius × 0.1. With maxRadius
			// 50, childStreaks 3 and end (30,0,-45), vertex 1 lies near (10,0,-15) and vertex 2
			// near (20,0,-30), each within ±5.
			line.SetVertexCount(childStreaks);
			line.SetColors(startColors[Random.Range(0, startColors.Count-1)], endColors[Random.Range(0, endColors.Count-1)]);

			// The tip collider sits at end, whatever shape the line takes.
			SphereCollider tipCollider = children[i].GetComponent<SphereCollider>();
			tipCollider.enabled = true;
			tipCollider.radius = colliderRadius;
			tipCollider.center = end;

			for (int j = 0; j < childStreaks; j++) {
				Vector3 subEnd = Vector3.zero;
				if (j == 0) {
					subEnd = Vector3.zero;
				} else {
					Vector3 midSubEnd = Vector3.Lerp(Vector3.zero, end, (float)j / childStreaks);
					subEnd = new Vector3(
						midSubEnd.x + Random.Range(-1 * (maxRadius * randomOffsetMag), (maxRadius * randomOffsetMag)),
						0,
						midSubEnd.z + Random.Range(-1 * (maxRadius * randomOffsetMag), (maxRadius * randomOffsetMag))
					);

					LineRenderer subLine = children[i].GetComponentsInChildren<LineRenderer>()[j];

					// Integer Range excludes its upper bound, so with counts 3 and 5 the draw is 0
					// to 7, and only 4 to 7 branch: a one-in-two chance per joint.
					if (Random.Range(0, childStreaks + originStreaks) > childStreaks) { //break off... because... you know
						int leafStreaks = 3;
						subLine.SetVertexCount(leafStreaks);
						subLine.SetColors(startColors[Random.Range(0, startColors.Count-1)], endColors[Random.Range(0, endColors.Count-1)]);

						// Leaf tips spread up to maxRadius × 0.25 from the joint (12.5 units for
						// maxRadius 50) and get their own trigger collider there.
						Vector3 leafEnd = new Vector3(
							midSubEnd.x + Random.Range(-1 * (maxRadius * 0.25f), (maxRadius * 0.25f)),
							0,
							midSubEnd.z + Random.Range(-1 * (maxRadius * 0.25f), (maxRadius * 0.25f))
						);

						for (int k = 0; k < leafStreaks; k++) {
							Vector3 leafPoint = Vector3.zero;
							if (k == 0) {
								leafPoint = midSubEnd;
							} else {
								Vector3 midLeafPoint = Vector3.Lerp(midSubEnd, leafEnd, (float)j / childStreaks);
								leafPoint = new Vector3(
									midLeafPoint.x + Random.Range(-1 * (maxRadius * randomOffsetMag), (maxRadius * randomOffsetMag)),
									0,
									midLeafPoint.z + Random.Range(-1 * (maxRadius * randomOffsetMag), (maxRadius * randomOffsetMag))
								);
							}

							subLine.SetPosition(k, leafPoint);
						}

						SphereCollider leafCollider = children[i].GetComponentsInChildren<SphereCollider>()[j];
						leafCollider.enabled = true;
						leafCollider.radius = colliderRadius;
						leafCollider.center = leafEnd;
					} else {
						// Joints that do not branch hide their sub-streak.
						subLine.SetVertexCount(0);
					}
				}
				
				line.SetPosition(j, subEnd);
			}
		}
	}




}
