using UnityEngine;

/// <summary>
/// The global mixer: the master volume (the listener's), whether character text is voiced, and the
/// volumes of the sound groups, each its own level times the master volume.
/// </summary>
public class AudioUtilities : MonoBehaviour
{
	static AudioUtilities instance;
	
	public bool playCharacterText = true;
	
	public float environmentLevel = 1.0f;
	public float collisionLevel = 1.0f;
	public float metaLevel = 1.0f;
	public float uiLevel = 1.0f;
	
	public static AudioUtilities Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject();
				go.name = "AudioUtilities";
				instance = go.AddComponent<AudioUtilities>();
			}
			return instance;
		}
	}
	
	public float masterVolume
	{
		get { return AudioListener.volume; }
		set { AudioListener.volume = Mathf.Clamp(value, 0, 1); }
	}
	
	public float EnvironmentGroupVolume { get { return environmentLevel * masterVolume; } }
	public float CollisionGroupVolume { get { return collisionLevel * masterVolume; } }
	public float MetaGroupVolume { get { return metaLevel * masterVolume; } }
	public float UIGroupVolume { get { return uiLevel * masterVolume; } }
	
	/// <summary>
	/// Adds a source for the clip at the Resources path to the object, silent until played, its
	/// volume scaled by a group volume.
	/// </summary>
	public AudioSource AddSource(GameObject go, string clip, bool loop, float groupVolume)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = (AudioClip)Resources.Load(clip);
		source.loop = loop;
		source.playOnAwake = false;
		source.volume = Mathf.Clamp(source.volume * groupVolume, 0, 1);
		return source;
	}
	
	/// <summary>
	/// Debug print.
	/// </summary>
	public void pp(object message)
	{
		Debug.Log(message);
	}
	
	/// <summary>
	/// Logs the label with the seconds since start-up.
	/// </summary>
	public void LogTime(string label)
	{
		Debug.Log(label + " (" + Time.realtimeSinceStartup.ToString("F2") + "s)");
	}
}
