using UnityEngine;
using System.Collections;
using Velrano;

public class CaveinGibb : MonoBehaviour, IActivatable {
	public GameObject[] protos; // the GameObjects to spawn
	
	public Bounds bounds;
	public float dropHeight = 100.0f;
	public int spawnCount = 3; // how many debris to spawn
	public int waveCount = 1; // how many waves of debris to cause
	public float waveDelay = 3.0f; // how long to wait before spawning another wave
	public float dropDelay = 1.0f; // how long to wait between each drop
	public float debrisSpacing = 2.0f; // distance to ensure between drops
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Activate()
	{
		StartCoroutine(DropDebris());
	}
	
	/// <summary>
	/// Drops spawnCount items per wave with dropDelay between drops and waveDelay after each wave,
	/// including the last.
	/// </summary>
	IEnumerator DropDebris()
	{
		Vector3 lastPos = Vector3.zero;
		
		for (var wave = 0; wave < waveCount; ++wave)
		{
			for (var i = 0; i < spawnCount; ++i)
			{
				Vector3 pos = RandomPointInBounds();
				// ensure spacing between drops
				if (i > 0)
				{
					// Bounds too small for debrisSpacing give up after 100 tries and keep the last point.
					int tries = 0;
					while (Vector3.Distance(pos, lastPos) < debrisSpacing && ++tries < 100)
						pos = RandomPointInBounds();
				}
				lastPos = pos;
				GameObject item = (GameObject)Instantiate(protos[Random.Range(0,protos.Length)]);
				item.transform.position = pos;
				yield return new WaitForSeconds(dropDelay);
			}
			
			yield return new WaitForSeconds(waveDelay);
		}
		yield break;
	}
	
	Vector3 RandomPointInBounds()
	{
		// Height is measured down from dropHeight by up to the bounds height, matching the upper
		// gizmo box.
		Vector3 p = new Vector3(
            Random.Range(-bounds.extents.x, bounds.extents.x),
            dropHeight - Random.Range(0, bounds.size.y),
            Random.Range(-bounds.extents.z, bounds.extents.z)
        );
		return p + transform.position;
	}
	
	/// <summary>
	/// A started cave-in cannot be stopped.
	/// </summary>
	public void Deactivate()
	{
		Debug.Log("Cannot deactivate a cave-in, silly!");
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, new Vector3(bounds.size.x, 0, bounds.size.z));
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position + new Vector3(0, dropHeight - bounds.size.y, 0), new Vector3(bounds.size.x, bounds.size.y, bounds.size.z));
	}
}
