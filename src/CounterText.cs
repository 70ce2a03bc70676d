/*
 * Shows a label, a unit count and a points value on three child TextMeshes, rolling the shown
 * points toward a target set by AddPoints with a ticking sound while they move.
 */
using UnityEngine;

public class CounterText : MonoBehaviour {

	public int units;
	public int _points;
	public string label;
	public string unitsFormat = "(x{0})";
	public string pointsFormat = "{0}";
	
	private TextMesh textLabel;
	private TextMesh textUnits;
	private TextMesh textPoints;
	
	public int pointsNew = 0;
	public int pointsDelta = 0;
	
	void Start () {
		textLabel = transform.Find("Label").GetComponent<TextMesh>();
		textUnits = transform.Find("Units").GetComponent<TextMesh>();
		textPoints = transform.Find("Points").GetComponent<TextMesh>();
		
		pointsNew = _points;
	}

	void Update () {
		textLabel.text = label;
		textUnits.text = string.Format(unitsFormat, units);
		textPoints.text = string.Format(pointsFormat, _points);
		if(Mathf.Abs(pointsNew - _points) > 0.5){
			// Rounds in the direction of the last delta so each frame moves at least one point:
			// going from 100 toward 200, a Lerp result of 100.3 is raised to 101.
			_points = pointsDelta > 0 ? Mathf.CeilToInt(Mathf.Lerp(_points, pointsNew, Time.deltaTime)) 
				: Mathf.FloorToInt(Mathf.Lerp(_points, pointsNew, Time.deltaTime));
			audio.pitch = 0.5f;
			audio.volume = 0.15f;
			audio.Play();
		}else{
			audio.Stop();	
		}
	}
	
	public void AddPoints(int delta){
		pointsNew = pointsNew + delta;
		pointsDelta = delta;
	}
	
	public void SetPoints(int p){
		pointsNew = p;
		_points = p;
	}
	
	public int Points {
		get { return _points; }
		set { SetPoints(value); }
	}
}
