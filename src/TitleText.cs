/*
 * Shows a title that flies in toward the Parametrics camera origin as scrambled binary digits,
 * holds the real text, then flies out to endPosition. Generate builds the prefab, and Register
 * pushes it onto the UIOverlay. Update runs phases keyed on ticker: zero approaches, positive
 * holds, and negative exits and pops the title from the overlay.
 */
using UnityEngine;

public class TitleText : MonoBehaviour 
{
	public Color startColor;
	public Color endColor;
	
	public Vector3 startPosition;
	public Vector3 endPosition;
	
	public int size = 72;
	public float holdDuration;
	public float speed = 1.0f;
	
	public string titleText;
	public bool textActive;
	private TextMesh textMeshObject;
	private float ticker;
	private GameObject container;
	private Camera parametrics;
	private string randomText;
	
	private int prefabFontSize;
	
	/* Audio Crap */
	private AudioUtilities au;
	private AudioSource titleTextSound;
	private bool revealHasPlayed;
	private AudioSource titleTextRevealSound;
	private AudioSource titleTextExitSound;
	private bool hideHasPlayed;
	
	private bool popped;
	
	public static GameObject Generate(string text, int size, float duration, float speed)
	{
		GameObject titleTextInstance = (GameObject)Instantiate(Resources.Load("Prefabs/TitleText_Prefab"));
		titleTextInstance.GetComponent<TitleText>().titleText = text;
		// prefabFontSize is read from the new instance before its Start runs, so it keeps the
		// prefab's own size for the exit phase to shrink back to. textActive is not set here, and
		// Update does nothing until it is true.
		titleTextInstance.GetComponent<TitleText>().prefabFontSize = titleTextInstance.GetComponent<TextMesh>().fontSize;
		titleTextInstance.GetComponent<TitleText>().size = size;
		titleTextInstance.GetComponent<TitleText>().speed = speed;
		titleTextInstance.GetComponent<TitleText>().holdDuration = duration;
		return titleTextInstance;
	}
	
	// Use this for initialization
	void Start () 
	{
		container = GameObject.Find("GUIText_Elements");
		parametrics = GameObject.Find("Parametrics").GetComponentInChildren<Camera>();
		textMeshObject = gameObject.GetComponent<TextMesh>();
		// Parenting to the camera makes startPosition, the origin target and endPosition all
		// camera-local offsets.
		transform.parent = parametrics.transform;
		transform.localPosition = startPosition;
		gameObject.GetComponentInChildren<MeshRenderer>().material.color = startColor;
		au = AudioUtilities.Instance;
		// Sources are matched by a substring of their clip name. Each volume is scaled by the meta
		// group volume and clamped, so 0.8 times 1.5 gives 1.2, which is kept at 1.
		foreach(AudioSource a in gameObject.GetComponentsInChildren<AudioSource>())
		{
			if(a.clip.name.IndexOf("titleText") > -1)
			{
				titleTextSound = a;
				titleTextSound.volume = Mathf.Clamp(a.volume * au.MetaGroupVolume, 0f, 1f);
			}
			if(a.clip.name.IndexOf("whoosh") > -1)
			{
				titleTextExitSound = a;
				titleTextExitSound.volume = Mathf.Clamp(a.volume * au.MetaGroupVolume, 0f, 1f);
			}
			if(a.clip.name.IndexOf("reveal") > -1)
			{
				titleTextRevealSound = a;
				titleTextRevealSound.volume = Mathf.Clamp(a.volume * au.MetaGroupVolume, 0f, 1f);
			}				
		}
	}
	
	public void Register()
	{
		GameObject.Find("GUIText_Elements").GetComponent<UIOverlay>().PushTitleText(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
		float animSpeed = Time.deltaTime * speed;
		float arrivalDistance = 1.0f;
		
		if(textActive == false) // It's dummied, don't bother
			return;
		
		// Lerp closes only part of the gap each frame, so arriving within one unit starts the
		// hold. A holdDuration of zero or less stores -1, so the exit phase follows on the next
		// frame.
		if(Vector3.Distance (transform.localPosition, Vector3.zero) < arrivalDistance && ticker == 0.0f) // Initialize the hold down
		{
			Debug.Log("Set ticker to: " + holdDuration);
			ticker = (holdDuration > 0.0f) ? holdDuration : -1.0f;
		}
		else
		{
			// Six of the ten integers pass, so the scramble changes on about 60% of frames. The
			// loop bound redraws Random.Range(-5, 5) on each check, so the length wobbles around
			// the title length.
			if(Random.Range(0, 10) > 3)
			{
				randomText = string.Empty;
				for (int i = 0; i < titleText.Length + Random.Range(-5, 5); i++)
				{
					randomText = randomText + Random.Range(0, 2);
				}
			}
			
			if(ticker == 0.0f)
			{
				// With speed 1 at 60 frames per second, animSpeed is about 0.017, so each frame
				// closes roughly 1.7% of the remaining gap.
				transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, animSpeed);
				gameObject.GetComponentInChildren<MeshRenderer>().material.color = Color.Lerp(gameObject.GetComponentInChildren<MeshRenderer>().material.color, endColor, animSpeed * 2);		
				textMeshObject.text = randomText;
				textMeshObject.fontSize = (int)Mathf.Lerp(textMeshObject.fontSize, size, animSpeed * 2);	
				
				if(!titleTextSound.isPlaying)
				{
					titleTextSound.Play();
					// Restarting the loop sound re-arms the one-shot reveal and exit sounds.
					revealHasPlayed = false;
					hideHasPlayed = false;
				}
			}
			else if(ticker < 0.0f)
			{
				transform.localPosition = Vector3.Lerp(transform.localPosition, endPosition, animSpeed * 2);
				gameObject.GetComponentInChildren<MeshRenderer>().material.color = Color.Lerp(gameObject.GetComponentInChildren<MeshRenderer>().material.color, startColor, animSpeed * 3);		
				textMeshObject.text = randomText;
				textMeshObject.fontSize = (int)Mathf.Lerp(textMeshObject.fontSize, prefabFontSize, animSpeed * 1);	
				
				// Pops once within two units of endPosition; this branch keeps running each frame
				// until the object is removed.
				if(!popped && Vector3.Distance(transform.localPosition, endPosition) < arrivalDistance * 2)
				{
					popped = true;
					container.GetComponent<UIOverlay>().PopTitleText();
				}
				
				titleTextSound.Stop();
				if(!titleTextExitSound.isPlaying && !hideHasPlayed)
				{
					titleTextExitSound.Play();
					hideHasPlayed = true;
				}
			}
			else if(ticker > 0.0f)
			{
				textMeshObject.text = titleText;
				textMeshObject.fontSize = (int)Mathf.Lerp(textMeshObject.fontSize, size, animSpeed *2);	
				
				if(!revealHasPlayed)
				{
					titleTextRevealSound.Play();
					revealHasPlayed = true;
				}
				
				// Counting past zero into negative values is what switches to the exit phase; a
				// hold of zero or less goes straight to it.
				ticker -= Time.deltaTime;
			}
		}
	}
}
