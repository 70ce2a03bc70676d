/*
 * Lets the player drag the level strip sideways with momentum. A press only starts a drag when the
 * ray hits the object named LevelSelectionMenuItems. While held, the offset from the press point
 * scrolls the strip. After release, that offset decays and the strip keeps gliding, bouncing at
 * the screen-edge points recomputed each frame.
 */
using UnityEngine;

public class LevelSelectionDrag : MonoBehaviour
{
	public bool mouseDown;
    public Vector3 dragOrigin = Vector3.zero;
    public Vector3 dragDelta = Vector3.zero;
    public Transform menuItems;
    public Vector3 screenLeft;
    public Vector3 screenRight; 
	// Use this for initialization
	void Start ()
	{
		this.menuItems = GameObject.Find("LevelSelectionMenuItems").transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// Screen edges are taken at mid height, 15 units in front of the main camera.
		this.screenLeft = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.5f, 15));
		this.screenRight = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * 0.5f, 15));
		
        if (Input.GetButtonDown("Fire1"))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000))
            {
				if(hit.transform.name == "LevelSelectionMenuItems") 
				{
                	this.mouseDown = true;
                	this.dragOrigin = Input.mousePosition;
				}
            }
        }
		
		if (Input.GetButtonUp("Fire1"))
        {
			this.mouseDown = false;
		}

        if (this.mouseDown)
        {
            // The delta is measured from the press point, not the last frame, so holding still
            // off-origin keeps scrolling.
            this.dragDelta = Input.mousePosition - this.dragOrigin;
        }
        else
        {
            this.dragDelta = Vector3.Lerp(this.dragDelta, Vector3.zero, Time.deltaTime);
        }
		
		if(Mathf.Abs(this.dragDelta.x) > 0.1f)
		{
			var pos = menuItems.localPosition;
			// A 200 pixel delta moves the strip 0.2 units per frame.
			pos.x += this.dragDelta.x * 0.001f;
			menuItems.localPosition = pos;
		}
		
		// Pointing the delta back inward bounces the strip back when it passes either edge.
		if(menuItems.localPosition.x + 0.1f < this.screenLeft.x)
		{
			this.dragDelta.x = Mathf.Abs(this.dragDelta.x);
		}
		
		if(menuItems.localPosition.x + 1 > this.screenRight.x)
		{
			this.dragDelta.x = -Mathf.Abs(this.dragDelta.x);
		}
	}
	
    void OnDrawGizmos()
    {
		Gizmos.DrawSphere(this.screenLeft, 1);
		Gizmos.DrawSphere(this.screenRight, 1);
    }
}
