/*
 * Drives an overhead camera that follows the tagged Player along z while easing x and y toward
 * fixed targets, plus an adjust offset that other code can push or aim and that decays over time.
 * Start computes those targets and builds two trigger barriers at the view's side edges, which are
 * repositioned each frame. When a TiltShift effect is present, Update also keeps its focal point
 * on the player's depth, sets fog around it, and strengthens blur and vignetting while fire is
 * held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TugCamera : MonoBehaviour
{
	public bool promo = false;
	public float promoHeight = 50.0f;
	public float panSpeed = 2.0f;
	public Vector2 adjust = Vector2.zero;
	public float adjustDecay = 0.01f;
	public bool decayAdjust = true;
	public float screenWidth;
	public float screenHeight;
	public float cameraHeight;
	public float zOffset = 0.0f;
	public float xOffset = 0.0f;
	public float fogStart = 20.0f;
	public float fogStop = 100.0f;
	public bool useCameraBackgroundColor = true;
	public Vector3 cameraFront;
	public Vector3 cameraRear;
	
	private float previousPlayerDistance = 0.0f;
	public bool enableFog = false;
	public Color fogColor;
	
	private GameObject playerRef;
	private float cameraAspect;
	private GameObject leftBarrier;
	private GameObject rightBarrier;
	private GameObject frontBarrier;
	private GameObject rearBarrier;
	private float cameraX;
	private float originalCameraX;

	void Start () {
		this.originalCameraX = this.transform.position.x;
		
		SetCameraHeight();
		SetCameraXPosition();
		
		playerRef = GameObject.FindWithTag("Player");
		CreateBarriers();
	}
	
	void Update () {
		cameraAspect = this.camera.aspect;
		
		// x and y ease by a fixed panSpeed/100 of the gap per frame, while z snaps to the player's
		// z plus zOffset and adjust.y with no easing.
		this.transform.position = new Vector3( Mathf.Lerp(this.transform.position.x,cameraX,panSpeed/100.0f) , Mathf.Lerp(this.transform.position.y,cameraHeight,panSpeed/100.0f), playerRef.transform.position.z + zOffset + adjust.y);
		UpdateBarriers();
		
		// Viewport top and bottom centres, projected at a depth equal to the camera's height.
		Vector3 cameraCenter = new Vector3(0.5f,1.0f,transform.position.y);
		cameraFront = camera.ViewportToWorldPoint(cameraCenter);
		
		cameraCenter = new Vector3(0.5f,0.0f,transform.position.y);
		cameraRear = camera.ViewportToWorldPoint(cameraCenter);
		
		if (decayAdjust){
			adjust = Vector2.Lerp(adjust,Vector2.zero, adjustDecay);
		}
		
		if (this.gameObject.GetComponent<TiltShift>() != null){
			float playerDistance = this.transform.position.y-GameController.Instance.playerReference.transform.position.y;
			float originalPlayerDistance = playerDistance;
			
			float multiplier = 3;
			// A change of more than 5 units from the last recorded distance is jittered by up to
			// 15% and chased at multiplier 20 instead of 3; previousPlayerDistance only updates
			// here.
			if (Mathf.Abs(playerDistance - previousPlayerDistance)>5.0f){
				playerDistance = Random.Range(playerDistance*0.85f,playerDistance*1.15f);
				previousPlayerDistance = playerDistance;
				multiplier = 20.0f;
			}
			
			float currentFocalPoint = Mathf.Lerp(this.gameObject.GetComponent<TiltShift>().focalPoint,playerDistance,Time.deltaTime*multiplier);
			this.gameObject.GetComponent<TiltShift>().focalPoint = currentFocalPoint;
			
			if (enableFog){
				RenderSettings.fog = enableFog;
				// Fog bounds use the unjittered distance, e.g. 50 units above the player with
				// default settings gives fog from 70 to 150.
				RenderSettings.fogStartDistance = originalPlayerDistance + fogStart;
				RenderSettings.fogEndDistance = originalPlayerDistance + fogStop;
				if (useCameraBackgroundColor){
					RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor,this.camera.backgroundColor, Time.deltaTime);
				} else {
					RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor,this.fogColor, Time.deltaTime);
				}
			}
			
			float tiltShiftSmoothness    = this.gameObject.GetComponent<TiltShift>().smoothness;
			float vignettingIntensity    = this.gameObject.GetComponent<Vignetting>().intensity;
			
			if (InputController.Instance.FireState){
				tiltShiftSmoothness    = Mathf.Lerp(tiltShiftSmoothness,10.0f,Time.deltaTime*2.0f);
				vignettingIntensity    = Mathf.Lerp(vignettingIntensity,12.5f,Time.deltaTime*0.5f);
			} else {
				tiltShiftSmoothness    = Mathf.Lerp(tiltShiftSmoothness,1.5f,Time.deltaTime*4.0f);
				vignettingIntensity    = Mathf.Lerp(vignettingIntensity,6.25f,Time.deltaTime);
			}
			
			this.gameObject.GetComponent<TiltShift> ().smoothness 		= tiltShiftSmoothness;
			this.gameObject.GetComponent<Vignetting>().intensity		= vignettingIntensity;
		} else {
			Debug.Log("Not finding tiltshift.");
		}
		
		
		// LookAt runs before the height override, so the aim is taken from the following position.
		if (promo){
			transform.LookAt(playerRef.transform);
			Vector3 cameraPos = transform.position;
			cameraPos.y = promoHeight;
			transform.position = cameraPos;
		}
		
	}
	
	public void SetCameraHeight(){
		// Height at which a horizontal span of screenWidth just fills the view: with screenWidth
		// 100, field of view 60 and aspect 1.6, 100 / (2 × 0.577 × 1.6) gives about 54.1, and
		// screenHeight is 62.5.
		cameraHeight        = screenWidth/(2.0f*Mathf.Tan(camera.fieldOfView*Mathf.Deg2Rad*0.5f)*camera.aspect);
		this.screenHeight   = screenWidth/camera.aspect;
	}
	
	public void SetCameraXPosition(){
		cameraX             = originalCameraX + xOffset;
	}
		
	//Convenience function to see the edges of the camera view window in the editor. 
	public void OnDrawGizmosSelected() {
		float worldScreenHeight = 2.0f * Mathf.Tan(camera.fieldOfView*Mathf.Deg2Rad*0.5f) * transform.position.y;
		// cameraAspect is only set in Update, so in edit mode it is 0 and screenWidth is drawn
		// instead.
		float worldScreenWidth  = this.cameraAspect > 0.0f ? worldScreenHeight * this.cameraAspect : this.screenWidth; 
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(new Vector3(this.transform.position.x,0.0f,this.transform.position.z), new Vector3(worldScreenWidth,0,worldScreenHeight));	
	}
	
	private void CreateBarriers(){
		leftBarrier = new GameObject();
		leftBarrier.name = "Camera Left Barrier";
		Rigidbody rbLeftBarrier = leftBarrier.AddComponent<Rigidbody>();
		rbLeftBarrier.isKinematic = true;
		BoxCollider lbc = leftBarrier.AddComponent<BoxCollider>();
		lbc.isTrigger = true;
		leftBarrier.AddComponent<CameraBarrier>();
		leftBarrier.transform.parent = this.transform;
		

		// The clone copies the Rigidbody, the trigger BoxCollider and CameraBarrier, so the right
		// barrier needs no setup of its own.
		rightBarrier = GameObject.Instantiate(leftBarrier) as GameObject;
		rightBarrier.name = "Camera Right Barrier";
		rightBarrier.transform.parent = this.transform;

		leftBarrier.transform.localEulerAngles 		= new Vector3(90,0,0);
		rightBarrier.transform.localEulerAngles 	= new Vector3(90,0,0);
		
		UpdateBarriers();
	}
	
	private void UpdateBarriers(){
		// Edges sit at world x half a screenWidth either side of xOffset, e.g. width 100 and
		// offset 10 give -40 and 60, and they follow the camera's z.
		leftBarrier.transform.position		= new Vector3(-(screenWidth/2.0f)+xOffset,0,transform.position.z);
		rightBarrier.transform.position		= new Vector3(screenWidth/2.0f+xOffset,0,transform.position.z);
		
		leftBarrier.GetComponent<BoxCollider>().size = new Vector3(5.0f,500.0f,screenWidth);
		rightBarrier.GetComponent<BoxCollider>().size = new Vector3(5.0f,500.0f,screenWidth);
	}
	
	public void Adjust(Vector2 vector){
		decayAdjust = true;
		// Setting decayAdjust here also ends any DoCenterOn loop, because that loop runs only
		// while decayAdjust is false.
		adjust = Vector2.Lerp(adjust, vector, Time.deltaTime + adjustDecay);
	}
	
	public void CenterOn(Vector3 position){
		Vector3 playerOffset = position- playerRef.transform.position;
		Vector2 vAdjust = new Vector2(playerOffset.x,playerOffset.z);
		StartCoroutine(DoCenterOn(vAdjust));
	}
	
	IEnumerator DoCenterOn(Vector2 vAdjust){
		// Exits at once if decayAdjust is already true; otherwise it eases adjust toward the
		// target each frame until within 0.5.
		while(!decayAdjust && Vector2.Distance(adjust,vAdjust)>0.5f){
			adjust = Vector2.Lerp(adjust,vAdjust, Time.deltaTime);
			yield return new WaitForSeconds(0);
		}
		
	}
}
