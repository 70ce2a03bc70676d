/*
 * Destroys objects tagged Enemy or Neutral that touch this collider, whether through a trigger or
 * a collision. Objects that carry BaseEnemyBehavior are removed only when their cleanedUpByWave is
 * set.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class WaveDeathZone : MonoBehaviour {
	void OnTriggerEnter(Collider other){
		Kill (other);
	}
	void OnCollisionEnter(Collision c){
		Kill (c.collider);
	}
	private void Kill(Collider other){
		GameObject enemy = other.gameObject;
		BaseEnemyBehavior b = enemy.GetComponent<BaseEnemyBehavior>();
		if (enemy.tag == "Enemy" || enemy.tag == "Neutral") {
			if(b != null && !b.cleanedUpByWave){
				return;
			}
			// Scripts are disabled first, because Destroy only takes effect at the end of the
			// frame.
			MonoBehaviour[] scripts = enemy.GetComponents<MonoBehaviour> ();
			foreach (MonoBehaviour script in scripts) {
				script.enabled = false;
			}
			Destroy (enemy);
		}
	}
	void OnDrawGizmosSelected() {
		BoxCollider col = gameObject.GetComponent<BoxCollider> ();
		Gizmos.color = Color.red;
		Gizmos.DrawCube (transform.position, new Vector3 (col.size.x, 0, col.size.z));
	}
}
