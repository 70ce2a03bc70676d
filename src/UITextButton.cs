using UnityEngine;

/// <summary>
/// Text button that hands itself to OnClick listeners when clicked.
/// </summary>
public class UITextButton : MonoBehaviour {

    public delegate void ClickHandler(UITextButton button);
    public event ClickHandler OnClick;
	
	private TextMesh _textMesh;
	
	// Use this for initialization
	void Start () {
		_textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Triggered by the engine only when the object has a collider.
	/// </summary>
	void OnMouseDown()
	{
        Debug.Log("Clicked the button");
        // Will ensure that the delegate has been hooked up to, before firing it.
        if (OnClick != null)
            OnClick(this);
	}
}
