/*
 * Builds a piece of dialog at Start and shows it only when Activate calls Register on the created
 * component. For character text it uses the CharacterText database entry whose Character matches
 * characterName; for title text it uses the given size, duration and speed.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dialog/Dialog Panel")]
public class DialogGibb : MonoBehaviour, IActivatable {

	public string dialog;
	public float duration;
	
	private Hashtable characterReference;
	
	public string characterName = "MainCharacter";
	public float titleSpeed = 0.85f;
	public int titleSize = 144;
	
	private CharacterText charText;
	private TitleText titleText;
	
	public enum DialogType {
		CHARACTERTEXT = 1,
		TITLETEXT = 2,
	}
	
	public DialogType dialogType;
	
	void Start () {
		
		if (dialogType == DialogType.CHARACTERTEXT) {
			if (characterReference == null) {
				if (CharacterText.database == null) {
					CharacterText.BuildDatabase();
				}
				
				// There is no break, so if several entries share the name, the last match wins.
				foreach (Hashtable h in CharacterText.database) {
					if ((string)h["Character"] == characterName) {
						characterReference = h;
					}
				}
			}
			
			GameObject go = CharacterText.Generate((string)characterReference["Character"], dialog, duration, gameObject.transform.parent.name);
			charText = go.GetComponent<CharacterText>();
		}

		else if (dialogType == DialogType.TITLETEXT) {
			GameObject tempTitleText = TitleText.Generate(dialog, titleSize, duration, titleSpeed);
			titleText = tempTitleText.GetComponent<TitleText>();
		}
	}
	
	void Update () {	
	}
	
	public void Activate() {
		if (dialogType == DialogType.CHARACTERTEXT) {
			if (charText != null) {
				charText.Register();
			}
		}
		
		else if (dialogType == DialogType.TITLETEXT) {
			if (titleText != null) {
				titleText.Register();
			}
		}
	}
	
	public void Deactivate() {
		
	}
	
	void OnDrawGizmos() {
			Velrano.Helper.GizmoCircle(transform.position, 10f, 90f, 270f, 32);
	}
}
