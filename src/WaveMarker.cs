/*
 * A trigger volume that holds one wave's settings. When the Player enters, it finds the object
 * tagged Wave and pushes these settings into its WaveController, whose Reset then rebuilds the
 * slices, spawn points and flags. In the editor it previews the slice layout over its own
 * collider.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Collider))]
public class WaveMarker : MonoBehaviour {
	public float waveAmplitude;
	public float spawnMinZVelocity;
	public List<Vector3> spawnerPositions;

	public List<bool> spawnFlags;
	public int sliceCount = 5;
	public float sliceWidth = 5f;
	public List<GameObject> enemies = new List<GameObject>();
	public WaveController.WavePatternType wavePattern;
	public WaveController.SpawnPatternType spawnPattern;
	public float spawnDelay = 2;
    public float gutter;
	public int yPlane;

	void Awake () {
	}

	void Start () {
	}

	void Update () {
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "Player") {
			GameObject waveObj = GameObject.FindWithTag ("Wave");
			WaveController wc = (waveObj != null)? waveObj.GetComponent<WaveController> () : null;
			UpdateWave(wc);
		}
	}

	public void UpdateWave(WaveController wc){
        if(wc != null){
            wc.sliceCount = sliceCount;
            wc.sliceWidth = sliceWidth;
            wc.waveAmplitude = waveAmplitude;
            wc.spawnDelay = spawnDelay;
            wc.spawnMinZVelocity = spawnMinZVelocity;
            wc.wavePattern = wavePattern;
            wc.spawnPattern = spawnPattern;
            // The lists are assigned, not copied, so the controller shares this marker's
            // spawnFlags and enemies. Its Reset and its per-frame flag updates write into this
            // marker's own list.
            wc.spawnFlags = spawnFlags;
            wc.enemies = enemies;
            wc.gutter = gutter;
			// Width is not copied; the controller's Reset takes it from the playing field when one
			// is found.
			wc.yPlane = yPlane;

            wc.Reset();
        }
    }

	void OnDrawGizmosSelected(){
		// The preview uses the collider's width, which can differ from the playing-field width the
		// controller uses.
		float width = gameObject.GetComponent<Collider> ().bounds.size.x;
		Gizmos.DrawWireCube (transform.position, new Vector3 (width, 0, sliceWidth));
		spawnerPositions = WaveController.CalculateSlices (transform, width, sliceCount, sliceWidth, waveAmplitude, wavePattern, gutter);
		for (int i = 0; i < spawnerPositions.Count; i++) {
			if(i >= spawnFlags.Count){
				Gizmos.color = Color.yellow;
			}
			else{
				Gizmos.color = (spawnFlags[i])? Color.green : Color.red;
			}
			Gizmos.DrawWireCube(spawnerPositions[i], new Vector3 (sliceWidth, 0, sliceWidth));
		}
	}

	void OnDrawGizmos(){
		Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<Collider> ().bounds.size);
	}
}
