/*
 * Builds a grid of randomly rotated copies of child "Stars" templates around this object at
 * startup. Each frame it then follows the object tagged Player: it stretches its own vertical
 * scale with the player's height, switches each copy's renderer on or off by horizontal distance,
 * and slides a "Low-Plane" child and its texture after the player. Start must run before Update,
 * because Update reads the player, the generated copies and the plane's material and transform
 * that Start fills in.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class StarfieldGibb : Gibb {

    /// <summary>
    /// Children named "Stars", used as templates for the grid copies.
    /// </summary>
    private List<Transform> fields;
    private List<GameObject> generatedFields;
    public int xFields = 10;
    public int yFields = 10;

    /// <summary>
    /// Half the grid spacing: copies sit 2 * maxOcclusionRange apart, and a copy is hidden once the
    /// player is more than five times this away horizontally.
    /// </summary>
    public float maxOcclusionRange = 150.0f;

    private GameObject player;
    private Material planeMaterial;
    private Transform planeTransform;
    void Start() {
        fields = new List<Transform>();
        Transform[] children = this.gameObject.GetComponentsInChildren<Transform>();

        foreach (Transform t in children) {
            if(t.name == "Stars") fields.Add(t);
            if (t.name == "Low-Plane") {
                planeMaterial = t.gameObject.GetComponentInChildren<MeshRenderer>().material;
                planeTransform = t;
            }
        }

        player = GameObject.FindWithTag("Player");

        generatedFields = new List<GameObject>();
        for(int x = 0; x < xFields; x++) {
            for(int y = 0; y < yFields; y++) {
                int fieldNr = Random.Range(0, fields.Count-1);
                // Enabling the template's renderer just before Instantiate makes the copy start
                // visible; the template is hidden again right after.
                fields[fieldNr].GetComponentInChildren<MeshRenderer>().enabled = true;
                // Cell (x, y) lands at 2*range*x - range*xFields; with a range of 150 and 10
                // fields, x = 0 gives -1500 and x = 9 gives 1200.
                GameObject instance = (GameObject)Instantiate(fields[fieldNr].gameObject,
                    new Vector3(maxOcclusionRange*2 * x - maxOcclusionRange*xFields,
                                0,
                                maxOcclusionRange*2 * y - maxOcclusionRange*yFields),
                                Quaternion.Euler(Vector3.up * Random.Range(0f,360f))
                            );
                instance.transform.parent = this.transform;
                // Setting the parent keeps the world position, so the local y is zeroed afterwards
                // to put every copy on this object's plane.
                instance.transform.localPosition = new Vector3(instance.transform.localPosition.x,
                                                               0f,
                                                               instance.transform.localPosition.z);
                instance.name = string.Format("{0}_{1}", x, y);

                generatedFields.Add(instance);
                fields[fieldNr].GetComponentInChildren<MeshRenderer>().enabled = false;
            }
        }
    }

    void Update() {
        // Above y = 0 the vertical scale eases toward 2.5 times the player's height (y = 4 gives
        // 10); otherwise it eases back to 1.
        if(player.transform.position.y > 0) {
            this.transform.localScale = new Vector3(this.transform.localScale.x, 
                Mathf.Lerp(this.transform.localScale.y,player.transform.position.y * 2.5f,Time.deltaTime * 5f), 
                this.transform.localScale.z);
        }
        else {
            this.transform.localScale = new Vector3(this.transform.localScale.x,
                Mathf.Lerp(this.transform.localScale.y, 1f, Time.deltaTime * 3f),
                this.transform.localScale.z);
        }


        for(int i = 0; i < generatedFields.Count; i++) {
            // Distance is measured on the XZ plane only; with the default range of 150 the cutoff
            // is 750 units.
            if (clampDistance(player.transform.position, generatedFields[i].transform.position) > maxOcclusionRange * 5)
                generatedFields[i].GetComponentInChildren<MeshRenderer>().enabled = false;
            else
                generatedFields[i].GetComponentInChildren<MeshRenderer>().enabled = true;
        }


        // The offset trails -0.001 times the player's x and z, so moving to x = 1000 drifts it
        // toward -1.
        planeMaterial.mainTextureOffset = new Vector2(
            Mathf.Lerp(planeMaterial.mainTextureOffset.x, player.transform.position.x*-0.001f, Time.deltaTime),
            Mathf.Lerp(planeMaterial.mainTextureOffset.y, player.transform.position.z*-0.001f, Time.deltaTime)
            );

        // The plane eases toward the player's x and z, and toward -2 times the player's height.
        planeTransform.localPosition = Vector3.Lerp(planeTransform.localPosition,
            new Vector3(player.transform.position.x, player.transform.position.y * -2f ,player.transform.position.z)
            ,Time.deltaTime * 0.5f
            );
    }

    /// <summary>
    /// Zeroes both heights before measuring; the Vector3 arguments are copies, so the callers'
    /// positions are unchanged.
    /// </summary>
    private float clampDistance(Vector3 a, Vector3 b) {
        b.y = 0.0f;
        a.y = 0.0f;
        return Vector3.Distance(a, b);
    }

    /// <summary>
    /// Editor outline sized maxOcclusionRange times the field counts, centred on this object.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(this.transform.position,
            new Vector3(maxOcclusionRange * xFields,
                        0.1f,
                        maxOcclusionRange * yFields));

    }

}
