/*
 * Draws a tentacle from head to tail as a sine wave in a LineRenderer. The object follows the head
 * each frame. Every redrawInterval seconds the wave points are rebuilt, and the object is rotated
 * so that its local x points from head to tail. Between redraws, phase grows by 0.1 per frame, so
 * the wave appears to travel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SineTentacleEnemyBehavior : MonoBehaviour {

	public int resolution = 100;
	public float amplitude = 1;
	public float frequency = 1;
	public GameObject head;
	public GameObject tail;
	public float period = 100;
	public float wavelength = 100;
	public float phase = 0;

	public LineRenderer lineRenderer;
	public int rez;
	public float zOffset = 0f;

	public float dx;

	public float redrawInterval = 0.2f;
	private float timeCounter = 0;

	public List<Vector3> wavePoints;
	public List<GameObject> segments;

	public Vector3 lastPosition;


	// Use this for initialization
	void Start () {
		// Points are measured relative to this transform, so it must sit on the head before the
		// first draw.
		transform.position = head.transform.position;
		wavePoints = new List<Vector3> ();
		lineRenderer = GetComponent<LineRenderer> ();
		DrawTentacle ();
		lastPosition = tail.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = head.transform.position;
		if (timeCounter >= redrawInterval) {
			DrawTentacle ();
			timeCounter = 0;
		} else {
			timeCounter += Time.deltaTime;
			// Phase advances per frame rather than per second, and it does not advance on redraw
			// frames.
			phase += 0.1f;
		}
		lastPosition = tail.transform.position;
	}

	public void DrawTentacle() {
		wavePoints = DrawWave ();
		lineRenderer.SetVertexCount (wavePoints.Count);
		for (int i = 0; i < wavePoints.Count; i++) {
			lineRenderer.SetPosition (i, wavePoints[i]);
		}
		SetRotation ();
	}

	public void SetRotation() {
		Quaternion look = Quaternion.FromToRotation(Vector3.right, tail.transform.position - head.transform.position);
		transform.rotation = look;
	}

	public List<Vector3> DrawWave() {
		Vector3 start = head.transform.position - transform.position;
		Vector3 end = tail.transform.position - transform.position;
		Vector3 vectorSpan = end - start;
		period = vectorSpan.magnitude;
		rez = resolution;
		// There is at most one point per rounded unit of length. For example, a span of 37.6 with
		// resolution 100 gives 38 points and a dx of about 0.99. When head and tail coincide, rez
		// is 0 and the list is empty.
		int integralLength = Mathf.RoundToInt(vectorSpan.magnitude);
		if(rez > integralLength) {
			rez = integralLength;
		}
		List<Vector3> wavePoints = new List<Vector3> ();

		dx = period/rez;
		float waveLengthMod = (2f * Mathf.PI/wavelength);

		for (int i = 0; i < rez; i ++) {

			float x = start.x + dx * i;
			// The wave offset goes in z. With a whole-number frequency, the index term is whole
			// turns of 2π and drops out, leaving the spatial term plus phase.
			float y = Mathf.Sin(waveLengthMod * x - (Mathf.PI * 2f) * frequency * i + phase) * amplitude;

			Vector3 position = new Vector3(x, start.y, y);

			wavePoints.Add(position);
		}

		return wavePoints;

	}

	public void OnDrawGizmos() {
		// The editor gizmo rebuilds the wave and shifts it back to world space with
		// transform.position.
		List<Vector3> points = DrawWave ();
		for(int i = 0; i < points.Count; i++) {
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(transform.position + points[i], 0.3f);
			if(i < points.Count - 1) {
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(transform.position + points[i], transform.position + points[i+1]);
			}
		}

		Gizmos.color = Color.red;
		Gizmos.DrawSphere(head.transform.position, 2f);
		Gizmos.DrawSphere(tail.transform.position, 2f);
	}
	
}
