/*
 * Raises a health regen pod's regen points in paid steps. Four cost entries give levels 0 to 3, so
 * Upgrade can step from level 0 three times, for 100, 200 and 400. Each success also adds that
 * level's cost to the pod's money, even when nothing was charged.
 */
using UnityEngine;

[RequireComponent(typeof(HealthRegenPodBehavior))]
public class HealthPodUpgrade : UpgradeBehavior {
	private float originalRegen; // To increase points by 5% of its original value.

	private void Awake() {
		costPath = new int[] { 0, 100, 200, 400 };
		maxUpgrade = costPath.Length;
	}

	public override void Start() {
		// Captured in Start as a fixed base, so steps add the same amount rather than compounding.
		originalRegen = gameObject.GetComponent<HealthRegenPodBehavior>().regenPoints;
	}

	public override void Update() {
		base.Update();
	}

	public override UpgradeResults Upgrade() {
		return UpgradeToLevel(upgradeLevel + 1, true);
	}

	public override UpgradeResults UpgradeToLevel(int level, bool subtractMoney) {
		if (level < maxUpgrade) {
			if (!subtractMoney || GameController.Instance.money >= costPath[level]) {
				if (subtractMoney) {
					ShowTwink(gameObject);
					GameController.Instance.money -= costPath[level];
				}
				HealthRegenPodBehavior hrp = gameObject.GetComponent<HealthRegenPodBehavior>();
				// Adds one step per successful call, whatever level is given, so jumping straight
				// to level 3 adds 5% only once.
				hrp.regenPoints += originalRegen * 0.05f;
				hrp.money += costPath[level];
				upgradeLevel = level;
				return UpgradeResults.Success;
			} else {
				Debug.Log("not enough money");
				return UpgradeResults.FailMoney;
			}
		} else {
			Debug.Log("maximum upgrade reached");
			return UpgradeResults.FailMaxUpgrade;
		}
	}
}
