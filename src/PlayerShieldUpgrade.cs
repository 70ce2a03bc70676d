/*
 * Sets the player's shield capacity to its starting value plus a fraction from the inspector-set
 * upgradePath, one level per entry, and charges the matching costPath entry. Each success refills
 * shields and passes the level to the player's sound effects.
 */
using UnityEngine;

public class PlayerShieldUpgrade : UpgradeBehavior {
	public float[] upgradePath;
	private float _baseShieldPoints;

	private void Awake() {
		maxUpgrade = upgradePath.Length;
		// Read once in Awake, so GameController.Instance and its player must already exist. Every
		// level scales this base, not the current value.
		_baseShieldPoints = GameController.Instance.playerReference.GetComponent<DamageableBehavior>().shields;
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
	            Debug.Log(_baseShieldPoints);
				DamageableBehavior player = GameController.Instance.playerReference.GetComponent<DamageableBehavior>();
				// For example, a base of 100 and an entry of 0.5 give 150 shields.
				player.shields = _baseShieldPoints + _baseShieldPoints * upgradePath[level];
				// Current and last shields are set to the new maximum, so an upgrade leaves
				// shields full.
				player.currentShields = player.shields;
				player.lastShields = player.shields;
				upgradeLevel = level;
				gameObject.GetComponentInChildren<PlayerSFX>().SetShieldLowPassFilter(level);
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
