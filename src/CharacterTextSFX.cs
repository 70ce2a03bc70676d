using UnityEngine;

/// <summary>
/// The sounds of the character text panel: its reveal and hide, once each per showing (the flags
/// are kept by CharacterText), and the typing ticks of the typewriter.
/// </summary>
public class CharacterTextSFX : MonoBehaviour
{
	static CharacterTextSFX instance;
	
	public AudioSource characterTextPanelReveal;
	public AudioSource characterTextPanelHide;
	public bool revealHasPlayed;
	public bool hideHasPlayed;
	
	/// <summary>
	/// Ticks take turns over these sources, so a new tick doesn't cut off the last one.
	/// </summary>
	public AudioSource[] typingSounds;
	int typingCounter;
	
	public static CharacterTextSFX Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject();
				go.name = "CharacterTextSFX";
				instance = go.AddComponent<CharacterTextSFX>();
			}
			return instance;
		}
	}
	
	void Awake()
	{
		characterTextPanelReveal = Source("panelReveal");
		characterTextPanelHide = Source("panelHide");
		typingSounds = new AudioSource[3];
		for (int i = 0; i < typingSounds.Length; i++)
			typingSounds[i] = Source("typing");
	}
	
	AudioSource Source(string clip)
	{
		return AudioUtilities.Instance.AddSource(gameObject, "sfx/characterText/" + clip, false, AudioUtilities.Instance.UIGroupVolume);
	}
	
	/// <summary>
	/// One tick for the character being typed; spaces and line breaks are silent. The pitch varies
	/// a little from tick to tick.
	/// </summary>
	public void PlayTypingSound(string character)
	{
		if (string.IsNullOrEmpty(character) || character.Trim().Length == 0) return;
		AudioSource tick = typingSounds[typingCounter % typingSounds.Length];
		typingCounter++;
		tick.pitch = Random.Range(0.9f, 1.1f);
		tick.Play();
	}
}
