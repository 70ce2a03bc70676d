/*
 * Builds two shutter halves from a prefab and waits until the TugCamera reports a positive
 * screenHeight. It then sizes them to the screen and parents them to the camera, centred at
 * ±screenWidth/2 and 25 units ahead. Open and Close slide the halves apart or together in 0.5-unit
 * steps every 0.03 seconds. The open flag is flipped as soon as a slide starts, so repeated calls
 * in the same direction start no second coroutine.
 */
using UnityEngine;
using System.Collections;

public class CameraShutter : MonoBehaviour
{
	public bool open = false;
	private bool initialized = false;

	private GameObject leftShutter;
	private GameObject rightShutter;



	// Use this for initialization
	void Start()
	{
		leftShutter = (GameObject)Instantiate(Resources.Load("Prefabs/CameraShutterHalf"));
		rightShutter = (GameObject)Instantiate(Resources.Load("Prefabs/CameraShutterHalf"));
		Setup ();
	}

	void Update() {
		// sets up the shutters once the camera height is known
		Setup ();
	}

	public void Setup()
	{
		if (!initialized)
		{
			TugCamera tc = (TugCamera)Camera.main.GetComponent(typeof(TugCamera));


			// Update calls this every frame, so sizing waits until the camera height has been set,
			// then happens once.
			if (tc.screenHeight > 0)
			{
				Initialize();
				this.initialized = true;
			}
		}
	}

	public void Initialize()
	{
		TugCamera tc = (TugCamera)Camera.main.GetComponent(typeof(TugCamera));
		leftShutter.transform.localScale = new Vector3(tc.screenWidth, this.transform.localScale.y, tc.screenHeight);
		rightShutter.transform.localScale = new Vector3(tc.screenWidth, this.transform.localScale.y, tc.screenHeight);

		leftShutter.transform.parent = tc.transform;
		rightShutter.transform.parent = tc.transform;

		leftShutter.transform.localPosition = new Vector3(-tc.screenWidth / 2f, 0, 25);
		rightShutter.transform.localPosition = new Vector3(tc.screenWidth / 2f, 0, 25);
	}

	public void Open()
	{
		if (!open)
		{
			StartCoroutine (DoOpen());
		}
	}

	private IEnumerator DoOpen()
	{
		open = true;
		TugCamera tc = (TugCamera)Camera.main.GetComponent(typeof(TugCamera));
		// Integer division sets the step count: a screenWidth of 350 gives 58 steps, moving each
		// half 29 units over about 1.74 seconds.
		int steps = Mathf.RoundToInt(tc.screenWidth) / 6;

		for(int i = 0; i < steps; i++)
		{
			this.leftShutter.transform.localPosition += new Vector3(-0.5f, 0, 0);
			this.rightShutter.transform.localPosition += new Vector3(0.5f, 0, 0);
			yield return new WaitForSeconds(0.03f);
		}
	}

	public void Close()
	{
		if (open)
		{
			StartCoroutine (DoClose());
		}
	}

	private IEnumerator DoClose()
	{
		open = false;
		TugCamera tc = (TugCamera)Camera.main.GetComponent(typeof(TugCamera));
		int steps = Mathf.RoundToInt(tc.screenWidth) / 6;

		for(int i = 0; i < steps; i++)
		{
			this.leftShutter.transform.localPosition += new Vector3(0.5f, 0, 0);
			this.rightShutter.transform.localPosition += new Vector3(-0.5f, 0, 0);
			yield return new WaitForSeconds(0.03f);
		}
	}
}
