/*
 * Drives one stage entry of the level menu: it follows its LevelSelPrimary container open and
 * closed, shows its title resolving out of random binary digits, and starts a scene load when
 * clicked. LevelSelectionManager sets text, sceneIndex, goalPosition, container, menuIndex and
 * initialScene right after instantiating it. Start then subscribes to ClickState changes on the
 * InputController.
 */
using UnityEngine;
using KNKVC;

public class LevelSelSecondary : MonoBehaviour, KNKVC.KNKVOObserver
{
    public string text = string.Empty;
    public int sceneIndex = 0;
    public Vector3 goalPosition;
    public LevelSelPrimary container;
    public int menuIndex = 0;
    public bool initialScene = false;
    private TextMesh tm;
    private string currentText = string.Empty;
    private Vector3 targetPosition;
    private InputController IC;
    // Use this for initialization
    void Start()
    {
        tm = gameObject.GetComponentInChildren<TextMesh>();
        IC = InputController.Instance;
        IC.addObserverToKeyPathWithOptions(this, "ClickState", KNKVC.KNKeyValueObservingOptions.KNKeyValueObservingOptionNew, null);
    }

    public void observeValueForKeyPathOfObject(string keyPath, object obj, System.Collections.Generic.Dictionary<string, object> change, object context)
    {
        Debug.Log("Reported: " + this.text);

        switch (keyPath)
        {
            case "ClickState":
                Debug.Log("Switched: " + this.text);

                // Every subscribed entry gets the same change, so a release only counts when the
                // cursor object is this entry.
                if (InputController.Instance.ClickState == InputController.ClickStates.UP && InputController.Instance.CursorObject == this.gameObject)
                {
                    Debug.Log("LevelSelSecondary " + keyPath + ": " + InputController.Instance.ClickState + " on " + this.text);
					// Same unlock rule the manager uses when building the menu: the stage right
					// after the last reached one is also allowed.
					if(initialScene || GameController.Instance.LastSceneIndex + 1 >= sceneIndex)
					{
						// With LastSceneIndex 3, sceneIndex 4 loads (3 + 1 >= 4), while sceneIndex
						// 5 is refused unless initialScene is set.
						StartCoroutine(Camera.mainCamera.GetComponent<MainMenuController>().LoadLevel(sceneIndex));
					}
					else
					{
						Debug.Log("You do not have access to the specified scene: "+ sceneIndex);
					}
					gameObject.audio.Play();
				}
				else
				{
                    Debug.Log("Failed on " + InputController.Instance.CursorObject);
				}
								
				break;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(container == null)
		{
			return;
		}
		
		// menuIndex is the entry's 1-based slot under its primary, so the first entry moves at
		// speed 2, the second at 3; closing uses 2 for all.
		float speed = 1.0f + menuIndex;
		
		if(container.open)
		{
			
			this.targetPosition = goalPosition;

			// The goal's x drifts toward the container's hover target at a rate divided by
			// menuIndex, so lower entries sway more slowly.
			goalPosition.x = Mathf.Lerp(this.goalPosition.x, this.container.gameObject.GetComponent<MaintainElevation>().targetPosition.x, (Time.deltaTime / this.menuIndex));
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 1.1f, Time.deltaTime * 5.0f);
		}
		else
		{
			this.targetPosition = container.transform.localPosition;
			speed = 2.0f;
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 5.0f);
		}
		
		transform.localPosition = Vector3.Slerp(transform.localPosition, this.targetPosition, Time.deltaTime * speed);
		
		if(Vector3.Distance(transform.localPosition, goalPosition) < 0.1f)
		{
			// Random.Range(0, 10) with ints returns 0 to 9, so each prefix length has a 1 in 10
			// chance per frame to copy the real title over the scramble.
			for(int i = 0; i <= currentText.Length; i++)
			{
				if(Random.Range(0, 10)>8)
				{
					currentText = text.Substring(0,i)+currentText.Substring(i, currentText.Length-i);
				}
			}
		}
		else 
		{
			if(Random.Range(0, 10)>8)
			{
				currentText = string.Empty;
				for(int i =0; i < text.Length; i++)
				{
					// Random.Range(0, 2) yields 0 or 1, giving text.Length binary digits.
					currentText += Random.Range(0,2);
				}
			}

		}
		tm.text = currentText;

		// Within 0.25 of the container, meaning folded into the primary, the text is hidden.
		if(Vector3.Distance(transform.localPosition, container.transform.localPosition) < 0.25f)
		{
			tm.gameObject.SetActiveRecursively(false);
		}
		else
		{
			tm.gameObject.SetActiveRecursively(true);
		}
		
	}
}
