/*
 * Keeps a band of enemy spawn points just ahead of the main camera and a death zone just behind
 * it. Every spawnDelay seconds it spawns a wave from the flagged points, provided the player is
 * moving forward fast enough. Reset takes the width from the playing field, lays out slice
 * positions with CalculateSlices, rebuilds the spawn-point children there, and resets the flags
 * and the wave counter; WaveMarker changes the settings and then calls it. Each frame, Update
 * moves both bands, refreshes the flags for the current waveCount, and spawns when the timer is
 * due.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveController : MonoBehaviour {

	public enum SpawnPatternType {
		All,
		Skip,
		Manual,
	}

	public enum WavePatternType {
		Straight,
		Staggered,
		StairsLeft,
		StairsRight
	}

	/// <summary>
	/// Extra forward step, added on top of sliceWidth, used by the staggered and stair patterns.
	/// </summary>
	public float waveAmplitude;
	public float gutter;
	/// <summary>
	/// Zero or less means waves never stop; otherwise spawning ends after this many waves.
	/// </summary>
	public int maxWaveCount;
	public List<Vector3> spawnerPositions;
	public List<GameObject> spawnPoints = new List<GameObject>();
	public List<GameObject> enemies = new List<GameObject>();
	public List<bool> spawnFlags = new List<bool>();
	public float spawnDelay = 2.0f;
	private float timer;
	public float spawnMinZVelocity;
	public float width = 500f;
	public int sliceCount = 5;
	public float sliceWidth = 5f;
	public WavePatternType wavePattern;
	public SpawnPatternType spawnPattern;
	/// <summary>
	/// Starts at 1 and rises on every spawn tick, including ticks that spawn nothing; the Skip
	/// pattern reads its parity.
	/// </summary>
	public int waveCount = 1;
	public float yPlane;
	private GameObject playFieldRef;
	private TugCamera cameraRef;
	private GameObject deathZone;
	private GameObject tugRef;
	public bool debug;
	public Vector3 tugVelocity;

	void Start() {
		// Runs before the camera parenting, so slice positions come from where this object stands
		// at startup. The spawn points are its children and follow it afterwards.
		Reset();

		deathZone = (GameObject)Instantiate (Resources.Load ("Prefabs/Wave/WaveDeathZone"));
		deathZone.GetComponent<BoxCollider> ().size = new Vector3(width, 0, sliceWidth);
		deathZone.transform.parent = transform;

		cameraRef = Camera.main.GetComponent<TugCamera> ();
		tugRef = GameObject.FindWithTag ("Player");
		transform.parent = cameraRef.transform;
	}

	void Update(){
		// Placed one sliceWidth ahead of the camera's front edge; the death zone sits one
		// sliceWidth behind its rear edge.
		transform.position = new Vector3 (cameraRef.transform.position.x, yPlane, cameraRef.cameraFront.z + sliceWidth);
		deathZone.transform.position = new Vector3(cameraRef.transform.position.x, yPlane, cameraRef.cameraRear.z - sliceWidth);

		SetSpawnFlags ();
		// Checked before the timer grows, so the first wave comes about spawnDelay seconds in.
		if (timer >= spawnDelay) {
			SpawnEnemies();
			timer = 0f;
		}
		timer += Time.deltaTime;

		tugVelocity = tugRef.rigidbody.velocity;
	}

	public void Reset(){
        // Order matters: the slices need the width, and the spawn points need the slice positions.
        SetWidth();
        SetupSlices();
        AddSpawnPoints ();
		InitSpawnFlags ();
		timer = 0f;
		waveCount = 1;
	}

	private void SetWidth(){
		if (playFieldRef == null) {
			playFieldRef = GameObject.FindWithTag ("PlayingField");
		}
		// If no playing field is found, width keeps its last value, which is 500 by default.
		if (playFieldRef != null) {
			width = playFieldRef.GetComponent<PlayingFieldBehavior> ().x;
		}
	}

	public static List<Vector3> CalculateSlices(Transform transform, float width, int sliceCount, float sliceWidth, float waveAmplitude, WavePatternType wavePattern, float gutter){
		// Slices are spread evenly between the gutters. Width 500, slice 5, gutter 10 and 5 slices
		// give (500-5-20)/4 = 118.75 apart. One slice sits at the first position.
		float spacer = (width - sliceWidth - (2 * gutter)) / Mathf.Max(sliceCount - 1, 1);
		List<Vector3> spawnPositions = new List<Vector3> (sliceCount);
		switch (wavePattern) {
		case WavePatternType.Straight:
			spawnPositions = CreateSpawnsStraight(transform, width, spacer, sliceCount, sliceWidth, waveAmplitude, gutter);
			break;
		case WavePatternType.Staggered:
			spawnPositions = CreateSpawnsStaggered(transform, width, spacer, sliceCount, sliceWidth, waveAmplitude, gutter);
			break;
		case WavePatternType.StairsLeft:
			spawnPositions = CreateSpawnsStairsLeft(transform, width, spacer, sliceCount, sliceWidth, waveAmplitude, gutter);
			break;
		case WavePatternType.StairsRight:
			spawnPositions = CreateSpawnsStairsRight(transform, width, spacer, sliceCount, sliceWidth, waveAmplitude, gutter);
			break;
		}
		return spawnPositions;
	}

    private static List<Vector3> CreateSpawnsStraight(Transform transform, float width, float spacer, int sliceCount, float sliceWidth, float waveAmplitude, float gutter){
        // left to right
        List<Vector3> spawnPositions = new List<Vector3>();
        for (int i = 0; i < sliceCount; i++)
        {
            // With width 500, sliceWidth 5, gutter 10 and spacer 118.75, x runs from -237.5 at i 0
            // to 237.5 at i 4, centred on this object.
            spawnPositions.Add(transform.position + new Vector3(i * spacer - width / 2 + sliceWidth / 2 + gutter, 0, 0));
        }
	    return spawnPositions;
    }
	private static List<Vector3> CreateSpawnsStaggered(Transform transform, float width, float spacer, int sliceCount, float sliceWidth, float waveAmplitude, float gutter){
        // left to right
        List<Vector3> spawnPositions = new List<Vector3>();
        for (int i = 0; i < sliceCount; i++)
        {
            // Odd indices are pushed forward by sliceWidth + waveAmplitude, so with 5 and 10,
            // slices 1 and 3 sit 15 ahead.
            spawnPositions.Add(transform.position + new Vector3(i * spacer - width / 2 + sliceWidth / 2 + gutter, 0, (((i + 1) % 2 == 0) ? (sliceWidth + waveAmplitude) : 0)));
        }
	    return spawnPositions;
    }
	private static List<Vector3> CreateSpawnsStairsLeft(Transform transform, float width, float spacer, int sliceCount, float sliceWidth, float waveAmplitude, float gutter){
        // left to right
        List<Vector3> spawnPositions = new List<Vector3>();
        for (int i = 0; i < sliceCount; i++)
        {
            // Each slice is one step further forward than the one to its left; with a step of 15
            // and five slices, z is 0, 15, 30, 45 and 60.
            spawnPositions.Add(transform.position + new Vector3(i * spacer - width / 2 + sliceWidth / 2 + gutter, 0, i * (sliceWidth + waveAmplitude)));
        }
	    return spawnPositions;
    }
	private static List<Vector3> CreateSpawnsStairsRight(Transform transform, float width, float spacer,  int sliceCount, float sliceWidth, float waveAmplitude, float gutter){
        // left to right
        List<Vector3> spawnPositions = new List<Vector3>();
        for (int i = 0; i < sliceCount; i++)
        {
            // The mirror of StairsLeft: the leftmost slice is furthest forward, so five slices
            // give z of 60, 45, 30, 15 and 0.
            spawnPositions.Add(transform.position + new Vector3(i * spacer - width / 2 + sliceWidth / 2 + gutter, 0, (sliceCount - 1) * (sliceWidth + waveAmplitude) - i * (sliceWidth + waveAmplitude)));
        }
	    return spawnPositions;
    }

	public void SetupSlices(){
		spawnerPositions = CalculateSlices (transform, width, sliceCount, sliceWidth, waveAmplitude, wavePattern, gutter);
	}

    public void AddSpawnPoints()
    {
        // Old points are removed first, so the list holds one point per current slice position.
        foreach(GameObject go in spawnPoints){
            Destroy(go);
        }
        spawnPoints.Clear();

        for (int i = 0; i < spawnerPositions.Count; i++)
        {
            GameObject spawner = new GameObject("spawn_" + i);
            spawner.transform.parent = transform;
            spawner.transform.position = spawnerPositions[i];
            spawnPoints.Add(spawner);
        }
    }

    private void SpawnEnemies()
    {
		// Past the cap the counter stops rising, so every later call returns at once.
		if(maxWaveCount > 0 && waveCount > maxWaveCount){
			return;
		}
		// Spawning waits until the player's rigidbody moves forward at spawnMinZVelocity or more
		// on z. spawnFlags needs an entry for every spawn point.
		if (tugRef.rigidbody.velocity.z >= spawnMinZVelocity && enemies.Count > 0) {
            int enemyIndex = 0;
            for (int i = 0; i < spawnPoints.Count; i++)
            {
                if (spawnFlags[i])
                {
                    GameObject enemy = (GameObject)Instantiate(enemies[enemyIndex]);
                    enemy.transform.position = spawnPoints[i].transform.position;
                }
                // The prefab index advances for every point, flagged or not, and wraps; three
                // prefabs over five points use 0, 1, 2, 0 and 1.
                enemyIndex++;
                if (enemyIndex == enemies.Count)
                {
                    enemyIndex = 0;
                }
            }
        }
        waveCount++;
    }

	private void SetSpawnFlags(){
		switch(spawnPattern){
		// Manual leaves the flags as the inspector or a WaveMarker set them.
		case SpawnPatternType.Manual:
			break;
		case SpawnPatternType.All:
			SetSpawnFlagsAll();
			break;
        case SpawnPatternType.Skip:
            SetSpawnFlagsSkip();
            break;
		}
	}

	public void InitSpawnFlags(){
		if (spawnPattern == SpawnPatternType.Manual) {
			// Manual keeps the existing flags and only pads them with true up to sliceCount; the
			// other patterns start from all true.
			for(int i = spawnFlags.Count; i < sliceCount; i++){
				spawnFlags.Add(true);
			}
			return;
		}
		spawnFlags.Clear ();
		for (int i = 0; i < sliceCount; i++) {
			spawnFlags.Add (true);
		}
	}

	private void SetSpawnFlagsAll(){
		for (int i = 0; i < sliceCount; i++) {
			spawnFlags[i] = true;
		}
	}

    private void SetSpawnFlagsSkip()
    {
        // With five slices, waveCount 1 flags slices 1 and 3 and waveCount 2 flags slices 0, 2 and
        // 4, so successive waves alternate columns.
        bool even = (waveCount % 2 == 0);
        if (even)
        {
            for (int i = 0; i < sliceCount; i++)
            {
                if (i % 2 == 0)
                {
                    spawnFlags[i] = true;
                }
                else
                {
                    spawnFlags[i] = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < sliceCount; i++)
            {
                if (i % 2 > 0)
                {
					spawnFlags[i] = true;
                }
                else
                {
					spawnFlags[i] = false;
                }
            }
        }
    }

	void OnDrawGizmosSelected(){
		SetupSlices ();
		DrawGizmos ();
	}

	void OnDrawGizmos(){
		if (debug) {
			SetupSlices ();
			DrawGizmos ();
		}
	}

	private void DrawGizmos(){
        SetWidth();
		Gizmos.DrawWireCube (transform.position, new Vector3 (width, 0, sliceWidth));
		Gizmos.color = Color.green;
		for (int i = 0; i < spawnerPositions.Count; i++) {
			if(i >= spawnFlags.Count){
				Gizmos.color = Color.yellow;
			}
			else{
				// Green marks a flagged slice, red an unflagged one, and yellow a slice with no
				// flag entry.
				Gizmos.color = (spawnFlags[i])? Color.green : Color.red;
			}
			Gizmos.DrawWireCube(spawnerPositions[i], new Vector3 (sliceWidth, 0, sliceWidth));
		}
	}
}
