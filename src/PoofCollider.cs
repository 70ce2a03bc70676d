/*
 * Logs the position of each object that collides with this one.
 */
using UnityEngine;

public class PoofCollider : MonoBehaviour 
{
	public Transform rootTransform;
	
	void OnCollisionEnter(Collision c) 
	{
		Debug.Log(c.gameObject.transform.position);
	}
}
