using UnityEngine;

/// <summary>
/// An automatic gun: callers may call Fire every frame while shooting, and it shoots at most once
/// every shotDelay seconds (of game time, so none while paused).
/// </summary>
public class MachineGun : BaseGun {

	/// <summary>
	/// Seconds between shots; rate-of-fire bonuses shrink it.
	/// </summary>
	public float shotDelay = 0.2f;

	private float _lastShot = float.NegativeInfinity;

	public override void Fire() {
		if (Time.time - _lastShot < shotDelay) return;
		_lastShot = Time.time;
		base.Fire();
	}
}
