/*
 * Escortee that fires every BaseGun in its children whenever the player's controller raises
 * OnFire. It subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class WingmanBehavior : EscorteeBehavior
{
	private PlayerController _playerRef;

	// Use this for initialization
	public override void Start () 
	{
		base.Start ();
		
		_playerRef = GameController.Instance.playerReference.GetComponent<PlayerController>();
		// The player reference must carry a PlayerController. OnDestroy removes this handler.
		_playerRef.OnFire += TugFired;
	}
	
	// Update is called once per frame
	public override void Update () 
	{
		base.Update ();
	}
	
	public void TugFired(object context)
	{
		this.Fire();
	}
	
	public void Fire()
	{
		// Fire all guns
		
		BaseGun[] guns = gameObject.GetComponentsInChildren<BaseGun>();
		foreach (BaseGun gun in guns)
		{
			gun.Fire();
		}
		
	}
	
	void OnDestroy()
	{
		if (_playerRef != null)
			_playerRef.OnFire -= TugFired;
	}
}
