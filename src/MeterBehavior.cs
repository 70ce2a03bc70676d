using System.Collections.Generic;
using UnityEngine;

public class MeterBehavior : MonoBehaviour {

    /**
     * This function pulls in an Oxygen Meter from our prefabs.
     */
    public static void OxygenMeterFactory(GameObject forObject, float maxSeconds, float currentSeconds)
    {
        GameObject.Instantiate(Resources.Load("Prefabs/OxygenMeter_Prefab"));
    }

	public GameObject target;

	private LineRenderer lr;
	private Camera parametrics;

	private List<Transform> ticks;

    public float meterMax = 10;
    public float meterCurrent = 10;

	// Use this for initialization
	void Start () {
		// Spawns at a random spot off to the side; Update then eases it toward the target.
		transform.position = new Vector3(-500, Random.Range(0f, 1000f), Random.Range(-1000f, -2000f));

		Transform[] childrenTransforms = gameObject.GetComponentsInChildren<Transform>();
		ticks = new List<Transform>();

		foreach(Transform t in childrenTransforms){
			// Ticks are descendants whose name starts with "M" and that have a MeshRenderer, in
			// hierarchy order, which sets the fill order.
			if(t.name.IndexOf("M") == 0 && t.GetComponent<MeshRenderer>() != null){
				ticks.Add(t);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Include the camera
		if(parametrics == null){
			// Looked up by name every frame until found; no positioning happens before then.
			GameObject parametricsObject = GameObject.Find("parametricsCamera");
			if(parametricsObject != null) parametrics = parametricsObject.camera;
		}

		// Handle positioning and parenting
		if(target != null && parametrics != null){
			// Convert the target position to screen space
			Vector3 screenPoint = Camera.mainCamera.WorldToScreenPoint(target.transform.position);

			// Convert the target position screen space into parametrics world space
			Vector3 meterPos = parametrics.ScreenToWorldPoint(screenPoint);

			// Put the meter right next to it but at a set Z
			meterPos.z = parametrics.transform.position.z - 5f;

			if(lr == null){
				// Create a line renderer to connect the target & meter
				lr = gameObject.AddComponent<LineRenderer>();
				lr.SetVertexCount(2);
				lr.material = (Material)Resources.Load("Materials/SolidBright");
				lr.material.SetColor("_Emission", gameObject.GetComponentInChildren<MeshRenderer>().material.GetColor("_Emission"));
			}
			// Draw a line from target to new position on the screen
			lr.SetPosition(0, transform.localPosition);
			lr.SetPosition(1, meterPos);

			// Applied after the line end is set, so the meter sits 10 units above where the line
			// ends.
			meterPos.y += 10;

			// Ease the object toward the target position
			transform.position = Vector3.Lerp(transform.position, meterPos, Time.deltaTime * 5);
		}

		// Set the progress bar
        if (meterCurrent > 0)
        {
            // Truncated: 6.5 of 10 with 10 ticks lights 6.
            int litTickCount = (int)(meterCurrent / meterMax * ticks.Count);
            for (int i = 0; i < ticks.Count; i++)
            {
                if (i < litTickCount)
                {
                    if (!ticks[i].GetComponent<MeshRenderer>().enabled)
                    {
                        ticks[i].GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                else
                {
                    if (ticks[i].GetComponent<MeshRenderer>().enabled)
                    {
                        ticks[i].GetComponent<MeshRenderer>().enabled = false;
                    }
                }
            }
        }
        else
        {
            Destroy(gameObject);
        }

		// Autocleanup
		if(target == null && lr != null) {
			Destroy(gameObject);
		}
	}
}
