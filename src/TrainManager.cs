/*
 * Fetches the TrainBehavior required on the same GameObject in Start; Update does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(TrainBehavior))]
public class TrainManager : MonoBehaviour
{
	private TrainBehavior train;

	void Start()
	{
		train = gameObject.GetComponent<TrainBehavior>();
	}

	void Update()
	{
		
	}
}
