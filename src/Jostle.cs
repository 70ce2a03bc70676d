using UnityEngine;

/// <summary>
/// Shakes its object: for a number of frames it sits at a random offset of up to intensity from
/// its rest position, across the view (local x and y), fading out, then settles back at rest.
/// </summary>
public class Jostle : MonoBehaviour
{
	public float intensity = 1f;
	
	private Vector3 restPosition;
	private int framesLeft;
	private int frames;
	
	/// <summary>
	/// Shakes for amount frames. A jostle during a shake doesn't move the rest position, and it
	/// lasts for the longer of what is left and amount.
	/// </summary>
	public void Go(int amount)
	{
		if (amount <= 0) return;
		if (framesLeft <= 0) {
			restPosition = transform.localPosition;
		}
		if (amount > framesLeft) {
			framesLeft = amount;
			frames = amount;
		}
	}
	
	/// <summary>
	/// Depth is left alone: the overlay camera draws only a thin slice in front of it, and a shake
	/// along its view would clip the HUD.
	/// </summary>
	void LateUpdate()
	{
		if (framesLeft <= 0) return;
		framesLeft--;
		if (framesLeft == 0) {
			transform.localPosition = restPosition;
			return;
		}
		Vector2 offset = Random.insideUnitCircle * intensity * framesLeft / frames;
		transform.localPosition = restPosition + new Vector3(offset.x, offset.y, 0f);
	}
}
