/*
 * Animates a nebula built from child objects named Top and Bottom. It counter-rotates them, can
 * orbit the whole object around a center point, and flashes their tint with random lightning that
 * fades back to base colours. Start picks random rotation speeds, scales and base colours, tinted
 * by preventsDescent, damage and biasColor. Update then applies rotation and lightning each frame.
 */
using UnityEngine;

public class NebulaGibb : MonoBehaviour {

	public bool selfRotates = true;
	public bool sceneRotates = true;
	public GameObject sceneRotationCenter = null;
	public bool hasLightning = true;
	public float lightningFrequency = 5;
	public bool preventsDescent = true;
	public Color biasColor = Color.white;
	public float damage = 0.0f;

	private GameObject top;
	private GameObject bottom;
	private float rotationTimingTop;
	private float rotationTimingBottom;
	private Color topColor;
	private Color bottomColor;
	private Color baseTopColor;
	private Color baseBottomColor;
	private Color topLightningColor;
	private Color bottomLightningColor;
	private Vector3 sceneRotationPoint;

	void Start () {
		Transform[] ts = gameObject.GetComponentsInChildren<Transform>();

		foreach (Transform t in ts) {
			// Top and Bottom children must exist, since Start and Update use them without checks.
			if (t.name == "Top") {
				top = t.gameObject;
			}

			if (t.name == "Bottom") {
				bottom = t.gameObject;
			}
		}

		// The collider is on only when the nebula prevents descent.
		if (gameObject.GetComponent<Collider>() != null) {
			gameObject.GetComponent<Collider>().enabled = preventsDescent;
		}

		rotationTimingTop = Random.Range(1.0f, 2.0f);
		rotationTimingBottom = Random.Range(1.0f, 2.0f);

		// Per-channel colour scales. Damage overrides the preventsDescent range, and with neither
		// set, both base colours come out black with only a random alpha.
		Vector3 colorMod = new Vector3(0,0,0);
		if (preventsDescent) {
			colorMod.x = Random.Range(0.01f, 0.1f);
			colorMod.y = Random.Range(0.125f, 0.3f);
			colorMod.z = Random.Range(0.3f, 0.6f);
		}

		if (damage > 0) {
			colorMod.x = Random.Range(0.75f, 0.1f);
			colorMod.y = Random.Range(0.01f, 0.25f);
			colorMod.z = Random.Range(0.01f, 0.25f);
		}

		baseTopColor = new Color(
			Random.Range(0.01f, 1.0f) * colorMod.x, 
			Random.Range(0.01f, 1.0f) * colorMod.y, 
			Random.Range(0.01f, 1.0f) * colorMod.z, 
			Random.Range(0.1f, 0.2f)
		);

		baseTopColor *= biasColor;
		baseBottomColor = new Color(
			Random.Range(0.25f, 1.0f) * colorMod.x, 
			Random.Range(0.25f, 1.0f) * colorMod.y, 
			Random.Range(0.25f, 1.0f) * colorMod.z, 
			Random.Range(0.1f, 0.4f)
		);
		
		baseBottomColor *= biasColor;

		// The lightning colour swaps red and blue and moves every channel halfway to 1: base (0.1,
		// 0.2, 0.4, 0.2) gives (0.7, 0.6, 0.55, 0.6).
		topLightningColor = new Color((baseTopColor.b + 1.0f) * 0.5f, (baseTopColor.g + 1.0f) * 0.5f, (baseTopColor.r + 1.0f) * 0.5f, (baseTopColor.a + 1.0f) * 0.5f);
		bottomLightningColor = new Color((baseBottomColor.b + 1.0f) * 0.5f, (baseBottomColor.g + 1.0f) * 0.5f, (baseBottomColor.r + 1.0f) * 0.5f, (baseBottomColor.a + 1.0f) * 0.5f);

		if (sceneRotates && sceneRotationCenter != null) {
			sceneRotationPoint = sceneRotationCenter.transform.position;
		} else {
			sceneRotationPoint = Vector3.zero;
		}
		top.transform.localScale = top.transform.localScale * Random.Range(0.9f, 2.0f);
		bottom.transform.localScale = bottom.transform.localScale * Random.Range(0.9f, 3.0f);
	}
	
	void Update () {
		if (selfRotates) {
			top.transform.Rotate(Vector3.up * Time.deltaTime * rotationTimingTop);
			bottom.transform.Rotate(Vector3.up * Time.deltaTime * rotationTimingBottom * -1.0f);
		}

		if (sceneRotates) {
			if (sceneRotationCenter != null) {
				sceneRotationPoint = sceneRotationCenter.transform.position;
			} else {
				sceneRotationPoint = Vector3.zero;
			}

			// Orbit speed in degrees per second is the product of the two timings, between 1 and
			// 4.
			transform.RotateAround(sceneRotationPoint, Vector3.up * (rotationTimingTop * rotationTimingBottom), Time.deltaTime * (rotationTimingTop * rotationTimingBottom));
		}

		if (hasLightning) {
			// The draw exceeds 99.9% of its range on about one frame in a thousand, whatever
			// lightningFrequency is. The bottom check fires about one frame in a hundred and needs
			// a NebulaSFX component.
			if (Random.Range(0.0f, lightningFrequency) > lightningFrequency * 0.999f) {
				topColor = topLightningColor * Random.Range(0.9f, 1.1f);
			}
			if (Random.Range(0.0f, lightningFrequency) > lightningFrequency * 0.99f) {
				bottomColor = bottomLightningColor * Random.Range(0.9f, 1.1f);
				gameObject.GetComponent<NebulaSFX>().Rumble();
			}
			// Each frame moves the flash colours part of the way back toward the base colours.
			topColor = Color.Lerp(topColor, baseTopColor, Time.deltaTime);
			bottomColor = Color.Lerp(bottomColor, baseBottomColor, Time.deltaTime);

			top.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", topColor);
			bottom.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", bottomColor);
		}
	}
}
