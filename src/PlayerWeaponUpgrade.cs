/*
 * Swaps the ammo prefab of the MachineGun among this object's children, one level per name in
 * ammoPath, and charges the costPath entry for the same level.
 */
using UnityEngine;

public class PlayerWeaponUpgrade : UpgradeBehavior {
	/// <summary>
	/// Names of prefabs kept under Resources in Prefabs/Ammo; level i loads ammoPath[i].
	/// </summary>
	public string[] ammoPath;

	private void Awake() {
		maxUpgrade = ammoPath.Length;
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
				MachineGun mg = gameObject.GetComponentInChildren<MachineGun>();
				// The prefab is loaded by name on each upgrade, and the gun keeps it until the
				// next level.
				mg.ammo = (GameObject)Resources.Load("Prefabs/Ammo/" + ammoPath[level]);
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
