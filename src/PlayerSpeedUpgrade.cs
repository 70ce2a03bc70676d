/*
 * Sets the player's force multiplier to its starting value plus a fraction from the inspector-set
 * upgradePath, one level per entry, and charges the costPath entry for the same level.
 */
using UnityEngine;

public class PlayerSpeedUpgrade : UpgradeBehavior {
	public float[] upgradePath;
	private float _baseSpeed;

	private void Awake() {
		maxUpgrade = upgradePath.Length;
		// Read once in Awake, so GameController.Instance and its player must already exist.
		_baseSpeed = GameController.Instance.playerReference.GetComponent<PlayerController>().forceMultiplier;
	}

	public override void Start() {}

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
				// Computed from the base, not the current value, so a base of 10 and an entry of
				// 0.2 give 12.
				GameController.Instance.playerReference.GetComponent<PlayerController>().forceMultiplier = _baseSpeed + _baseSpeed * upgradePath[level];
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
