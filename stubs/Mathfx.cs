// Stand-in for the community Mathfx easing helper (plain, written for this project from its callers).
// Hermite: ease in-out (smoothstep) interpolation, t clamped to 0..1.
using UnityEngine;

public static class Mathfx {
	public static float Hermite(float start, float end, float t) {
		t = t < 0f ? 0f : (t > 1f ? 1f : t);
		return start + (end - start) * (t * t * (3f - 2f * t));
	}

	public static Vector3 Hermite(Vector3 start, Vector3 end, float t) {
		return new Vector3(Hermite(start.x, end.x, t), Hermite(start.y, end.y, t), Hermite(start.z, end.z, t));
	}
}
