/*
 * Animates up to three child dots, found by "Dot_1", "Dot_2" and "Dot_3" in their names, by
 * orbiting each around this object on its own random axis, giving each a trail, and easing each
 * dot's tint back and forth between two colours. With a positive lifespan, the object fades those
 * colours' alpha and then destroys itself. Start must find the dots and attach the trails before
 * Update, which skips any dot left null.
 */
using UnityEngine;
using System.Collections;

public class Twink : MonoBehaviour {

    private Transform dot_1, dot_2, dot_3;
    /// <summary>
    /// Random orbit axes, one per dot, with each component in [-1, 1].
    /// </summary>
    private Vector3 vec_1, vec_2, vec_3;
    public Material trailMaterial;

    /// <summary>
    /// Current target colour per dot, updated by reference in UpdateColor.
    /// </summary>
    private Color clr_1 = Color.black, clr_2 = Color.black, clr_3 = Color.black;
    public Color colorA;
    public Color colorB;
    public float colorSpeed;

    /// <summary>
    /// Seconds before fading starts; zero or less never fades.
    /// </summary>
    public float lifespan;
    float lifespanCounter;

    private float tick;
    private float rotationSpeed;

    // Use this for initialization
    void Start() {
        // Degrees per second shared by all three dots, so one full turn takes 2 to 4 seconds.
        rotationSpeed = Random.Range(90f, 180f);
        vec_1 = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        vec_2 = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        vec_3 = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

        // Colours left at black are replaced with random opaque colours, and a speed left at zero
        // is replaced with a random speed in [0, 1].
        if(colorA == Color.black)
            colorA = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
        if(colorB == Color.black)
            colorB = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
        if(colorSpeed == 0)
            colorSpeed = Random.Range(0f, 1f);

        Transform[] children = this.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in children) {
            // Only children with a MeshRenderer qualify, since AddTrail and UpdateColor read their
            // mesh and material.
            if (t.gameObject.GetComponent<MeshRenderer>() != null) {
                if (t.name.IndexOf("Dot_1") > -1) {
                    dot_1 = t;
                    AddTrail(dot_1);
                }
                if (t.name.IndexOf("Dot_2") > -1) {
                    dot_2 = t;
                    AddTrail(dot_2);
                }
                if (t.name.IndexOf("Dot_3") > -1) {
                    dot_3 = t;
                    AddTrail(dot_3);
                }
            }
        }
    }

    public void AddTrail(Transform t) {
        // The trail sits on a new child placed at the dot mesh's first vertex, so it follows that
        // point as the dot turns.
        GameObject g = new GameObject();
        g.transform.parent = t;
        g.transform.localPosition = t.gameObject.GetComponent<MeshFilter>().mesh.vertices[0];
        TrailRenderer trailRenderer = g.gameObject.AddComponent<TrailRenderer>();
        // The dot and its trail both use trailMaterial, so UpdateColor tints them alike.
        t.gameObject.GetComponent<MeshRenderer>().material = trailMaterial;
        
        trailRenderer.material = trailMaterial;
        trailRenderer.castShadows = false;
        trailRenderer.receiveShadows = false;

        // Each trail gets a random length of up to 1.5 seconds and tapers from 1 to 2 units wide
        // down to 0.01 to 0.5.
        trailRenderer.time = Random.Range(0f, 1.5f);
        trailRenderer.startWidth = Random.Range(1f, 2f);
        trailRenderer.endWidth = Random.Range(0.01f, 0.5f);
    }

    // Update is called once per frame
    void Update() {
        tick += Time.deltaTime;

        if (dot_1 != null) {
            dot_1.RotateAround(this.transform.position, vec_1, Time.deltaTime * rotationSpeed);
            // UpdateColor keeps the dot's current target colour in clr_1.
            UpdateColor(dot_1, ref clr_1);
        }
        if (dot_2 != null) {
            dot_2.RotateAround(this.transform.position, vec_2, Time.deltaTime * rotationSpeed);
            UpdateColor(dot_2, ref clr_2);
        }
        if (dot_3 != null) {
            dot_3.RotateAround(this.transform.position, vec_3, Time.deltaTime * rotationSpeed);
            UpdateColor(dot_3, ref clr_3);
        }


        if(lifespan > 0) {
            // Time is counted only when a lifespan is set.
            lifespanCounter += Time.deltaTime;
            if (lifespanCounter >= lifespan)
                StartCoroutine(Disable());
        }
    }


    /// <summary>
    /// Reads the dot's current _TintColor, picks the target, eases toward it at colorSpeed and
    /// writes the result to both the dot and its trail's material.
    /// </summary>
    private void UpdateColor(Transform t, ref Color c) {
        Color color = t.gameObject.GetComponent<MeshRenderer>().material.GetColor("_TintColor");
        // A difference whose grayscale is within 0.1 of zero counts as reached, and the target
        // flips to the other colour.
        if (Mathf.Abs((color - colorA).grayscale) < 0.1f)
            c = colorB;
        // When the colour is within reach of both, this later check wins and the target becomes
        // colorA.
        if (Mathf.Abs((color - colorB).grayscale) < 0.1f)
            c = colorA;
        // With colorSpeed 0.5 at 60 frames per second, each frame closes about 0.8 percent of the
        // remaining gap.
        color = Color.Lerp(color, c, Time.deltaTime * colorSpeed);
        t.gameObject.GetComponent<MeshRenderer>().material.SetColor("_TintColor", color);
        t.gameObject.GetComponentInChildren<TrailRenderer>().material.SetColor("_TintColor", color);
    }

    /// <summary>
    /// Fades over 10 steps of 0.15 seconds each, 1.5 seconds in all.
    /// </summary>
    IEnumerator Disable () {
        int steps = 10;
        float fadeTime = 1.5f;
        float fadeSpeed = 4f;

        for (int i = 0; i < steps; i++) {
            // Only the alpha of the two target colours falls, so the dots fade through UpdateColor
            // as they keep chasing those colours.
            colorA.a = Mathf.Lerp(colorA.a, 0f, Time.deltaTime * fadeSpeed);
            colorB.a = Mathf.Lerp(colorB.a, 0f, Time.deltaTime * fadeSpeed);
            yield return new WaitForSeconds(fadeTime / steps);
        }
        // Removes the component and then the whole object, trails included.
        Destroy(this);
        Destroy(this.gameObject);
    }
}
