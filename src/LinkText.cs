using UnityEngine;

/// <summary>
/// Sets the text colour on start and opens the URL when clicked.
/// </summary>
public class LinkText : MonoBehaviour
{
    public string url;
    public Color textColor;

	private TextMesh _text;
	
	// Use this for initialization
	void Start ()
	{
		_text = GetComponent<TextMesh>();
		if(_text)
        {
            renderer.material.color = this.textColor;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnMouseDown()
    {
        Debug.Log("Here");
		Application.OpenURL(url);
    }
}
