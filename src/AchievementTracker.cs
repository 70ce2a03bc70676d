using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Procurios.Public;

/// <summary>
/// Stores earned achievements in PlayerPrefs as JSON, polls rules every half second, and fires a
/// one-shot listener per key.
/// </summary>
public class AchievementTracker : MonoBehaviour {
	
	/// <summary>
	/// The string identifiers for attained achievements,
	/// keyed using a string of the same value as the identifier
	/// of the achievement and assigning as its value the
	/// justification for why the player deserves the achievement.
	/// This dictionary may also be nested within another dictionary;
	/// such as, player names to lists of their achievements.
	/// </summary>
	public Dictionary<string, string> achievements;
	
	/// <summary>
	/// A delegate function to use for notifying callbacks that were registered
	/// to be called back when an achievement was earned.
	/// </summary>
	public delegate void AchievementCallback(string key, string description);

	/// <summary>
	/// The achievement callbacks. Keyed off of the string identifier of the achievement,
	/// to anonymous delegates.
	/// </summary>
	public Dictionary<string, AchievementCallback> listeners;
	
	/// <summary>
	/// List of rules that the achievement tracker uses to evaluate unearned
	/// achievements.
	/// </summary>
	public List<AchievementRule> rules;
	
	/// <summary>
	/// Lazily created by Instance when no tracker exists yet.
	/// </summary>
	private static AchievementTracker instance;
	public string displayData;
	
	void Awake () {
		instance = this;
		achievements = new Dictionary<string, string>();
		listeners = new Dictionary<string, AchievementCallback>();
		rules = new List<AchievementRule>();
		// Load runs after the collections are created, because it writes into achievements.
		Load();
	}
	
	void Start () {
		StartCoroutine(EvaluateRules(0.5f));
	}
	
	void Update () {
	}
	
	IEnumerator EvaluateRules (float interval) {
		while (true) {

			// Iterate backwards, because we may strike a rule down.
			for (int i = rules.Count - 1; i >= 0; --i) {
				
				AchievementRule r = rules[i];

				// A rule whose check is true calls Add every pass. Add returns false for keys
				// already stored.
				if (r.Evaluate (r) == true) {
					Add(r.Key, r.Description);
					// Nothing shown sets Completed to true, so rules are removed here only if
					// other code sets it.
					if (r.Completed) {
						rules.RemoveAt(i);
					}
				}
			}
			// Polling interval. Each passing rule is checked at most once per interval.
			yield return new WaitForSeconds(interval);
	  	}
	}
	
	
	/// <summary>
	/// Add and announce that an achievement has been attained, and then
	/// notify and remove any associated listeners.
	/// </summary>
	/// <param name="key">
	/// A <see cref="System.String"/>, the identifier for the attained achievement.
	/// </param>
	/// <param name="description">
	/// The justification for why the player deserves the achievement.
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/> indicating whether the achievement has been
	/// added to the tracker.
	/// </returns>
	public bool Add(string key, string description, bool display)
	{
		// Achievement already exists.
		if (achievements.ContainsKey(key)) return(false);
		
		// Add the achievement and notify anybody listening for it.
		achievements[key] = description;
		// Listeners are one-shot: they are removed after being called, so the same key can take a
		// new listener afterwards.
		if (listeners.ContainsKey(key)) {
			listeners[key](key, description);
			listeners.Remove(key);
		}
		
		// Saves the whole dictionary on every new award.
		Save();

		if (display == true) {

			Debug.Log("Achievement Added: " + description);

			// The announcement shows only when display is true. Listeners and saving happen either
			// way.
			GameObject textObj = TitleText.Generate("Achievement:\n" + description, 144, 3f, 7f);
			textObj.GetComponent<TitleText>().Register();
		}

		return(true);
	}
	
	public bool Add(string key, string description)
	{
		return(Add (key, description, true));
	}
	
	/// <summary>
	/// Adds a callback to be called when a specific achievement has been attained.
	/// </summary>
	/// <param name="key">
	/// A <see cref="System.String"/> indicating the achievement to listen for attainment.
	/// </param>
	/// <param name="cb">
	/// A <see cref="AchievementCallback"/> method to be called when the achievement
	/// has been achieved.
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/> indicating whether the listener has been added.
	/// </returns>
	public bool AddListener(string key, AchievementCallback cb)
	{
		// Already have a listener for that achievement.
		if (listeners.ContainsKey(key)) return(false);
		// Only one listener per key. A second registration is refused rather than chained.
		listeners[key] = cb;
		return(true);
	}
	
	/// <summary>
	/// Adds a rule to a list of rules that are periodically evaluted. If there's
	/// a positive evaluation for the rule, the achievement is added.
	/// </summary>
	/// <param name="key">
	/// A <see cref="System.String"/>, the identifier for the attained achievement.
	/// </param>
	/// <param name="description">
	/// The justification for why the player deserves the achievement.
	/// </param>
	/// <param name="check">
	/// A <see cref="AchievementRule.EvaluationCheck"/>, a delegate to be called
	/// when essentially checking whether this achievement has been attained.
	/// </param>
	public void AddRule(string key, string description, AchievementRule.EvaluationCheck check)
	{
		AchievementRule ar = new AchievementRule (key, description, check);
		rules.Add(ar);
	}
	
	void Save ()
	{
		string js = JSON.JsonEncode(achievements);
		PlayerPrefs.SetString("achievements", js);
		displayData = js;
	}
	
	void Load ()
	{
		string data = PlayerPrefs.GetString("achievements");
		if (!string.IsNullOrEmpty(data)) {
			// The decoded object is cast to Hashtable, so stored data that is not a JSON object
			// throws here. Values are stored as their ToString text.
			Hashtable achv = (Hashtable) JSON.JsonDecode(data);
			foreach (object key in achv.Keys) {
				achievements[key.ToString()] = achv[key].ToString();
			}
		}
		displayData = data;
	}

	public static AchievementTracker Instance {
		get {
			if (instance == null) {
				// Creates a host object when no tracker has been assigned. Awake on the new
				// component then loads saved data.
				GameObject go = new GameObject();
				go.name = "AchievementTracker";
				instance = go.AddComponent<AchievementTracker>();
			}
			return (instance);
		}
	}

	/// <summary>
	/// Clears the earned set and the saved data. Rules and listeners stay as they are.
	/// </summary>
	public void Clear ()
	{
		achievements.Clear();
		PlayerPrefs.DeleteKey("achievements");
		displayData = null;
	}
}
