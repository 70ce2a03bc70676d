/*
 * Marks an object as on a train; ship names that train's parent ship.
 */
using UnityEngine;

public class TrainMarker : MonoBehaviour
{
	public GameObject ship;

	void Start()
	{
	}

	void Update()
	{
	}
}
