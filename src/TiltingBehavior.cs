using UnityEngine;

[AddComponentMenu("Enemies/Tilting Behavior")]
public class TiltingBehavior : MonoBehaviour
{
	public float yFactor = 1f;
	public float zFactor = -1f;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Yaw and roll both follow sideways x velocity; with small frame times the Lerp stays
		// close to the raw velocity.x.
		transform.rotation = Quaternion.Euler( 0, Mathf.Lerp( rigidbody.velocity.x, rigidbody.velocity.x * yFactor, Time.deltaTime ), Mathf.Lerp( rigidbody.velocity.x, rigidbody.velocity.x * zFactor, Time.deltaTime ) );
		
		Debug.Log (Time.deltaTime);
	}
}
