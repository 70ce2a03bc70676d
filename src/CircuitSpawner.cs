/*
 * Every spawnEverySeconds, while inventory remains, this spawns an enemy at spawnOffset and tags
 * it with a DestructionSwitchGibb linked to connectedObject, which defaults to this object. It
 * pushes the enemy along the offset, adds an encircle effect and uses up one unit of inventory.
 */
using UnityEngine;
using System.Collections;

public class CircuitSpawner : EnemySpawnBehavior
{
	public GameObject connectedObject;
	
	public override void Start ()
	{
		base.Start ();
		
		if (connectedObject == null) { this.connectedObject = this.gameObject; }
	}
	
	public override IEnumerator Spawn ()
	{
		// Inventory falls only when a spawn actually happens, so an inactive spawner keeps looping
		// and waiting.
		while(totalInventory != 0){
			yield return new WaitForSeconds(spawnEverySeconds);
			
			if (proximityBased){
				// Proximity mode recomputes isActive on every tick; without it, isActive keeps
				// whatever value it already has.
				isActive = Vector3.Distance(transform.position, player.transform.position) <= visionRange;
			}
			
			if(isActive){
				Vector3 pos = transform.position + spawnOffset;
				GameObject sphere = (GameObject)Instantiate(enemy, pos, transform.rotation);
				
				DestructionSwitchGibb ds = sphere.AddComponent<DestructionSwitchGibb>();
				ds.parent = sphere;
				
				ds.connectedObject = this.connectedObject;

				if(sphere.GetComponent<Rigidbody>()!=null)
					sphere.GetComponent<Rigidbody>().AddForce(spawnOffset);
				
				EncircleItAnimation.Encircle(sphere,
				                             Random.Range(3,6),
				                             Random.Range(5.0f,10.0f),
				                             Random.Range(20, 30),
				                             new Color(0.25f,1.0f,1.0f,0.5f));
				
				// The rotation is reset after the encircle call, so the enemy ends up with
				// identity rotation however it was spawned.
				sphere.transform.rotation = Quaternion.identity;
				
				totalInventory--;
			}
		}
	}
}
