/*
 * Runs a one-time end-of-level tally on three CounterTexts: cash starts at the level's starting
 * money, coins and pods show their earnings, and after two seconds both are rolled into cash.
 */
using UnityEngine;
using System.Collections;

public class EndLevelPanel : MonoBehaviour {
		
	public CounterText counterCash;
	public CounterText counterCoins;
	public CounterText counterPods;
	public bool hasTallied=false;
	
	void Start () {
		counterCash = transform.Find("Cash").GetComponent<CounterText>();
		counterCoins = transform.Find("Coins").GetComponent<CounterText>();
		counterPods = transform.Find("Pods").GetComponent<CounterText>();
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
		
		counterCash.Points = GameController.Instance.startingMoney;

		counterCoins.units = GameController.Instance.coinsAdded;
		counterCoins.Points = GameController.Instance.coinsAdded;

		counterPods.Points = GameController.Instance.podMoneyAdded;
		counterPods.units = GameController.Instance.podsAdded;
		
		yield return new WaitForSeconds(2);
		
		// E.g. starting money 500, coins 30 and pods 70: cash rolls up to 600 while coins and pods
		// roll down to 0.
		counterCash.AddPoints(counterCoins.Points + counterPods.Points);
		counterCoins.AddPoints(-counterCoins.Points);
		counterPods.AddPoints(-counterPods.Points);	
	}
}
