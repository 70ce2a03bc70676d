// Stand-in for the helper controls of the "Blackish" GUISkin pack (plain, written for this project from GUIFeatures.cs).
// Everything is drawn through the engine's immediate-mode GUI.
using UnityEngine;

public static class BlackishGUI {
	const float ClearButtonSize = 24f;
	const float DotSpacing = 16f;

	// Square "x" button at the right end of the field, vertically centred.
	static Rect ClearButtonRect(Rect r) {
		float size = System.Math.Min(ClearButtonSize, r.height);
		return new Rect(r.x + r.width - size - 4f, r.y + (r.height - size) * 0.5f, size, size);
	}

	static Rect FieldRect(Rect r) {
		return new Rect(r.x, r.y, System.Math.Max(0f, r.width - System.Math.Min(ClearButtonSize, r.height) - 8f), r.height);
	}

	public static string TextFieldWithX(Rect rect, string text) {
		text = GUI.TextField(FieldRect(rect), text ?? string.Empty);
		if (GUI.Button(ClearButtonRect(rect), "x")) text = string.Empty;
		return text;
	}

	public static string PasswordFieldWithX(Rect rect, string password) {
		password = GUI.PasswordField(FieldRect(rect), password ?? string.Empty, '*');
		if (GUI.Button(ClearButtonRect(rect), "x")) password = string.Empty;
		return password;
	}

	// Label on the left, a two-position slider on the right; the result is always 0 (off) or 1 (on).
	public static float OnOffSwitchWithLabel(Rect rect, float value, string label, GUIStyle slider, GUIStyle thumb, GUIStyle labelStyle) {
		float switchWidth = System.Math.Min(100f, rect.width * 0.5f);
		GUI.Label(new Rect(rect.x, rect.y, rect.width - switchWidth, rect.height), label, labelStyle);
		value = GUI.HorizontalSlider(new Rect(rect.x + rect.width - switchWidth, rect.y, switchWidth, rect.height), value, 0f, 1f, slider, thumb);
		return value >= 0.5f ? 1f : 0f;
	}

	public static float HorizontalSliderWithLabel(Rect rect, float labelWidth, float value, string label, GUIStyle slider, GUIStyle thumb, GUIStyle labelStyle) {
		labelWidth = System.Math.Min(labelWidth, rect.width);
		GUI.Label(new Rect(rect.x, rect.y, labelWidth, rect.height), label, labelStyle);
		return GUI.HorizontalSlider(new Rect(rect.x + labelWidth, rect.y, rect.width - labelWidth, rect.height), value, 0f, 1f, slider, thumb);
	}

	// One dot per page, centred on offset; the current page is "*", the others "o".
	public static void Dots(Vector2 offset, int count, int current) {
		float left = offset.x - (count - 1) * DotSpacing * 0.5f;
		for (int i = 0; i < count; i++) {
			GUI.Label(new Rect(left + i * DotSpacing - DotSpacing * 0.5f, offset.y - DotSpacing * 0.5f, DotSpacing, DotSpacing), i == current ? "*" : "o");
		}
	}
}
