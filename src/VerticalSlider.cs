/*
 * Draws two vertical sliders bound to one value from 10 at the top to 0 at the bottom, so moving
 * either moves both.
 */
using UnityEngine;

public class VerticalSlider : MonoBehaviour {

	public GUISkin skin;
	public float vSliderValue = 0.0f;

	void OnGUI() {
		GUI.skin = skin;
		vSliderValue = GUI.VerticalSlider(new Rect(25, 25, 32, 300), vSliderValue, 10.0f, 0.0f);
		vSliderValue = GUI.VerticalSlider(new Rect(250, 25, 64, 600), vSliderValue, 10.0f, 0.0f);
	}
}
