/*
 * Activates a connected object once a watched object is destroyed. Start subscribes to the game
 * controller's ObjectDestroyed event. Each reported object is then compared with parent, which
 * defaults to this object, and only a match activates the connected object's IActivatable
 * behaviour.
 */
using UnityEngine;
using Velrano;

public class DestructionSwitchGibb : MonoBehaviour {
	public GameObject parent; // the object that spawns debris
	public GameObject connectedObject;
	
	// Use this for initialization
	void Start () {
		if (parent == null)
			parent = gameObject;
		
		GameController.Instance.ObjectDestroyed += ActivateOnDestruction;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ActivateOnDestruction(GameObject destroyed)
	{
		if (destroyed == parent)
		{
			if (connectedObject != null)
			{
				IActivatable activatable = Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
				if (activatable != null)
					activatable.Activate();
			}
		}
	}
	
	void OnDrawGizmos()
	{
		if (connectedObject != null)
			{
				Gizmos.color = Color.white;
				Gizmos.DrawLine(gameObject.transform.position, connectedObject.transform.position);
			}
	}
}
