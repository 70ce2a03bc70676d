/*
 * Spring-like link that pulls its tail object toward an anchor set a given length behind its head,
 * and draws a scrolling beam between them. TrainBehavior.InsertIntoTrain fills the fields right
 * after AddComponent; Start then creates the renderer and two globe objects. Each frame Update
 * checks both ends, recomputes the end points, applies the pull, asks the train to cut the tail
 * when it stretches too far, and redraws.
 */
using UnityEngine;
using Velrano;

public class TrainLink : MonoBehaviour
{
	public float length = 5;
	public float xElasticity = 0.5f;
	public float yElasticity = 0.5f;
	public float zElasticity = 0.5f;
	public float forceFactor = 10;
	public float hitchRating = 100f;
	public float tensileStrength = 20f;
	public GameObject head;
	public GameObject tail;
	public TrainBehavior train;
	/// <summary>
	/// frontVert holds the head's rear point and rearVert the tail's front point; both are
	/// refreshed each frame.
	/// </summary>
	public Vector3 frontVert;
	public Vector3 rearVert;
	public Vector3 anchor;

	public RigidbodyConstraints initTailConstraints;

	public LineRenderer lineRenderer;

	public GameObject doodadA;
	public GameObject doodadB;
	float lineTick;

	void Start()
	{
		lineRenderer = gameObject.AddComponent<LineRenderer>();
		lineRenderer.material = (Material)Resources.Load("Materials/TrainLinkBeam");
		doodadA = (GameObject)Instantiate(Resources.Load("Prefabs/TrainLinkGlobe_Prefab"));
		doodadB = (GameObject)Instantiate(Resources.Load("Prefabs/TrainLinkGlobe_Prefab"));
		doodadA.transform.parent = transform;
		doodadB.transform.parent = transform;
	}

	void Update()
	{
		// If either end is gone, the train cuts the tail and this link destroys itself.
		if (head == null || tail == null) {
			train.RemoveFromTrain(tail);
			Destroy(gameObject);
			return;
		}

		UpdateFrontRearVerts();
		UpdatePodDistance();

		// if the pull is too great, remove it.
		if (Vector3.Distance(tail.transform.position, head.transform.position) / length > tensileStrength) {
			train.RemoveFromTrain(tail);
		}

		lineTick += Time.deltaTime;
		lineRenderer.material.mainTextureOffset = new Vector2(lineTick, 0);
		RenderLink();
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(anchor, 2);
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(frontVert, 1);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(rearVert, 1);
	}

	/// <summary>
	/// The target moves part way to the anchor on each axis by that axis's elasticity. Force is
	/// (distance - length) * forceFactor, never below forceFactor, times mass clamped to
	/// 1..hitchRating. Example: 8 units, length 5, factor 100, mass 3 gives 900. Velocity is then
	/// damped 5% per frame.
	/// </summary>
	public virtual void UpdatePodDistance()
	{
		CalculateAnchor();
		// lerp the tail objects pos over the anchor point
		Vector3 lerpAnchor = Vector3.zero;
		lerpAnchor.x = Mathf.Lerp(tail.transform.position.x, anchor.x, xElasticity);
		lerpAnchor.z = Mathf.Lerp(tail.transform.position.z, anchor.z, zElasticity);
		lerpAnchor.y = Mathf.Lerp(tail.transform.position.y, anchor.y, yElasticity);
		Vector3 direction = lerpAnchor - tail.transform.position;

		// modify the force based on distance
		float force = direction.magnitude - length;

		force *= forceFactor;
		if (force < forceFactor) {
			force = forceFactor;
		}
		force *= Mathf.Clamp(tail.rigidbody.mass, 1, hitchRating);

		// if not equal, push. else it's locked in place so ignore it
		if(!Helper.EqualWithinMarginOfError(tail.transform.position, anchor, 0.5f)){
			tail.rigidbody.AddForce(direction.normalized * force);
		}
		tail.rigidbody.velocity = Vector3.Lerp(tail.rigidbody.velocity, Vector3.zero, 0.05f);
	}

	public void UpdateFrontRearVerts()
	{
		frontVert = FindRearPoint(head);
		rearVert = FindFrontPoint(tail);
	}

	/// <summary>
	/// Offsets from the position backwards by the collider's world z-extent; returns the zero
	/// vector without a collider.
	/// </summary>
	public static Vector3 FindRearPoint(GameObject obj)
	{
		Collider c = obj.GetComponent<Collider>();
		if (c != null) {
			float lengthFactor = c.bounds.extents.z;
			return -obj.transform.forward * lengthFactor + obj.transform.position;
		} else {
			Debug.Log("object does not have a collider");
		}
		return Vector3.zero;
	}

	public static Vector3 FindFrontPoint(GameObject obj)
	{
		Collider c = obj.GetComponent<Collider>();
		if (c != null) {
			float lengthFactor = c.bounds.extents.z;
			return obj.transform.forward * lengthFactor + obj.transform.position;
		} else {
			Debug.Log("object does not have a collider");
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Needs rearVert from UpdateFrontRearVerts. The anchor is the head's rear point pushed back by
	/// length, minus the tail's front point in tail space scaled by its z scale, so the tail's
	/// front lands there.
	/// </summary>
	public void CalculateAnchor()
	{
		Vector3 rear = FindRearPoint(head);
		Vector3 linkOffset = -head.transform.forward * length;

		rear = rear + linkOffset;

		Vector3 front = tail.transform.InverseTransformPoint(rearVert)* tail.transform.localScale.z;
		anchor = rear - front;
	}

	/// <summary>
	/// Returns the index of the mesh vertex nearest a point behind the object, or 0 without a
	/// MeshFilter.
	/// </summary>
	public static int FindRearVertIndex(GameObject obj)
	{
		MeshFilter mf = obj.GetComponent<MeshFilter>();
		if (mf != null) {
			float lengthFactor = mf.mesh.bounds.size.y * obj.transform.localScale.y;
			Vector3 rearPos = -obj.transform.forward * lengthFactor + obj.transform.position;
			float mag = float.MaxValue;
			int index = 0;
			for (int i=0;i<mf.mesh.vertices.Length;i++) {
				float lmag = Mathf.Abs(Vector3.Distance(rearPos, mf.mesh.vertices[i]));
				if (lmag < mag) {
					mag = lmag;
					index = i;
				}
			}
			Debug.Log(index);
			return index;
		} else {
			Debug.Log("object does not have a mesh");
		}
		return 0;
	}

	public void RenderLink()
	{
		lineRenderer.SetVertexCount(0);
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetPosition(0, frontVert);
		lineRenderer.SetPosition(1, rearVert);
		// Globes sit one unit above each end of the beam.
		doodadA.transform.position = frontVert + Vector3.up;
		doodadB.transform.LookAt(rearVert);
		doodadB.transform.position = rearVert + Vector3.up;
		doodadA.transform.LookAt(frontVert);
	}
}
