using UnityEngine;

/// <summary>
/// The thunder of a nebula, played from the nebula itself when its lightning flashes.
/// </summary>
public class NebulaSFX : MonoBehaviour
{
	public AudioSource thunderSound;
	
	void Awake()
	{
		thunderSound = AudioUtilities.Instance.AddSource(gameObject, "sfx/nebula/thunder", false, AudioUtilities.Instance.EnvironmentGroupVolume);
	}
	
	/// <summary>
	/// A flash while the last rumble still sounds adds nothing; each new rumble has its own pitch.
	/// </summary>
	public void Rumble()
	{
		if (thunderSound.isPlaying) return;
		thunderSound.pitch = Random.Range(0.8f, 1.1f);
		thunderSound.Play();
	}
}
