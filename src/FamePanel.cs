/*
 * Runs a one-time fame tally: it counts rescued astronauts, shows them beside starting fame, then
 * after two seconds rolls the astronaut count into fame and empties the astronaut counter.
 */
using UnityEngine;
using System.Collections;

public class FamePanel : MonoBehaviour {
		
	public CounterText counterFame;
	public CounterText counterNauts;
	
	public bool hasTallied=false;
	
	void Start () {
		counterFame = transform.Find("Fame").GetComponent<CounterText>();
		counterNauts = transform.Find("Nauts").GetComponent<CounterText>();
	}

	void Update () {

	}
	
	public void ShowScoreTally(){
		
		if(!hasTallied){
			hasTallied = true;
			Debug.Log("showing score tally");
			StartCoroutine(DoScoreTally());
		}
	}
	
	IEnumerator DoScoreTally(){
		
		Debug.Log("showing score tally");
		
		// The total is the controller's count plus each pod on the player's train; pod objects
		// without PodBehavior add nothing.
		int nautCount = GameController.Instance.astronautCount;
		TrainBehavior train = GameController.Instance.playerReference.GetComponentInChildren<TrainBehavior>();
		foreach(GameObject p in train.pods){
			PodBehavior pod = p.GetComponent<PodBehavior>();
			if(pod != null){
				nautCount += pod.astronautCount;
			}
		}
		
		counterFame.Points = GameController.Instance.startingFame;
		
		counterNauts.units = nautCount;
		counterNauts.Points = nautCount;
		
		yield return new WaitForSeconds(2);
		
			// Each astronaut is worth one fame point here.
			counterFame.AddPoints(counterNauts.Points);
		counterNauts.AddPoints(-counterNauts.Points);
		
	}
}
