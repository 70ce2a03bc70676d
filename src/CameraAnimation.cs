/*
 * Plays an end-of-level camera move when the player enters this trigger. It disables the main
 * camera's TugCamera component, starts the camera swoop and player movement coroutines together,
 * and calls MetaSFX's EndLevel. The swoop moves the camera along camPoints, shaped by camCurve,
 * and turns it toward the player after every step. Start caches the camera and player, so it must
 * run before the trigger fires. With fewer than four points, the move goes straight from the
 * current camera position to the last point; otherwise it runs one sliced curve segment between
 * each pair of neighbouring points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraAnimation : MonoBehaviour
{
	public List<GameObject> camPoints, playerPoints;
	public AnimationCurve camCurve, playerCurve;
	public float camTime = 1, playerTime = 1;
	public float fidelity = 0.02f;
	public int curveDetail = 5;

	Camera cam;
	GameObject player;

	void Start ()
	{
		this.cam = Camera.main;
		player = GameController.Instance.playerReference;
	}

	void Update()
	{
	}

	public void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.tag == "Player")
		{
			// Disabling that component stops its per-frame updates while the coroutines drive the
			// camera.
			Camera.main.GetComponent<TugCamera>().enabled = false;
			
			StartCoroutine (DoCameraSwoop ());
			StartCoroutine (DoPlayerMovement ());
			
			MetaSFX.Instance.EndLevel();
		}
	}

	public IEnumerator DoCameraSwoop ()
	{
		// In this branch only the last point is used. With the default fidelity of 0.02, the loop
		// runs about 50 steps of 0.02 seconds each, roughly one second in all.
		if(this.camPoints.Count < 4)
		{
			Vector3 start = cam.transform.position;
			Vector3 end = camPoints[camPoints.Count - 1].transform.position;

			for(float t = 0; t < 1; t += fidelity)
			{
				// The position is start + (end - start) * camCurve(t), so a curve value of 0 stays
				// at the start and a value of 1 reaches the end.
				cam.transform.position = EvalCurve(start, end, t);
				cam.transform.LookAt(player.transform);
					
				yield return new WaitForSeconds(this.fidelity);
			}
		}
		else
		{
			// N points give N - 1 segments, and each one ends exactly where the next begins.
			for (int i = 0; i < camPoints.Count - 1; i++)
			{
				// Segment i covers the fraction i/(N-1) to (i+1)/(N-1) of camCurve, so with 5 points
				// segment 0 samples 0 to 0.25.
				float start = (i * 1f / (camPoints.Count - 1));
				float end = ((i+1) * 1f / (camPoints.Count - 1));
				// The slice rescales that part of camCurve to run from 0 to 1 in time and value, so
				// each segment goes from its point to the next.
				AnimationCurve curve = Slice(camCurve, start, end, fidelity);

				Debug.Log (string.Format("pos: {0}", i));
				Debug.Log (string.Format("start: {0}", start));
				Debug.Log (string.Format("end: {0}", end));

				for(float t = 0; t < 1; t += fidelity)
				{
					Debug.Log (string.Format("curve @ {0}: {1}", t, camCurve.Evaluate(t)));
					Vector3 pos = EvalCurve (curve, camPoints[i].transform.position, camPoints[i + 1].transform.position, t);
					cam.transform.position = pos;
					cam.transform.LookAt(player.transform);
					
					// The wait shrinks as points are added: with 5 points and fidelity 0.02, each
					// step waits 0.004 seconds.
					yield return new WaitForSeconds(this.fidelity / camPoints.Count);
				}
			}
		}
	}

	/// <summary>
	/// Keys are sampled from start up to but not including end and rescaled so the slice runs from
	/// (0, 0) to a closing key at (1, 1).
	/// </summary>
	public static AnimationCurve Slice(AnimationCurve curve, float start, float end, float fidelity)
	{
		AnimationCurve result = new AnimationCurve();

		for(float t = start; t < end; t += fidelity)
		{
			// Both time and value are normalised. For example, with start 0.25 and end 0.5, a
			// sample at t = 0.3 lands at time 0.2, and its value is the fraction of camCurve's
			// rise between those two times.
			result.AddKey ((t - start) / (end - start), (curve.Evaluate(t) - curve.Evaluate(start)) / (curve.Evaluate(end) - curve.Evaluate(start)));
		}
		// The loop stops before end, so this closing key makes the slice reach 1 at time 1 and the
		// segment finish on its next point.
		result.AddKey (1f, 1f);

		return result;
	}

	/// <summary>
	/// This overload applies camCurve over the whole 0 to 1 range; the overload below takes any
	/// curve, such as a slice.
	/// </summary>
	public Vector3 EvalCurve(Vector3 start, Vector3 end, float t)
	{
		return (start + ((end - start) * this.camCurve.Evaluate(t)));
	}

	public Vector3 EvalCurve (AnimationCurve curve, Vector3 start, Vector3 end, float t)
	{
		return (start + ((end - start) * curve.Evaluate(t)));
	}

	public IEnumerator DoPlayerMovement ()
	{
		// Waits one second and then ends without moving the player.
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// The green preview always draws the single-curve path from the main camera to the last point,
	/// whatever the number of points. The magenta cube marks the camera, and red spheres and lines
	/// join the camPoints in order.
	/// </summary>
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		
		Vector3 start = Camera.main.transform.position;
		Vector3 end = camPoints[camPoints.Count - 1].transform.position;
		Vector3 buffer, previous = start;

		for (float t = 0; t < 1; t += this.fidelity)
		{		
			buffer = EvalCurve (start, end, t);
			
			Gizmos.DrawLine(previous, buffer);
			previous = buffer;
		}

		Gizmos.color = Color.magenta;
		Gizmos.DrawCube(Camera.main.transform.position, new Vector3(9,9,9));

		Gizmos.color = Color.red;

		for (int point = 0; point < this.camPoints.Count; point++)
		{
			Gizmos.DrawSphere (this.camPoints[point].transform.position, 2f);

			if(point < this.camPoints.Count - 1)
				Gizmos.DrawLine(this.camPoints[point].transform.position, this.camPoints[point + 1].transform.position);
		}
	}
}
