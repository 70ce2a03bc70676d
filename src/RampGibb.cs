/*
 * Acts as a trigger gate between child transforms named LeftCoupler and RightCoupler, drawn as a
 * flickering line. Start finds the ramp sounds, sets colors, locates the couplers through
 * Populate, then activates or deactivates; Deactivate uses the line renderer, so Start must run
 * first. While the collider is enabled, Update rerolls the line points, eases width, scrolls and
 * tints the texture by plane, and resizes the BoxCollider to span the couplers. A player entering
 * the trigger gets a new currentY level and a rise or drop sound.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RampGibb : MonoBehaviour, IActivatable 
{
	private AudioUtilities au;
	
	public enum Plane
	{
		Top = 1,
		Middle = 0,
		Bottom = -1
	}
	
	private AudioSource rampUpSound;
	private AudioSource rampDownSound;
	
	public Plane plane = Plane.Top;
	private float width = 5;
	private int pointCount = 2;
	private float aperture;
	
	private Transform leftCoupler;
	private Transform rightCoupler;
	private LineRenderer lr;
	private Color orange;
	private Color gray;
	private Color purple;
	public bool isActive = true;
	
	void Awake()
	{au = AudioUtilities.Instance;}
	
	// Use this for initialization
	void Start () 
	{
		foreach(AudioSource a in gameObject.GetComponentsInChildren<AudioSource>())
		{
			if(a.clip.name.IndexOf("rampUp") > -1)
			{
				rampUpSound = a;
				rampUpSound.volume = Mathf.Clamp(a.volume * au.EnvironmentGroupVolume, 0, 1);
			}
			
			if(a.clip.name.IndexOf("rampDown") > -1)
			{
				rampDownSound = a;
				rampDownSound.volume = Mathf.Clamp(a.volume * au.EnvironmentGroupVolume, 0, 1);
			}
		}
		
		lr = gameObject.GetComponent<LineRenderer>();
		orange = new Color(0.85F, 0.65F, 0, 1);
		gray = new Color(0.3F, 0.3F, 0.3F, 1);
		purple = new Color(0.125F, 0F, 0.75F, 1);
		Populate();
		if(isActive) Activate();
		else Deactivate();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(lr == null) return;
		if(leftCoupler == null || rightCoupler == null) return;
		// Deactivate disables the collider, so an inactive gate stops updating and keeps its
		// two-point line.
		if (!gameObject.GetComponent<Collider>().enabled) return;
		
		int forceThreshold = 15;
		if(Vector3.Distance(GameController.Instance.playerReference.transform.position, transform.position) < 100F)
			forceThreshold += 100 - (int)(Vector3.Distance(GameController.Instance.playerReference.transform.position, transform.position) * .1F);
		
		// About half the frames reroll pointCount in [3 + threshold/4, threshold); at threshold 15
		// that is 6 to 14.
		if(Random.Range(0, forceThreshold) > (int)(forceThreshold*.5F))
		{
			pointCount = Random.Range(3+(int)(forceThreshold*.25F), forceThreshold);
			
			if(pointCount > 10)
				width = Mathf.Lerp(width, 15, Time.deltaTime);
		}
		
		lr.SetVertexCount(pointCount+1);
		
		// Values 4 to 9 out of 0 to 9, so points are redrawn on about 60% of frames.
		if(Random.Range(0, 10) > 3)
		{
			for(int i = 0; i <= pointCount; i++)
			{
				float x = (float)i/(float)pointCount;
				
				if(i == pointCount)
					x = 1;
				
				float xPos = Mathf.Lerp(leftCoupler.localPosition.x, rightCoupler.localPosition.x, x);
				
				float yPos = Random.Range(-15F, 15F);
				
				// End points stay at y 0 so the line meets both couplers; inner points jitter up
				// to 15 either way.
				if(i == 0 || i == pointCount)
					yPos = 0F;
				
				lr.SetPosition(i, new Vector3(xPos, yPos, Random.Range(-1F, 1F)));
			}
		}
		
		// Width eases back to 5 after the 20 set on player contact or the widening toward 15.
		width = Mathf.Lerp(width, 5, Time.deltaTime);
		
		lr.SetWidth(width, width);
		
		Vector2 offset = lr.material.mainTextureOffset;
		
		offset.x += Time.deltaTime;
		
		lr.material.mainTextureScale = new Vector2(1F, 0.25F);
		lr.material.mainTextureOffset = offset;
		
		switch(plane)
		{
			case Plane.Top:
				lr.material.SetColor("_TintColor", Color.Lerp(lr.material.GetColor("_TintColor"),orange, Time.deltaTime));
				break;
			case Plane.Middle:
				lr.material.SetColor("_TintColor", Color.Lerp(lr.material.GetColor("_TintColor"),gray, Time.deltaTime));
				break;
			case Plane.Bottom:
				lr.material.SetColor("_TintColor", Color.Lerp(lr.material.GetColor("_TintColor"),purple, Time.deltaTime));
				break;
			default:
				break;
		}
		
		// The collider spans the couplers: left x -10 and right 30 give width 40 centred at 10.
		aperture = rightCoupler.localPosition.x - leftCoupler.localPosition.x;
		
		float centroidX = (rightCoupler.localPosition.x + leftCoupler.localPosition.x) * .5F;
		gameObject.GetComponent<BoxCollider>().size = new Vector3(aperture, 30, 5);
		gameObject.GetComponent<BoxCollider>().center = new Vector3(centroidX, 0, 0);
	}
	
	public void Activate()
	{
		gameObject.GetComponent<Collider>().enabled = true;
		isActive = true;
	}
	
	public void Deactivate()
	{
		gameObject.GetComponent<Collider>().enabled = false;
		lr.SetVertexCount(2);
		isActive = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		PlayerController playerController = other.gameObject.GetComponent<PlayerController>();
		if(playerController != null)
		{
			// Entering a higher plane than the player's level plays the rise sound, a lower one
			// the drop sound.
			if((int)plane != playerController.currentY)
			{
				if((int)plane > playerController.currentY)
				{
					if(rampUpSound != null)
						rampUpSound.Play();
				}
				else
				{
					if(rampDownSound != null)
						rampDownSound.Play();
				}
			}
			
			int current = (int)plane;
			// Middle resets to 0; otherwise Max(currentY + plane, plane): Top raises 0 to 1 and 1
			// to 2, Bottom lowers 1 to 0 and 0 to -1 but holds -1 at -1.
			playerController.currentY = current == 0 ? 0 : Mathf.Max(playerController.currentY + current, current);
			width = 20;
		}
	}
	
	/// <summary>
	/// Editor drawing: finds couplers if missing, sizes the collider as Update does, and while
	/// pointCount is still 2 draws the line straight between the couplers.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		if(leftCoupler == null || rightCoupler == null)
		{
			Populate();
			return;
		}
		
		aperture = rightCoupler.localPosition.x - leftCoupler.localPosition.x;
		
		float centroidX = (rightCoupler.localPosition.x + leftCoupler.localPosition.x) * .5F;
		gameObject.GetComponent<BoxCollider>().size = new Vector3(aperture, 30, 5);
		gameObject.GetComponent<BoxCollider>().center = new Vector3(centroidX, 0, 0);
		
		Gizmos.DrawWireCube(transform.localPosition + gameObject.GetComponent<BoxCollider>().center, gameObject.GetComponent<BoxCollider>().size);
		
		if(lr == null) lr = gameObject.GetComponent<LineRenderer>();
		
		if(pointCount == 2 )
		{
			lr.SetPosition(0, leftCoupler.localPosition);
			lr.SetPosition(1, rightCoupler.localPosition);
		}
	}
	
	/// <summary>
	/// Matches children by exact name; if several share a name the last found wins, and a missing
	/// one stays null, which makes Update return early.
	/// </summary>
	private void Populate()
	{
		Transform[] ts = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform t in ts)
		{
			if(t.name == "LeftCoupler")
				leftCoupler = t;
			if(t.name == "RightCoupler")
				rightCoupler = t;
		}
	}
}
