using UnityEngine;

public class LinkObject : MonoBehaviour {

	
	//put website address here
	public string url;
	//should be the Player
	public string triggerTag;
	
	// Use this for initialization
	void Start () {
	

		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Opens url on either a collision or a trigger with an object tagged triggerTag, once per
	/// enter event.
	/// </summary>
	void OnCollisionEnter (Collision c) {
		if(c.gameObject.tag == triggerTag){
			Application.OpenURL(url);
		}
	}
	
	void OnTriggerEnter (Collider c) {
		if(c.tag == triggerTag){
			Application.OpenURL(url);
		}
	}

}
