using UnityEngine;

/// <summary>
/// Holds per-piece state only: whether it is connected and its starting height.
/// </summary>
public class Gibb : MonoBehaviour {
	
	public bool isConnected;
	public float startY;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
