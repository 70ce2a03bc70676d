/*
 * Swaps a pod's MachineGun ammo through three fixed prefabs. Upgrades from level 0 cost 400 and
 * then 800.
 */
using UnityEngine;

public class PodBigGunUpgrade : UpgradeBehavior {
	public string[] ammoPath;

	private void Awake() {
		// This replaces any values set in the inspector, so the ammo list and the costs are fixed
		// here.
		ammoPath = new string[] { 
			"BigAmmo0",
			"BigAmmo1",
			"BigAmmo2"
		};
		costPath = new int[] { 0, 400, 800 };
		// Three names give levels 0 to 2. costPath must stay the same length, since both arrays
		// are indexed by level.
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
