/*
 * Draws a wavering beam between source and target with a LineRenderer. DrawCurve fits a
 * Catmull-Rom spline through the ends and two jittered control points and samples it into a list
 * of points. Update eases the drawn points toward the next sampled curve and draws a fresh curve
 * when they converge or when either end has moved far enough. A looping sound plays, and a second
 * one is added for beams under a Boss object.
 */
using UnityEngine;
using System.Collections;

public class LeechBeam : MonoBehaviour {
	
	public Vector3 start;
	public Vector3 end;
	
	public float pointShift = 5f;
	public float fidelity = 20f;
	public float lerpSpeed = 1f;
	private float _lerpSpeed = 1f;
	
	public float recalcThreshold = 1f;
	
	public AudioSource[] audioSources;
	
	private LineRenderer _renderer;
	
	public Transform source;
	public Transform target;
	
	/// <summary>
	/// Distance each end has moved since the last new curve. Reaching recalcThreshold forces a new
	/// curve.
	/// </summary>
	public float sourceDelta;
	public float targetDelta;
	
	public float beamWidth;
	private float _beamWidth;

	private CatmullRomSpline _spline;
	
	private Vector3[] _controlPoints;
	
	public System.Collections.Generic.List<Vector3> _startPoints;
	public System.Collections.Generic.List<Vector3> _endPoints;
	
	// Use this for initialization
	void Start () {
		_renderer = GetComponent<LineRenderer>();
		_startPoints = DrawCurve();
		_endPoints = DrawCurve();
		audioSources = new AudioSource[2];
		
		audioSources[0] = gameObject.GetComponent<AudioSource>();
		
		// The beam's great-grandparent name decides whether a second looping source is added. The
		// same check in Update starts that source.
		if (transform.parent.parent != null && transform.parent.parent.parent != null && transform.parent.parent.parent.name.Contains("Boss")) {
			AudioSource aS = gameObject.AddComponent<AudioSource>();
			aS.clip = (AudioClip)Resources.Load("sfx/pods/weapons/plasmaPod");
			aS.pitch = Random.Range(0.59f, 0.77f);
			aS.volume = 1f;
			aS.loop = true;
			aS.minDistance = 100f;
			aS.playOnAwake = false;
			
			audioSources[1] = aS;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (source == null || target == null) { 
			_renderer.SetVertexCount(0);
			if (audioSources[0] != null) {
				audioSources[0].Stop();
			}
			if (audioSources[1] != null) {
				audioSources[1].Stop();
			}
			return;
		}
		
		// Start fills both lists from DrawCurve, and each new curve replaces _endPoints, so the
		// two lists are blended index by index.
		_renderer.SetVertexCount(_startPoints.Count);
		
		sourceDelta += (source.position - start).magnitude;
		targetDelta += (target.position - end).magnitude;
		start = source.position;
		end = target.position;
		
		for (int i = 0; i < _startPoints.Count; i++) {			
			_startPoints[i] = Vector3.Lerp(_startPoints[i], _endPoints[i], Time.deltaTime * _lerpSpeed);
			_renderer.SetPosition(i, _startPoints[i]);
		}
		
		_renderer.material.mainTextureOffset = new Vector2(Time.time, 0f);
		
		Vector2 scale = _renderer.material.mainTextureScale;
		// Texture tiling follows beam length, so a 40-unit beam repeats the texture 5 times and
		// keeps its density constant.
		scale.x = 0.125f * (end - start).magnitude;
		
		_renderer.material.mainTextureScale = scale;
	
		_beamWidth = Mathf.Lerp(_beamWidth, beamWidth, Time.deltaTime);
		_renderer.SetWidth(_beamWidth, _beamWidth);
		
		// Point 2 acts as a convergence probe. Once it is within 0.1 of its target, the reached
		// curve becomes the new start, and a new end curve is drawn with a random speed between
		// half and full lerpSpeed.
		if (Vector3.Distance(_startPoints[2], _endPoints[2]) < 0.1f || sourceDelta >= recalcThreshold || targetDelta >= recalcThreshold) {
			_startPoints = _endPoints;
			_endPoints = DrawCurve();
			_lerpSpeed = Random.Range(lerpSpeed*0.5f, lerpSpeed);
			sourceDelta = 0;
			targetDelta = 0;
		}
		
		if (audioSources[0] != null) {
			if (!audioSources[0].isPlaying) {
				audioSources[0].pitch = Random.Range(0.9f, 1.1f);
				
				if (transform.parent.parent != null && transform.parent.parent.parent != null && transform.parent.parent.parent.name.Contains("Boss")) {
					audioSources[0].volume = 1f;
					audioSources[1].Play();
				}
				
				AudioUtilities.Instance.pp(transform.parent.name);
				
				if (transform.parent.name.Contains("5Side")) {
					audioSources[0].pitch = Random.Range(0.2f, 0.3f);
					audioSources[0].volume = 0.1f;
				}
				audioSources[0].Play();
			}
		}
	}
	
	IEnumerator DoRecalc() {
		while (true) {
			
			if (sourceDelta >= recalcThreshold || targetDelta >= recalcThreshold) {
				_startPoints = _endPoints;
				_endPoints = DrawCurve();
				_lerpSpeed = Random.Range(lerpSpeed*0.5f, lerpSpeed);
				sourceDelta = 0;
				targetDelta = 0;
			}
		
			yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
		}
	}
	
	public System.Collections.Generic.List<Vector3> DrawCurve () {
		
		Vector3 direction = end - start;
		
		Vector3 firstControlPoint = start + (direction * 0.33333f);
		Vector3 secondControlPoint = start + (direction * 0.66666f);
		
		Vector2 firstOffset = Velrano.Helper.PointOnUnitCircle();
		// Each offset maps the Vector2's x and y onto x and z, so the curve bends sideways and
		// never vertically.
		firstControlPoint += new Vector3(firstOffset.x, 0, firstOffset.y) * pointShift;	
		
		Vector2 secondOffset = Velrano.Helper.PointOnUnitCircle();
		secondControlPoint += new Vector3(secondOffset.x, 0, secondOffset.y) * pointShift;
		
		Vector2 startOffset = Velrano.Helper.PointOnUnitCircle();
		Vector3 startSphere = start + new Vector3(startOffset.x, 0f, startOffset.y) * pointShift;
		Vector2 endOffset = Velrano.Helper.PointOnUnitCircle();
		Vector3 endSphere = end + new Vector3(endOffset.x, 0f, endOffset.y) * pointShift;

		Vector3[] points = new Vector3[] {
			startSphere, start, firstControlPoint, secondControlPoint, end, endSphere
		};
		
		CatmullRomSpline spline = new CatmullRomSpline(points);
		System.Collections.Generic.List<Vector3> segments = new System.Collections.Generic.List<Vector3>();
		
		float delta = 1.0f / fidelity;
		float t = 0.0f;
		
		// With a fidelity of 20, t steps by 0.05, giving about 20 samples. Float rounding decides
		// whether the last step lands just below 1 and adds one more sample.
		while (t < 1) {
			segments.Add(spline.Evaluate(t));
			t += delta;
		}
		
		return segments;
	}
	
	public void OnDrawGizmosSelected () {
	}
	
}
