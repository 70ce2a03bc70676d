/*
 * Ends the game when the DamageableBehavior on the same object reports death. Enabling adds
 * GameOverOnDeath to its deathHandler, and disabling or destroying removes it, so each enable is
 * paired with a removal.
 */
using UnityEngine;

[RequireComponent(typeof(DamageableBehavior))]
public class MissionItemBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void GameOverOnDeath(){
        GameController.Instance.GameOver();	
	}
	
	void OnDestroy(){
		Cleanup ();
	}
	
	void OnEnable(){
        Debug.Log("Enabled");
		Setup ();
	}

	void OnDisable(){
		Cleanup ();
	}

	void Setup(){
		DamageableBehavior dBeh = gameObject.GetComponent<DamageableBehavior>();
		dBeh.deathHandler += GameOverOnDeath;
	}

	void Cleanup(){
		DamageableBehavior dBeh = gameObject.GetComponent<DamageableBehavior>();
		dBeh.deathHandler -= GameOverOnDeath;
	}
}
