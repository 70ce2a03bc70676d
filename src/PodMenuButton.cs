/*
 * A single pod menu button. On each DOWN click it checks whether the parametrics cursor object is
 * this button. If so it calls Verb with the button object, or closes its menu when Verb is unset.
 * Update reads the owning PodMenu's open flag to ease the button between origin and destination,
 * and between zero and full scale. It also copies the label into a child TextMesh and puts the
 * icon on the "Billboard_Mesh" renderer.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using KNKVC;

[AddComponentMenu("User Interface/Pod Menu Button")]
public class PodMenuButton : MonoBehaviour, KNKVOObserver {
	public Texture2D icon;
	public string _buttonLabel;
	public GameObject menu;
	public Vector3 destination;
	public Vector3 origin;
	
	private InputController IC;
	private MeshRenderer iconMr;
	
	public string buttonLabel {
		get {
			return _buttonLabel;
		}
		
		set {
			_buttonLabel = value;
		}
	}
	
	public delegate void Handler(GameObject context);
	
	public Handler Verb;
	
	void Start() {
		IC = InputController.Instance;
		IC.addObserverToKeyPathWithOptions( this, "ClickState", KNKeyValueObservingOptions.KNKeyValueObservingOptionNew, null );
		
		// If several renderers share that name, the last one found is used.
		foreach ( MeshRenderer mr in gameObject.GetComponentsInChildren< MeshRenderer >() ) {
			if (mr.name == "Billboard_Mesh") {
				iconMr = mr;
			}
		}
		
	}
	
	void OnMouseOver () {
		// A new random scale from 1 to 1.5 is picked only when the icon is within 0.1 of unit
		// scale. Update then eases it back, so a 1.3 icon is not re-picked until it falls below
		// 1.1, and hovering pulses.
		if (Mathf.Abs(iconMr.gameObject.transform.localScale.x - 1.0f) < 0.1f) {
			iconMr.gameObject.transform.localScale = Vector3.one * UnityEngine.Random.Range(1.0f, 1.5f);	
		}
	}
	
	public void observeValueForKeyPathOfObject(
		string keyPath,
		object obj,
		Dictionary<string, object> change,
		object context
	) {
		// Unity reports a destroyed button as null, so it stops observing.
		if (this == null) {
			IC.removeObserverFromKeyPath( this, "ClickState" );
			return;
		}
		
		switch( keyPath ) {
			case "ClickState":
				if (InputController.Instance.ClickState == InputController.ClickStates.DOWN) {
					if (InputController.Instance.ParametricsCursorObject == this.gameObject) {
						Debug.Log(_buttonLabel);
						if (Verb != null) {
							Verb(this.gameObject);
						}
						else {
							menu.GetComponent<PodMenu>().Close();
						}
					}
				}
				break;
		}
	}
	
	void Update() {
		if (menu == null) {
			return;
		}
		
		if (menu.GetComponent< PodMenu >() == null) {
			return;	
		}
		
		if (gameObject.GetComponentInChildren< TextMesh >() == null) {
			return;
		}
		gameObject.GetComponentInChildren< TextMesh >().text = _buttonLabel;
		
		if (menu.GetComponent< PodMenu >().open) {
			transform.localPosition = Vector3.Lerp(transform.localPosition, destination, Time.deltaTime * 5);
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 2.5f);
		}
		else {
			// Closing moves at 10 and shrinks at 5, twice the opening rates, so buttons collapse
			// faster than they spread out.
			transform.localPosition = Vector3.Lerp(transform.localPosition, origin, Time.deltaTime * 10);
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 5);
		}
		
		if (iconMr != null && icon != null ) {
			iconMr.material.mainTexture = icon;
			if (iconMr.gameObject.transform.localScale.x != 1.0f) {
				iconMr.gameObject.transform.localScale = Vector3.Lerp(iconMr.gameObject.transform.localScale, Vector3.one, Time.deltaTime * 1);
			}
		}
	}
	
}
