/*
 * Enemy that trails a glowing ribbon and cuts the player's train when it passes between two pods.
 * Start builds three LineRenderers and starts two coroutines. One samples this object's position
 * every tailDelay seconds, and the other checks for a crossing every 0.1 seconds. Update slides
 * the older tail point toward the newer one and redraws every ribbon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Enemies/Traincutter")]
public class TrainCutterBehavior : MonoBehaviour
{

	private GameObject player;
	public Color ribbonColor;
	public float margin = 0.2f;
	
	/// <summary>
	/// Holds at most two points. CalcLastPosition appends the current position and drops the oldest
	/// once a third arrives.
	/// </summary>
	public List<Vector3> tailPoints = new List<Vector3>();
	public float tailDelay = 0.5f;
	public float ribbonSpeed = 0.3f;
	
	/// <summary>
	/// One renderer per colour from BuildRibbon: the ribbon colour, a transparent variant, then the
	/// ribbon colour again.
	/// </summary>
	public LineRenderer[] ribbons = new LineRenderer[3];
	
	// Use this for initialization
	void Start()
	{
		this.player = GameObject.FindWithTag("Player");
		
		this.BuildRibbon();
		StartCoroutine(this.CalcLastPosition());
		
		StartCoroutine(this.CheckForTrainIntersect());
	}
	
	private void BuildRibbon()
	{
		// An unset colour, which is all zeros, falls back to red.
		if (this.ribbonColor == Color.clear)
		{
			this.ribbonColor = Color.red;
		}
			
		Color clearColor = new Color (this.ribbonColor.g, this.ribbonColor.r, this.ribbonColor.b, 0);
		Color[] ribbonColors = { this.ribbonColor, clearColor, this.ribbonColor };
		for (int i = 0; i < ribbonColors.Length; i++)
		{
			GameObject glow;
			glow = new GameObject("ribbon");
			
			glow.transform.parent = this.gameObject.transform;
			glow.transform.localPosition = Vector3.zero;
		
			LineRenderer ribbon;
			ribbon = glow.AddComponent<LineRenderer>();
			
			ribbon.SetColors(ribbonColors[i], ribbonColors[i]);
			ribbon.material = new Material(Shader.Find("Particles/Additive"));
			ribbon.SetVertexCount(0);
			
			this.ribbons[i] = ribbon;
		}
	}
	
	private void UpdateRibbon()
	{
		// A direction needs two points, so nothing is drawn until the second sample arrives.
		if (this.tailPoints.Count > 1)
		{
			Vector3 first = this.tailPoints[0];
			Vector3 direction = (this.tailPoints[1] - first).normalized;
			// The oldest point creeps toward the newer one by ribbonSpeed units per frame, 0.3 at
			// the default.
			Vector3 updatedFirst = first + (direction * this.ribbonSpeed);
	
			this.tailPoints[0] = updatedFirst;
			
			int count = this.tailPoints.Count;
			foreach (LineRenderer line in this.ribbons)
			{
				// Adds one extra vertex for this object's current position at index 0. The newest
				// tail point follows, and the oldest ends the line.
				line.SetVertexCount(this.tailPoints.Count + 1);
				
				//first point is always the boss so the line can't detach from it
				line.SetPosition(0, this.gameObject.transform.position);
				
				for (int i = count-1; i >= 0; i--)
				{
					line.SetPosition(count - i, this.tailPoints[i]);
				}
			}
		}
	}
	
	private IEnumerator CalcLastPosition()
	{
		yield return new WaitForSeconds(this.tailDelay);
		
		while (true)
		{
			this.tailPoints.Add(this.gameObject.transform.position);
			
			if (this.tailPoints.Count > 2)
			{
				this.tailPoints.RemoveAt(0);
			}
			
			yield return new WaitForSeconds(this.tailDelay);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		this.UpdateRibbon();
	}
	
	private IEnumerator CheckForTrainIntersect()
	{
		while (true)
		{
			// Runs only within 200 units of the player, and only if a TrainBehavior sits in the
			// player's children.
			if (Vector3.Distance(this.gameObject.transform.position, this.player.transform.position) < 200)
			{
				TrainBehavior train = this.player.GetComponentInChildren<TrainBehavior>();
				if (train != null)
				{
					// For each pair of neighbouring pods, v1 points from this object to the pod
					// and v2 points from the next pod to this object. When this object lies
					// between the two pods, both vectors point the same way, so their x and z
					// differences fall under margin.
					for (int i = 0; i < train.pods.Count - 1; i++)
					{
						GameObject pod = train.pods[i];
						GameObject next = train.pods[i+1];
						
						Vector3 v1 = (pod.transform.position - this.gameObject.transform.position).normalized;
						Vector3 v2 = (this.gameObject.transform.position - next.transform.position).normalized;
	
						float xDiff = v1.x - v2.x;
						float zDiff = v1.z - v2.z;
						
						// Also requires this object's z to lie between the two pods' z values,
						// with the pod's z being the larger one.
						bool zBetween = (this.gameObject.transform.position.z <= pod.transform.position.z && this.gameObject.transform.position.z >= next.transform.position.z);
						
						if (Mathf.Abs(xDiff) < this.margin && Mathf.Abs(zDiff) < this.margin && zBetween)
						{
							Debug.Log("cut the train");
							// Removes the second pod of the pair.
							train.RemoveFromTrain(next);
						}
					}
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		}
	}
}
