using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the music: one looping track, and the success tune that interrupts it.
/// </summary>
public class Jukebox : MonoBehaviour
{
	public AudioSource music;
	public AudioSource successMusic;
	
	public void PlayMusic(string track)
	{
		music.clip = (AudioClip)Resources.Load("sfx/music/" + track);
		music.Play();
	}
	
	public void StopMusic()
	{
		music.Stop();
	}
	
	/// <summary>
	/// Stops the track, plays the success tune to its end, then resumes the track.
	/// </summary>
	public IEnumerator PlaySuccessMusic()
	{
		music.Stop();
		successMusic.Play();
		yield return new WaitForSeconds(successMusic.clip.length);
		music.Play();
	}
}
