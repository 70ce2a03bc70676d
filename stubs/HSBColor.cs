// Stand-in for the community HSBColor helper (plain, written for this project from its callers).
// Hue, saturation, brightness and alpha in 0..1; hue wraps, so 0 and 1 are both red.
using UnityEngine;

public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public Color ToColor() {
		float v = Clamp01(b);
		float sat = Clamp01(s);
		float hue = (h - (float)System.Math.Floor(h)) * 6f;
		int sector = (int)hue % 6;
		float f = hue - (int)hue;
		float p = v * (1f - sat);
		float q = v * (1f - sat * f);
		float t = v * (1f - sat * (1f - f));
		switch (sector) {
			case 0: return new Color(v, t, p, a);
			case 1: return new Color(q, v, p, a);
			case 2: return new Color(p, v, t, a);
			case 3: return new Color(p, q, v, a);
			case 4: return new Color(t, p, v, a);
			default: return new Color(v, p, q, a);
		}
	}

	static float Clamp01(float x) {
		return x < 0f ? 0f : (x > 1f ? 1f : x);
	}
}
