/*
 * A train pod that spawns its weapon on the ship while it is in a train and destroys the weapon
 * when it leaves. lastInstance tracks the live weapon, so Toggle arms when it is null and disarms
 * otherwise. The pod menu offers this toggle, plus an upgrade button when an UpgradeBehavior is
 * attached.
 */
using UnityEngine;

[AddComponentMenu("Pods/Weapon Pod")]
public class WeaponPodBehavior : PodBehavior {

	public GameObject weaponPrefab;
	public GameObject lastInstance;
	
	public override void AddedToTrain(TrainBehavior train)
	{
		base.AddedToTrain(train);
		// The train's parent transform is taken to be the ship that carries the weapon.
		Transform ship = train.transform.parent;
		EquipWeapon(ship);
	}
	
	public override void RemovedFromTrain(TrainBehavior train)
	{
		base.RemovedFromTrain(train);
		UnequipWeapon();
	}
	
	public override void Toggle()
	{
		if (lastInstance == null)
		{
			EquipWeapon(trainRef.shipRef.transform);
		}
		else
		{
			UnequipWeapon();
		}
	}
	
	private void EquipWeapon(Transform ship)
	{
		GameObject weapon = (GameObject) Object.Instantiate(weaponPrefab, ship.position, weaponPrefab.transform.rotation);
		BaseGun gun = weapon.GetComponent<BaseGun>();
		gun.pod = gameObject;
		weapon.transform.parent = ship;
		// The offset is applied in world space after parenting. Both rotations are then reset, and
		// the world-rotation assignment comes last.
		weapon.transform.position += gun.parentingOffset;
		weapon.transform.localRotation = Quaternion.identity;
		weapon.transform.rotation = Quaternion.identity;
		lastInstance = weapon;
	}
	
	private void UnequipWeapon()
	{
		Destroy(lastInstance);
		lastInstance = null;
	}
	
	public override void UpdateMenu(PodMenu menu)
	{
		UpgradeBehavior upgrade = gameObject.GetComponent<UpgradeBehavior>();
		if (upgrade != null)
		{
			menu.AddButton("Upgrade", delegate(GameObject context) {
				upgrade.Upgrade();
				menu.Close();
			});
		}
		menu.AddButton("Arm / Disarm", delegate(GameObject context) {
			Toggle();
			menu.Close();
		});
		base.UpdateMenu(menu);
	}
	
}
