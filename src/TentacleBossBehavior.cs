/*
 * Boss controller that keeps one tentacle at each configured position and regrows any destroyed
 * tentacle after a delay. It also cycles its child spawners on and off. Start spawns the tentacles
 * and sizes one timer pair per child spawner. Update counts time for each empty tentacle slot,
 * then calls ActivateSpawners every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class TentacleBossBehavior : BaseEnemyBehavior
{
	/// <summary>
	/// Prefab used for both the first tentacles and the regrown ones. Its IKTentacle component
	/// fills the slot.
	/// </summary>
	public GameObject respawnTentaclePrefab;
	public List<Transform> tentaclePositions;
	/// <summary>
	/// Overwritten by SpawnTentacles with the number of positions. Update loops this many times
	/// over the arrays built there.
	/// </summary>
	public int tentacleCount = 0;
	public float regenDelay = 10f;
	float[] _regenCounters;
	
	IKTentacle[] _tentacles;
	
	EnemySpawnBehavior[] _spawners;
	/// <summary>
	/// The <see cref="UnityEngine.Vector2[]"/> that defines the spawner intervals.
	/// x represents a delay before the spawner becomes active, 
	/// y represents the active time of the spawner
	/// </summary>
	public Vector2[] spawnerIntervals;
	/// <summary>
	/// Per-spawner timers: x builds up the waiting delay and y the active time. Both are compared
	/// with the spawnerIntervals entry assigned to that spawner.
	/// </summary>
	public Vector2[] _spawnerCounters;
	
	
	// Use this for initialization
	public override void Start ()
	{
		SpawnTentacles();
		
		_spawners = GetComponentsInChildren<EnemySpawnBehavior>();
		if (_spawners != null || _spawners.Length > 0)
		{
			_spawnerCounters = new Vector2[_spawners.Length];
			
			// Default when no intervals are set: wait 5 seconds, then stay active for 3.
			if (spawnerIntervals == null || spawnerIntervals.Length == 0)
				spawnerIntervals = new Vector2[]{ new Vector2( 5,3 ) };
		}
			
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		// wait for tentacles to regen
		for (int i = 0; i < tentacleCount; i++)
		{
			// An empty slot counts up to regenDelay before respawning. With regenDelay 10 at 60
			// fps, that is about 600 frames.
			if (_tentacles[i] == null)
			{
				// start adding to the counter
				if ( _regenCounters[i] >= regenDelay)
				{
					// spawn new tentacle
					GameObject newTentacle = (GameObject)Instantiate( respawnTentaclePrefab );
					newTentacle.transform.position = tentaclePositions[i].position;
					newTentacle.transform.parent = transform;
					_tentacles[i] = newTentacle.GetComponent<IKTentacle>();
					_regenCounters[i] = 0;
				}
				else
				{
					_regenCounters[i] += Time.deltaTime;
				}
			}
		}
		
		ActivateSpawners();
	}
	
	private void SpawnTentacles()
	{
		if (tentaclePositions != null && tentaclePositions.Count > 0 )
		{
			tentacleCount = tentaclePositions.Count;
			
			_tentacles = new IKTentacle[tentacleCount];
			_regenCounters = new float[tentacleCount];
			
			for (int i = 0; i < _tentacles.Length; i++)
			{
				GameObject newTentacle = (GameObject)Instantiate( respawnTentaclePrefab );
				newTentacle.transform.position = tentaclePositions[i].position;
				newTentacle.transform.parent = transform;
				_tentacles[i] = newTentacle.GetComponent<IKTentacle>();
				_regenCounters[i] = 0;
			}
		}
		else
		{
			Debug.Log("No tentacle positions defined.");
		}
	}
	
	private void ActivateSpawners()
	{
		// Intervals are handed out round-robin by spawner index. With two intervals and three
		// spawners, spawners 0, 1 and 2 use intervals 0, 1 and 0.
		int intervalIndex = 0;
		for (int i = 0; i < _spawners.Length; i++)
		{
			
			if (_spawnerCounters[i].x >= spawnerIntervals[intervalIndex].x)
			{
				if (_spawnerCounters[i].y >= spawnerIntervals[intervalIndex].y)
				{
					// When the active time is used up, the spawner turns off and both timers go
					// back to zero, which restarts the delay.
					_spawners[i].isActive = false;
					_spawnerCounters[i] = Vector2.zero;
				}
				else
				{
					_spawners[i].isActive = true;
					_spawnerCounters[i].y += Time.deltaTime;
				}
			}
			else
			{
				_spawnerCounters[i].x += Time.deltaTime;
			}
			
			intervalIndex = intervalIndex + 1 >= spawnerIntervals.Length ? 0 : (intervalIndex + 1);
		}
	}

	void OnDrawGizmos()
	{
		if (tentaclePositions != null)
		{
			Gizmos.color = Color.green;
			for (int i = 0; i < tentaclePositions.Count; i++)
			{
				// A null position entry is removed and drawing stops for this pass. Later passes
				// draw the remaining entries.
				if (tentaclePositions[i] == null)
				{
					tentaclePositions.RemoveAt(i);
					return;
				}
				Gizmos.DrawSphere (tentaclePositions[i].position, 5f);
			}
		}
	}
}
