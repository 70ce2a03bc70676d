using UnityEngine;

/// <summary>
/// One achievement: its key, its text, and the delegate that decides whether it has been earned.
/// </summary>
public class AchievementRule
{
	/// <summary>
	/// String that uniquely identifies this achievement rule.
	/// </summary>
	public string Key;
		
	/// <summary>
	/// A brief, happy, exuberant description of the achievement.
	/// </summary>
	public string Description;
	
	/// <summary>
	/// Whether this achievement has been earned or not.
	/// </summary>
	public bool Completed;
	
	/// <summary>
	/// A function delegate that takes the reference to this
	/// class and returns whether this achv. has been attained.
	/// </summary>
	public EvaluationCheck Evaluate;
	/// <summary>
	/// Receives the rule itself, so one check can read the rule's own fields.
	/// </summary>
	public delegate bool EvaluationCheck (AchievementRule me);
	
	public AchievementRule ()
	{
		Completed = false;
	}
	
	public AchievementRule (string k, string desc, EvaluationCheck eval)
	{
		Key = k;
		Description = desc;
		Evaluate = eval;
		Completed = false;
	}
}
