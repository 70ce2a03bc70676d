/*
 * Steers a parasite toward an attach point around a turret host. Within takeOverRadius it switches
 * the host to target "Player" and spawns a Twink effect; beyond that radius Release hands the host
 * back to "Enemy". With no host, it searches the surroundings for a turret. A coroutine plays a
 * randomized sound for as long as the object runs. OnDestroy calls Release, and so does
 * CheckIfDestroyed, which also unsubscribes from GameController's ObjectDestroyed event when
 * handed this object.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Enemies/Parasite")]
public class ParasiteBehavior : MonoBehaviour {

	public TurretBehavior host;
	public Vector3 attachPosition;
	public float takeOverRadius = 10f;
	public float yPos;
	public float speed = 5f;
	public float visionRadius = 50f;
	public bool attached = false;
	public Color colorA;
	public Color colorB;


	/// <summary>
	/// checkCounter counts frames, not seconds, because it adds 1 per Update. Trace: 0 and 1 wait,
	/// 2 searches and resets to 0, then the increment makes it 1. After the first search, a search
	/// runs every second frame.
	/// </summary>
	float checkDelay = 2f;
	float checkCounter = 0f;

	Twink _twink;

	
	void Start () {
		StartCoroutine (playMoteSound());
		// StickToHost picks an attach point only when a host is already set. A host found later by
		// FindTurret keeps the current attachPosition.
		StickToHost ();
	}
	
	void Update () {
		if(host == null) {
			if(checkCounter >= checkDelay) {
				host = FindTurret();
				checkCounter = 0;
			}
			checkCounter++;
		} else {
			Move();
			if(Vector3.Distance(transform.position, host.transform.position) <= takeOverRadius) {
				TakeOver();
			} else {
				Release();
			}
		}
	}

	TurretBehavior FindTurret() {
		// Returns the first turret in overlap order, which need not be the nearest one.
		Collider[] checkRadiusObjects = Physics.OverlapSphere (transform.position, visionRadius);
		foreach(Collider c in checkRadiusObjects) {
			TurretBehavior tb = c.GetComponent<TurretBehavior>();
			if(tb != null) {
				return tb;
			}
		}
		return null;

	}

	void Move() {
		Vector3 displacement = attachPosition + host.transform.position - transform.position;
		// Snaps in place when both x and z offsets are at most speed either way.
		if (Mathf.Abs(displacement.x) <= speed && Mathf.Abs(displacement.z) <= speed) {
			transform.position = new Vector3 (host.transform.position.x + attachPosition.x, transform.position.y, host.transform.position.z + attachPosition.z);
			rigidbody.velocity = Vector3.zero;
		} else {
			// Far off, the pull is capped at speed magnitude and applied as acceleration, ignoring
			// mass.
			if (displacement.magnitude > speed) {
				displacement = displacement.normalized * speed;	
			}
			rigidbody.AddForce (displacement, ForceMode.Acceleration);
		}
	}

	void StickToHost() {
		if (host == null) {
			return;		
		}

		Vector3 newPos = Velrano.Helper.PointOnRectange (host.collider.bounds.size.x, host.collider.bounds.size.y);
		// The helper's 2D point becomes the x and z of the offset from the host, at the fixed
		// height yPos.
		attachPosition = new Vector3 (newPos.x, yPos, newPos.y);
	}

	/// <summary>
	/// Runs every frame while in range. The attached flag ensures the Twink is spawned only once,
	/// while the host's target settings and animation are reapplied each frame.
	/// </summary>
	void TakeOver() {
		if (host != null) {
			host.target = null;
			host.targetTag = "Player";
			if(!attached) {
				attached = true;
				_twink = ((GameObject)Instantiate(Resources.Load("Prefabs/Twink_Prefab"))).GetComponent<Twink>();
				_twink.colorA = colorA;
				_twink.colorB = colorB;
				_twink.transform.parent = transform;
				_twink.transform.localPosition = Vector3.zero;
			}

			SinColorAnimator sca = host.gameObject.GetComponent<SinColorAnimator>();
			if(sca != null) {
				sca.doAnimation = true;			
			}
		}
	}

	void Release() {
		if (attached && host != null) {
			host.target = null;
			host.targetTag = "Enemy";
			attached = false;
			// The Twink is not destroyed here; its lifespan is cut to 0.01 instead.
			_twink.lifespan = 0.01f;
			SinColorAnimator sca = host.gameObject.GetComponent<SinColorAnimator>();
			if(sca != null) {
				sca.doAnimation = false;			
			}
		}
	}

	public void CheckIfDestroyed(GameObject obj) {
		// A null object or a gone parasite still triggers Release, which itself does nothing
		// unless attached with a live host.
		if (obj == null || gameObject == null) {
			Debug.LogWarning("Parasite has gone away.");
			Release();
			return;
		}

		if (obj == gameObject) {
			Release();
			GameController.Instance.ObjectDestroyed -= CheckIfDestroyed;
			enabled = false;
		}
	}

	public void OnDestroy() {
		Release ();
		enabled = false;
	}

	public void OnDrawGizmosSelected() {
		if (host == null) {
			return;		
		}
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (attachPosition + host.transform.position, 2f);
	}

	/// <summary>
	/// Loops for the object's life: pitch 0.8–1.2, volume 0.05–0.15, and a gap of 0.4–0.8 seconds
	/// between plays.
	/// </summary>
	public IEnumerator playMoteSound() {
		while(true) {
			audio.pitch = Random.Range (0.8f, 1.2f);
			audio.volume = Random.Range (0.05f, 0.15f);
			audio.Play ();
			yield return new WaitForSeconds(Random.Range (0.4f, 0.8f));
		}
	}
}
