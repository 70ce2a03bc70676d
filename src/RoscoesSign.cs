/*
 * Makes a flickering sign. Each frame there is a 10% chance to swap between imgA and imgB, and two
 * separate 10% chances to set the emission colour to black or to magenta. Magenta wins when both
 * hit, because it is set second.
 */
using UnityEngine;

public class RoscoesSign : MonoBehaviour {
	
	public Texture2D imgA;
	public Texture2D imgB;
	public bool ab;
	
	private Material signage;
	
	// Use this for initialization
	void Start () {
		signage = renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		if (Random.Range(0.0f,1.0f) > 0.9f) {
			ab = !ab;
		}
		if (ab) {
			signage.mainTexture = imgA;
		} else {
			signage.mainTexture = imgB;
		}
		if (Random.Range(0.0f,1.0f) > 0.9f) {
			signage.SetColor("_Emission",Color.black);
		}
		if (Random.Range(0.0f,1.0f) > 0.9f) {
			signage.SetColor("_Emission",Color.magenta);
		}
	}
}
