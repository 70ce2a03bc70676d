/*
 * Raises a shield regen pod's regen points in paid steps and adds each step's cost to the pod's
 * money. Four cost entries give levels 0 to 3, so Upgrade from level 0 can step three times, for
 * 100, 200 and 400.
 */
using UnityEngine;

[RequireComponent(typeof(ShieldsRegenPodBehavior))]
public class ShieldsPodUpgrade : UpgradeBehavior {
	private float originalRegen; // To increase points by 5% of its original value.

	private void Awake() {
		costPath = new int[] { 0, 100, 200, 400 };
		maxUpgrade = costPath.Length;
	}

	public override void Start() {
		// Taken in Start as the fixed base, so each success adds 5% of it and never compounds.
		originalRegen = gameObject.GetComponent<ShieldsRegenPodBehavior>().regenPoints;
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
				ShieldsRegenPodBehavior srp = gameObject.GetComponent<ShieldsRegenPodBehavior>();
				srp.regenPoints += originalRegen * 0.05f;
				// Added even when subtractMoney is false, so this counts the level's cost, not
				// what was actually charged.
				srp.money += costPath[level];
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
