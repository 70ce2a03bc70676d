/*
 * Makes a 3D mesh act as a main menu button. Its tint eases toward a color set by mouse events:
 * red on hover, grey while pressed, white otherwise. Start picks hover and select sounds among
 * child AudioSources by clip name and scales their volume by the UI group volume. Releasing the
 * mouse sets the camera's MainMenuController destination.
 */
using UnityEngine;

public class MainMenuScreenButton : MonoBehaviour
{
	public MainMenuController.ButtonDestination destination;
	
	private Color targetColor;
	AudioUtilities au;
	
	AudioSource hoverSound;
	AudioSource selectSound;
	
	// Use this for initialization
	void Start ()
	{
		this.targetColor = Color.white;
		
		AudioSource[] sources = this.gameObject.GetComponentsInChildren<AudioSource>();
		au = AudioUtilities.Instance;
		foreach(AudioSource source in sources)
		{
			au.pp(source.clip.name);
			// A clip name containing both words makes one source serve as both sounds.
			if(source.clip.name.IndexOf("select") > -1)
			{
				selectSound = source;
				// The volume is clamped so a group volume above 1 cannot exceed the AudioSource
				// range.
				selectSound.volume = Mathf.Clamp(source.volume * au.UIGroupVolume, 0, 1);
			}
			
			if(source.clip.name.IndexOf("hover") > -1)
			{
				hoverSound = source;
				hoverSound.volume = Mathf.Clamp(source.volume * au.UIGroupVolume, 0, 1);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		MeshRenderer mr = this.gameObject.GetComponentInChildren<MeshRenderer>();
		mr.material.SetColor("_TintColor", Color.Lerp(mr.material.GetColor("_TintColor"), this.targetColor, Time.deltaTime * 10));
	}
	
	void OnMouseDown()
	{
		this.targetColor = Color.grey;
		
		if(this.hoverSound != null)
		{
			this.hoverSound.Stop();
		}
	}
	
	void OnMouseUp()
	{
		Debug.Log(this.destination);
		MainMenuController mmc = Camera.mainCamera.gameObject.GetComponent<MainMenuController>();
		mmc.currentDestination = this.destination;
		// Resetting achievedDestination hides the options or credits GUI until the new panel
		// arrives.
		mmc.achievedDestination = MainMenuController.ButtonDestination.MAIN;
		this.targetColor = Color.white;
		
		selectSound.Play();
	}
	
	void OnMouseOver()
	{
		this.targetColor = Color.red;

		if(this.hoverSound != null && !this.hoverSound.isPlaying)
		{
			this.hoverSound.Play();
		}
	}
	
	void OnMouseExit()
	{
		this.targetColor = Color.white;
		if(this.hoverSound != null)
		{
			this.hoverSound.Stop();
		}
	}
}
