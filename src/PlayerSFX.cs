using UnityEngine;

/// <summary>
/// The player's own sounds: the pickup jingles of astronauts, cash and other point drops, and the
/// tone of the shield hits, which grows duller with each shield upgrade.
/// </summary>
public class PlayerSFX : MonoBehaviour
{
	public AudioSource astronautPickupSound;
	public AudioSource cashPickupSound;
	public AudioSource genericPickupSound;
	
	/// <summary>
	/// The shield upgrade level last set; 0 leaves the shield hits as they are.
	/// </summary>
	public int shieldLevel;
	/// <summary>
	/// How much each shield level lowers the pitch of the shield hits (the engine's low-pass filter
	/// has no stand-in, so a lower pitch plays its part), down to minShieldPitch.
	/// </summary>
	public float shieldPitchStep = 0.1f;
	public float minShieldPitch = 0.5f;
	
	void Awake()
	{
		astronautPickupSound = Source("pickupAstronaut");
		cashPickupSound = Source("pickupCash");
		genericPickupSound = Source("pickupGeneric");
	}
	
	AudioSource Source(string clip)
	{
		return AudioUtilities.Instance.AddSource(gameObject, "sfx/player/" + clip, false, AudioUtilities.Instance.EnvironmentGroupVolume);
	}
	
	/// <summary>
	/// Kinds are "astronaut", "cash" and "genericPointDrop"; any other kind plays the generic sound.
	/// </summary>
	public void playPickupSound(string kind)
	{
		switch (kind) {
		case "astronaut":
			astronautPickupSound.Play();
			break;
		case "cash":
			cashPickupSound.Play();
			break;
		default:
			genericPickupSound.Play();
			break;
		}
	}
	
	/// <summary>
	/// Sets the pitch of the shield-hit sources that ShieldEffect plays for the player's ship (the
	/// "shieldColl" clips of the ship's Shields pool) from the level: 1 at level 0, one step lower
	/// per level. ShieldEffect only nudges the pitch from there. Without the pool only the level is
	/// kept.
	/// </summary>
	public void SetShieldLowPassFilter(int level)
	{
		shieldLevel = level;
		float pitch = Mathf.Max(minShieldPitch, 1f - shieldPitchStep * level);
		GameObject pool = GameObject.Find("SFXPools/ObjectDamageSFXPools/ship/Shields");
		if (pool == null) return;
		foreach (AudioSource a in pool.GetComponents<AudioSource>()) {
			if (a.clip != null && a.clip.name.IndexOf("shieldColl") > -1) {
				a.pitch = pitch;
			}
		}
	}
}
