/*
 * Positions and fades in a backdrop. Start places it 500 units ahead of the player along world
 * forward at its own height and blackens every child tint; Update eases the scale back to the
 * starting scale and the tints toward destinationColor.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Gibbs/Star Backdrop Stretcher")]
public class StarBackdrop : Gibb 
{	
	public Color destinationColor = new Color(.25F, .25F, .25F, 1F);
	private Vector3 startScale;
	private Vector3 adjScale;
	
	// Use this for initialization
	void Start ()
	{
		startScale = transform.localScale;
		adjScale = new Vector3(startScale.x, startScale.y, startScale.z);
		transform.localScale = adjScale;
		
		Vector3 newTargetPosition = GameController.Instance.playerReference.transform.position+Vector3.forward*500;
		newTargetPosition.y = transform.localPosition.y;
		transform.localPosition = newTargetPosition;
		
		foreach(MeshRenderer g in gameObject.GetComponentsInChildren<MeshRenderer>())
			g.material.SetColor("_TintColor", Color.black);
	}
	
	IEnumerator Init()
	{
		yield return new WaitForSeconds(.1F);
		// After 0.1 s moves to the target of this object's TrackToTarget component.
		transform.localPosition = gameObject.GetComponent<TrackToTarget>().target.transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.localScale = Vector3.Lerp(transform.localScale, startScale, Time.deltaTime*1.25F);
		
		foreach(MeshRenderer g in gameObject.GetComponentsInChildren<MeshRenderer>())
			g.material.SetColor("_TintColor", Color.Lerp(g.material.GetColor("_TintColor"), destinationColor, Time.deltaTime*.25F ));
	}
}
