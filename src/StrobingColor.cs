/*
 * Strobes a colour on one mesh. On each countdown expiry, the material's colorChannel jumps to
 * attackColor. Every frame it then eases toward dullColor at recoveryRate, optionally also writing
 * _Color. The renderer is the child named meshName if found, or else the first child renderer when
 * meshName is empty.
 */
using UnityEngine;

[AddComponentMenu("Animation/Strobe a Named Color")]
public class StrobingColor : MonoBehaviour {
	
	public string meshName;
	public string colorChannel = "_TintColor";
	public Color dullColor = Color.black;
	public Color attackColor = Color.red;
	public float recoveryRate = 1.0f;
	public float strobeFrequencySeconds = 3.0f;
	public bool alsoAnimateMainColor = true;
	
	private Color currentColor;
	private MeshRenderer mr;
	private float tick;
	
	// Use this for initialization
	void Start () {
		if (string.IsNullOrEmpty(meshName)) {
			mr = gameObject.GetComponentInChildren<MeshRenderer>();
		} 
		
		MeshRenderer[] childs = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer child in childs){
			if (child.name == meshName) {
				mr = child;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The fade resumes from whatever is on the material, so outside changes to the colour are
		// carried on.
		currentColor = mr.material.GetColor(colorChannel);
		if (tick < 0) {
			// The reset is strobeFrequencySeconds plus up to 1 s. Because tick drains at 1 to 2
			// times real time, a reset of 3.5 lasts about 2.3 s on average.
			tick = strobeFrequencySeconds + Random.Range(0.0f,1.0f);
			currentColor = attackColor;
		}
		currentColor = Color.Lerp(currentColor,dullColor,Time.deltaTime*recoveryRate);
		tick -= (Time.deltaTime + Random.Range(0.0f,Time.deltaTime));
		mr.material.SetColor(colorChannel,currentColor);
		if (alsoAnimateMainColor) {
			mr.material.SetColor("_Color",currentColor);
		}
	}
}
