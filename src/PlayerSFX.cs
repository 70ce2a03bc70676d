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
	/// Lowers the cutoff of the low-pass filter on the ship's shield-hit sources (the Shields pool
	/// that ShieldEffect plays) with the level: the whole 22000 Hz at level 0, half as much with each
	/// level. Without the pool or its filter nothing changes.
	/// </summary>
	public void SetShieldLowPassFilter(int level)
	{
		GameObject pool = GameObject.Find("SFXPools/ObjectDamageSFXPools/ship/Shields");
		AudioLowPassFilter filter = pool == null ? null : pool.GetComponent<AudioLowPassFilter>();
		if (filter == null) return;
		filter.cutoffFrequency = 22000f / Mathf.Pow(2, level);
	}
}
