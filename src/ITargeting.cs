using UnityEngine;

// Behaviours that can be pointed at a new target.
public interface ITargeting {
	void SetTarget(GameObject obj);
}
