/*
 * Click handling skips an object whose isTuggable is false.
 */
using UnityEngine;

public class TuggableMarker : MonoBehaviour
{
	public bool isTuggable = true;
	
	void Start()
	{
	}

	void Update()
	{
	}
}
