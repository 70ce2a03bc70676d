/*
 * Shows cash and then, after displayDuration seconds, fame on a TextMesh when ShowScoreTally is
 * called; started blocks repeats until Reset, and a click shows fame at once.
 */
using UnityEngine;
using System.Collections;

public class EndLevelButton : MonoBehaviour {
	
	public TextMesh textMesh;   
	public bool started;
    public float displayDuration = 5.0f;
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		UpdateScoreTally();
	}
	
	void OnMouseDown(){
        Debug.Log("MouseDown in EndLevelButton");
        textMesh.text = string.Format("Fame: {0}", GameController.Instance.fame);
     }
	
	
	public void ShowScoreTally(){
		if(started) return;
        Debug.Log("starting");
		started = true;
		StartCoroutine(UpdateScoreTally());	
	}

	/// <summary>
	/// GameController values are read at each step, so fame reflects any change made during the
	/// wait.
	/// </summary>
	public IEnumerator UpdateScoreTally(){
		textMesh.text = string.Format("Cash: ${0}", GameController.Instance.money);
		yield return new WaitForSeconds(displayDuration);
		textMesh.text = string.Format("Fame: {0}", GameController.Instance.fame);
	}
	
	public void Reset(){
		started = false;
	}
}
