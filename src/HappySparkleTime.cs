/*
 * Makes a laser beam flicker through random bright colors while its cylinder spins. Start builds
 * ten colors with hues 0.1 to 1.0, full saturation and random brightness. Bootstrap finds the beam
 * renderer and both particle systems by child name. Update eases the beam tint and both particle
 * start colors toward a color picked at random intervals. Activate and Deactivate use those parts,
 * so Bootstrap or the inspector must set them first.
 */
using readOnlyList = System.Collections.Generic.IList<UnityEngine.Color>;
using time=UnityEngine.Time;
using vector2=UnityEngine.Vector2;
using vector3=UnityEngine.Vector3;
using vector4=UnityEngine.Vector4;
using matrix44=UnityEngine.Matrix4x4;
using Random = UnityEngine.Random;


using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HappySparkleTime : MonoBehaviour, ILaserAnimation {

	private List<Color> colors;
    /// <summary>
    /// Seconds left before the next color pick. Until the first pick, colors ease toward the
    /// default clear black.
    /// </summary>
    private float tick = 1.0f;
    private Color currentColor;
    public ParticleSystem blobs;
    public ParticleSystem noise;
    public MeshRenderer beam;

    // Use this for initialization
	void Start () {
        colors = new List<Color>();
        for (int i = 1; i <= 10; ++i) {
            float value = i / 10f;
            var hsb = new HSBColor(value, 1f, Random.Range(0.5f, 1f), 1f);
            colors.Add(hsb.ToColor());
        }
       
	}

    public void Bootstrap() {
        foreach (Transform t in gameObject.GetComponentsInChildren<Transform>()) {
            if (t.gameObject.name == "1mCylinder") {
                beam = t.gameObject.GetComponentInChildren<MeshRenderer>();
            }
            if (t.gameObject.name == "Blobs") {
                blobs = t.gameObject.GetComponentInChildren<ParticleSystem>();
            }
            if (t.gameObject.name == "Noise") {
                noise = t.gameObject.GetComponentInChildren<ParticleSystem>();
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (tick < 0.0f) {
            // Each color is held for up to a quarter second.
            tick = Random.Range(0.0f, 0.25f);
            // The int overload excludes its upper bound, so picks come from indices 0 to 8 of the
            // ten colors.
            currentColor = colors[Random.Range(0, colors.Count - 1)];
        }

        if (beam == null || noise == null || blobs == null) {
            return;
        }
        var beamColor = beam.material.GetColor("_TintColor");
        var noiseColor = noise.startColor;
        var blobsColor = blobs.startColor;
        beam.material.SetColor("_TintColor", Color.Lerp(beamColor, currentColor, Time.deltaTime * 2f));
        blobs.startColor = Color.Lerp(blobsColor, currentColor, Time.deltaTime * 1.5f);
        noise.startColor = Color.Lerp(noiseColor, currentColor, Time.deltaTime);
        // Spins the beam 120 degrees per second about its own up axis.
        beam.transform.Rotate(Vector3.up * (120f * Time.deltaTime));
        tick -= Time.deltaTime;
	}

    public void Activate() {
        beam.enabled = true;
        blobs.enableEmission = true;
        noise.enableEmission = true;
    }

    public void Deactivate() {
        beam.enabled = false;
        blobs.enableEmission = false;
        noise.enableEmission = false;
    }
}
