using UnityEngine;

/// <summary>
/// A dot of the overlay that flies from where it was made (a pod's place on screen, in the overlay
/// camera's world) to the cash counter at endPosition, easing in and out, and removes itself there.
/// </summary>
public class PodDot : MonoBehaviour
{
	public Vector3 endPosition;
	public float travelTime = 0.75f;
	
	private Vector3 startPosition;
	private float elapsed;
	
	/// <summary>
	/// The start is read here rather than in Awake: UIOverlay places the dot after making it.
	/// </summary>
	void Start()
	{
		startPosition = transform.position;
	}
	
	void Update()
	{
		elapsed += Time.deltaTime;
		float t = travelTime > 0 ? Mathf.Clamp01(elapsed / travelTime) : 1f;
		transform.position = Vector3.Lerp(startPosition, endPosition, Mathf.SmoothStep(0f, 1f, t));
		if (t >= 1f) {
			Destroy(gameObject);
		}
	}
}
