/*
 * Highlights a button's glow when a pointer ray from the parametrics camera hits it. On Fire1 it
 * runs its callback, plays its sound and switches the UIOverlay to the button's state. Update does
 * the hit test itself and eases the glow tint toward the chosen color.
 */
using UnityEngine;

public class UIStateButton : MonoBehaviour {
	public UIOverlay.UIState state;
	public delegate void Callback();
	public Callback clickCallback;
	
	Color onColor = new Color(.2f, 1.0f, .3f, 1.0f);
	Color offColor = Color.white;
	
	/// <summary>
	/// Stays at the default, fully transparent black, until the first hover or exit sets it.
	/// </summary>
	Color currentColor;
	
	MeshRenderer glowie;
	
	// Use this for initialization
	void Start () {
		foreach(MeshRenderer mr in gameObject.GetComponentsInChildren<MeshRenderer>())
		{
			if(mr.gameObject.name == "Glowie")
			{
				glowie = mr;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		GameObject c = GameObject.Find("parametricsCamera");
		
		if(c != null)
		{
			var worldPos = c.camera.ScreenToWorldPoint(Input.mousePosition);
			if(Input.touchCount > 0)
			{
				// A touch overrides the mouse position.
				worldPos = c.camera.ScreenToWorldPoint(Input.touches[0].position);
			}
	        RaycastHit hit;
	        // The ray runs along negative Z from the pointer's world point. When it hits nothing,
	        // currentColor is left as it was.
	        if (Physics.Raycast(worldPos, (Vector3.forward * -1), out hit))
	        {
	            Debug.Log(hit.transform.name + " " + worldPos);
				if(hit.transform == transform)
				{
					if(Input.GetButtonDown("Fire1"))
					{
						OnMouseDown();
					}
					else
					{
		            	OnMouseEnter();	
					}
				}
				else
				{
					OnMouseExit();
				}
	        }
		}
		
		glowie.material.SetColor("_TintColor", Color.Lerp(glowie.material.GetColor("_TintColor"), currentColor, Time.deltaTime * 5.0f));
	}
	
	public void OnMouseDown()
	{
		Debug.Log("Mouse Down in UIStateButton");
		currentColor = onColor;
		if(clickCallback != null)
			clickCallback();
		
		if(gameObject.audio != null)
			gameObject.audio.Play();
		
		if(GameController.Instance.uiOverlayReference != null)
		{
			GameController.Instance.uiOverlayReference.state = state;
		}
	}
	
	public void OnMouseEnter()
	{
		Debug.Log("Mouse Enter");
		currentColor = onColor;
	}
	
	public void OnMouseExit()
	{
		Debug.Log("Mouse Exit");
		currentColor = offColor;
	}
}
