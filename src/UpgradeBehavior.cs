/*
 * Base for upgrade components. Subclasses override Upgrade and UpgradeToLevel, which here only log
 * and return FailError, and call ShowTwink when they charge money. Each frame, Update copies the
 * UI overlay's colours. On objects with a PodBehavior it then keeps one sphere per upgrade level
 * above the pod while the pod is in the train, and removes them all when it leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeBehavior : MonoBehaviour {
	/// <summary>
	/// Number of levels. Valid levels run from 0 to maxUpgrade - 1, and costPath is indexed by the
	/// same level.
	/// </summary>
	public int maxUpgrade;
	public int upgradeLevel;
	public int[] costPath;

	private List<GameObject> levelIndicators;
	private List<GameObject> manIndicators;

	private Material cashText;
	private Material manText;

	private Color cashColor;
	private Color fameColor;

	private Vector3 lOffsets = new Vector3(7.0f, 5.0f, -3.0f);
	private Vector3 mOffsets = new Vector3(-7.0f, 5.0f, -3.0f);

	public enum UpgradeResults {
		Success,
		FailMoney,
		FailMaxUpgrade,
        FailError
	}

	public virtual void Start() {
	}

	public virtual void Update() {
		if (GameController.Instance.uiOverlayReference != null) {
			cashColor = GameController.Instance.uiOverlayReference.cashColor;
			fameColor = GameController.Instance.uiOverlayReference.fameColor;
		}
		UpdateLevelIndicators();
		UpdateManIndicators();
	}

	private void UpdateManIndicators() {
		if (gameObject.GetComponent<PodBehavior>() != null) {
		}
	}

	private void UpdateLevelIndicators() {
		if (gameObject.GetComponent<PodBehavior>() != null) {
			if (gameObject.GetComponent<PodBehavior>().inTrain) {

				if (levelIndicators == null) {
					levelIndicators = new List<GameObject>();
				}

				// Adds at most one sphere per frame, so after a jump of several levels the spheres
				// appear over successive frames.
				if (levelIndicators.Count < upgradeLevel) {
					GameObject indicatorPrefab = (GameObject)Resources.Load("Prefabs/USphere");
					GameObject indicator = (GameObject)Instantiate(indicatorPrefab, transform.localPosition, Quaternion.identity);
					if (cashText == null) {
						cashText = (Material)Resources.Load("Materials/CashTextMaterial");	
					}
					indicator.transform.localScale = indicator.transform.localScale * 2;
					// Reading material after assigning it gives this renderer its own copy, so the
					// tint does not change the cached asset.
					indicator.GetComponentInChildren<MeshRenderer>().material = cashText;
					indicator.GetComponentInChildren<MeshRenderer>().material.SetColor("_Emission", cashColor * 0.5f);
					indicator.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", cashColor);

					int slot = levelIndicators.Count + 1;
					// Slots count from 1. With lOffsets.z at -3 and maxUpgrade at 4, slot 1 spawns
					// at forward 3 (-3 + 6), left 7 and up 5 from the pod.
					indicator.transform.localPosition  +=    Vector3.left    * lOffsets.x
												 	+    Vector3.forward * (lOffsets.z * slot)
												 	+    Vector3.forward * (maxUpgrade * (lOffsets.z * -1) * 0.5f)  // This makes it center the set of pearls.
												 	+    Vector3.up      * lOffsets.y;  // One offset up above the pod.
					levelIndicators.Add(indicator);
				}
				// Update descriptors
				for (int i = 0; i < levelIndicators.Count; i++) {
					GameObject indicator = levelIndicators[i];
					// Earlier spheres move faster. With three spheres, index 0 gets t 0.9 and
					// index 2 gets 0.3. Lerp clamps t above 1, so index 0 snaps into place once
					// there are four.
					float lerpFactor = (float)levelIndicators.Count / (i + 1);
					// Targets use the 0-based index, so each sphere settles one spacing from where
					// it spawned; in the example above, sphere 0 ends at forward 6.
					Vector3 target = transform.localPosition  +    Vector3.left    * lOffsets.x
												 	+    Vector3.forward * (lOffsets.z * i)
												 	+    Vector3.forward * (maxUpgrade * (lOffsets.z * -1) * 0.5f) // This makes it center the set of pearls.
												 	+    Vector3.up      * lOffsets.y;  // One offset up above the pod.
					indicator.transform.localPosition = Vector3.Lerp(indicator.transform.localPosition, target, lerpFactor * 0.3f);
				}
			} else {
				// Kill cash pearls
				if (levelIndicators != null) {
					foreach (GameObject indicator in levelIndicators) {
						Destroy(indicator);
					}
					levelIndicators.RemoveRange(0, levelIndicators.Count);
					levelIndicators = null;
				}
			}
		}
	}

	public virtual UpgradeResults Upgrade() {
		Debug.Log("Please implement Upgrade()");
        return UpgradeResults.FailError;
	}

	public virtual UpgradeResults UpgradeToLevel(int level, bool subtractMoney) {
		Debug.Log("Please implement UpgradeToLevel()");
        return UpgradeResults.FailError;
	}

	public virtual void ShowTwink(GameObject obj) {
		// Spawned at obj's origin and parented to it, so the effect follows the object.
		GameObject twink = (GameObject)Instantiate(Resources.Load("Prefabs/Upgrades/UpgradeTwink_Prefab"));
		twink.transform.parent = obj.transform;
		twink.transform.localPosition = Vector3.zero;
	}
}
