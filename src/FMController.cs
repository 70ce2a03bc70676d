/*
 * Central event hub: a lazily created singleton where scripts subscribe to C# events, and where
 * they call the matching On... methods to raise them with the sending GameObject and any
 * event-specific data. Each raiser checks for subscribers before invoking, so raising an event
 * nobody listens to does nothing; some also drop null senders or filter by tag. Broadcast turns an
 * Events value into a call to one of the single-argument raisers. Handlers run synchronously in
 * the caller's frame, in the order they were added.
 */
using UnityEngine;

public class FMController : MonoBehaviour {
	/// <summary>
	/// Keys for Broadcast. Only some values have a case there; the rest, including every value
	/// whose event carries more than a sender, fall to the default branch and are only logged.
	/// Names don't always match the raised event: DidReverseThrustEmit raises ReverseThrustEmitting
	/// and WillDestroyMote calls OnDestroyMote.
	/// </summary>
	public enum Events {
		OnAlert,
		OnDamage,
		OnStart,
		OnCollision,
		WillFireBallisticWeapon,
		DidFireBallisticWeapon,
		WillFireEnergyWeapon,
		DidFireEnergyWeapon,
		TuggablePopped,
		OnSerializeAll,
		OnTractorBeam,
		OnMineralDetected,
		DebrisDestroyed,
		EnemyDestroyed,
		EnergyOrbDetected,
		SceneExitReached,
		PodClicked,
		MoteTriggered,
		MoteScrubberEntered,
		MoteScrubberExited,
		WillDestroyMote,
		DidHitBarrier,
		WillChangeGear,
		DidChangeGear,
		DidReverseThrustEmit,
		DidPostChar,
		SplitterDidFire,
		DoorOpenDidFire,
		TugConnected,
		TugDisconnected,
		TugTransferringStarted,
		TugTransferringStopped,
		TugTransferSuccessful,
		TugTransferFailed,
		TugEnteredSpotlightCone,
		TugExitedSpotlightCone,
		LevelLoadStarted,
		UpActionInvoked,
		DownActionInvoked,
		UpActionTerminated,
		DownActionTerminated,
		TugSetTarget,
		TugLostTarget,
		NoiseAnimatorDidPost,
		NoiseAnimatorDidAnimate,
		ActionWillFire,
		TugEnteredCinemaZone,
		TugExitedCinemaZone,
		TextItemWillIn,
		TextItemDidIn,
		TextItemWillOut,
		TextItemDidOut
	}

	void Start () {
		

	}

	void Update () {

	}

	/// <summary>
	/// instance is shared by every caller through Instance, and container keeps the GameObject that
	/// carries it.
	/// </summary>
	private static FMController instance;
	private static GameObject container;

	public static FMController Instance
	{
		get
		{
			// The !instance test uses Unity's overloaded bool, which is also false for a destroyed
			// component, so a destroyed hub is replaced on the next access. The new hub starts
			// with no subscribers, so handlers added to the old one are not carried over. An
			// FMController placed in a scene or added any other way is never stored here, so
			// Instance does not return it.
			if(!instance)
			{
				container = new GameObject();
				container.name = "FM";
				instance = container.AddComponent<FMController>();
			}

			return instance;
		}
	}

	// event delegate types
	public delegate void EventHandler(GameObject sender);
	/// <summary>
	/// Takes the Collision alone, with no sender; only DidHitBarrier uses it.
	/// </summary>
	public delegate void BarrierCollisionHandler(Collision collision);
	public delegate void CollisionHandler(GameObject sender, Collision c);
	public delegate void DoorStatusEventHandler(GameObject sender, float magnitude);
	public delegate void TractorBeamHandler(GameObject ship, GameObject tuggable);
	public delegate void WeaponHitHandler(GameObject sender, RaycastHit hitData);
	public delegate void MineralDetectedHandler(GameObject sender, 
	                                            GameObject collidedWithObject);
	public delegate void EnergyOrbDetectedHandler(GameObject sender, 
	                                              GameObject collidedWithObject);
	/// <summary>
	/// These three have the same shape as EventHandler but are distinct types: one method fits any
	/// of them, yet a delegate of one type can't be assigned to a variable of another.
	/// </summary>
	public delegate void DebrisDestroyedHandler(GameObject sender);
	public delegate void EnemyDestroyedHandler(GameObject sender);
	public delegate void SceneExitReachedHandler(GameObject sender);
	public delegate void GearChangeHandler(GameObject sender, int gear);
	public delegate void DidPostCharacterHandler(GameObject sender, string character);
	public delegate void DoorOpenHandler(GameObject sender, string openType);
	/// <summary>
	/// LevelLoadStarted and LevelLoaded share this type, and both raisers pass tug and spawnPointId
	/// through unchanged.
	/// </summary>
	public delegate void LevelLoadHandler(GameObject sender, GameObject tug, int spawnPointId);


	// control events
	public event EventHandler Alerted;
	/// <summary>
	/// Because these are events, other classes can only add or remove handlers; raising goes
	/// through the On... methods below.
	/// </summary>
	public event EventHandler Started;
	public event CollisionHandler Collided;
	public event EventHandler Damaged;
	public event EventHandler WillFireBallisticWeapon;
	public event EventHandler DidFireBallisticWeapon;
	public event EventHandler WillFireEnergyWeapon;
	public event EventHandler DidFireEnergyWeapon;
	public event EventHandler TuggablePopped;
	public event EventHandler SerializeAll;
	public event EventHandler SceneExitReached;
	public event EventHandler PushButtonSwitchedBack;
	public event EventHandler MoteTriggered;
	public event EventHandler WillDestroyMote;
	public event EventHandler MoteScrubberPowerUp;
	public event EventHandler MoteScrubberPowerDown;
	public event EventHandler MoteScrubberEntered;
	public event EventHandler MoteScrubberExited;
	public event EventHandler MoteScrubberKillsMotes;
	public event BarrierCollisionHandler DidHitBarrier;
	public event EventHandler ShieldUp;
	public event EventHandler ShieldDown;
	public event EventHandler ShieldFaceRendered;
	public event EventHandler ShieldFaceErased;
	public event EventHandler ShieldDamaged;
	public event EventHandler MineralDropOpen;
	public event EventHandler MineralDropClose;
	public event EventHandler ReverseThrustEmitting;
	public event EventHandler TugConnected;
	public event EventHandler TugDisconnected;
	public event EventHandler TugTransferringStarted;
	public event EventHandler TugTransferringStopped;
	public event EventHandler TugTransferSuccessful;
	public event EventHandler TugTransferFailed;
	public event EventHandler TugEnteredSpotlightCone;
	public event EventHandler TugExitedSpotlightCone;
	public event EventHandler UpActionInvoked;
	public event EventHandler DownActionInvoked;
	public event EventHandler UpActionTerminated;
	public event EventHandler DownActionTerminated;
	public event EventHandler TugSetTarget;
	public event EventHandler TugLostTarget;
	public event EventHandler NoiseAnimatorDidPost;
	public event EventHandler NoiseAnimatorDidAnimate;
	public event EventHandler TextItemWillIn;
	public event EventHandler TextItemDidIn;
	public event EventHandler TextItemWillOut;
	public event EventHandler TextItemDidOut;

	// more control events
	public event TractorBeamHandler TractorBeamFired;
	/// <summary>
	/// Most of these carry data beyond the sender, which Broadcast can't supply, so they can be
	/// raised only by calling their own On... method.
	/// </summary>
	public event WeaponHitHandler WeaponHit;
	public event MineralDetectedHandler MineralDetected;
	public event EnergyOrbDetectedHandler EnergyOrbDetected;
	public event DebrisDestroyedHandler DebrisDestroyed;
	public event EnemyDestroyedHandler EnemyDestroyed;
	public event GearChangeHandler GearWillChange;
	public event GearChangeHandler GearDidChange;
	public event DidPostCharacterHandler DidPostChar;
	public event DoorOpenHandler DoorDidOpen;
	public event EventHandler SplitterDidFire;	
	public event LevelLoadHandler LevelLoadStarted;
	public event LevelLoadHandler LevelLoaded;
	
	// slightly more specialized events
	public delegate void CinemaZoneEventHandler(GameObject sender, 
	                                            Collider collider);
	public event CinemaZoneEventHandler TugEnteredCinemaZone;
	public event CinemaZoneEventHandler TugExitedCinemaZone;

	public delegate void ActionFireEventHandler(GameObject sender, bool state);
	public event ActionFireEventHandler ActionWillFire;

	public delegate void AnimationSyncPointHandler(GameObject sender, string eventLabel);
	public delegate void AnimationKeyframeHandler(GameObject sender, int keyFrame);
	/// <summary>
	/// AnimationReachedSyncPoint and AnimationReachedKeyframe have no Events value, so only their
	/// raisers below fire them.
	/// </summary>
	public event AnimationSyncPointHandler AnimationReachedSyncPoint;
	public event AnimationKeyframeHandler AnimationReachedKeyframe;

	public delegate void TeleporterEventHandler(GameObject teleporter, GameObject triggerer);
	public event TeleporterEventHandler BeginTeleport;
	public event TeleporterEventHandler EndTeleport;

	/// <summary>
	/// Every raiser follows this pattern: a null event field means no subscribers, and the check
	/// avoids a NullReferenceException. An exception thrown by one handler reaches the caller and
	/// stops the handlers after it.
	/// </summary>
	public void OnAlert(GameObject sender) {
		if (Alerted != null) Alerted(sender);
	}
	public void OnStart(GameObject sender) {
		if (Started != null) Started(sender);
	}

	public void OnCollision(GameObject sender, Collision c) {
		if (Collided != null) Collided(sender, c);
	}
	
	public void OnDamage(GameObject sender) {
		if (Damaged != null) Damaged(sender);
	}
	
	public void OnWillFireBallisticWeapon(GameObject sender) {
		if (WillFireBallisticWeapon != null) WillFireBallisticWeapon(sender);
	}
	public void OnWillFireEnergyWeapon(GameObject sender) {
		if (WillFireEnergyWeapon != null) WillFireEnergyWeapon(sender);
	}

	public void OnDidFireBallisticWeapon(GameObject sender) {
		if (DidFireBallisticWeapon != null) DidFireBallisticWeapon(sender);
	}
	
	public void OnDidFireEnergyWeapon(GameObject sender) {
		if (DidFireEnergyWeapon != null) DidFireEnergyWeapon(sender);
	}
	public void OnTuggablePopped(GameObject train) {
		if (TuggablePopped != null) TuggablePopped(train);
	}
	public void OnSerializeAll(GameObject sender) {
		if (SerializeAll != null) SerializeAll(sender);
	}
	public void OnTractorBeam(GameObject ship, GameObject tuggable) {
		if (TractorBeamFired != null) TractorBeamFired(ship, tuggable);
	}
	public void OnWeaponHit(GameObject sender, RaycastHit hitData) {
		if (WeaponHit != null) WeaponHit(sender, hitData);
	}
	public void OnMineralDetected(GameObject sender, GameObject collidedWithObject) {
		if (MineralDetected != null) MineralDetected(sender, collidedWithObject);
	}
	public void OnEnergyOrbDetected(GameObject sender, GameObject collidedWithObject) {
		if (EnergyOrbDetected != null) EnergyOrbDetected(sender, collidedWithObject);
	}
	public void OnDebrisDestroyed(GameObject sender) {
		if (DebrisDestroyed != null) DebrisDestroyed(sender);
	}
	public void OnEnemyDestroyed(GameObject sender) {
		// Also drops a null sender, so EnemyDestroyed subscribers never receive null. With Unity's
		// overloaded ==, a destroyed GameObject counts as null here too.
		if (EnemyDestroyed != null && sender != null) EnemyDestroyed(sender);
	}
	public void OnSceneExitReached(GameObject sender) {
		// Fires only for a sender tagged Player; any other sender is ignored silently. When there
		// are subscribers, sender is dereferenced, so it must not be null then. The log line is
		// written on each raise that passes the test.
		if (SceneExitReached != null && sender.transform.tag == "Player") {
			Debug.Log ("Subscribe to SceneExitReached to end this level.");
			SceneExitReached(sender);
		}
	}
	public void OnPushButtonSwitchedBack(GameObject sender) {
		// Like OnEnemyDestroyed, this drops null or destroyed senders.
		if (PushButtonSwitchedBack != null && sender != null)
			PushButtonSwitchedBack(sender);
	}
	public void OnMoteTriggered(GameObject sender) {
		if (MoteTriggered != null) MoteTriggered(sender);
	}
	public void OnMoteScrubberPowerUp(GameObject sender) {
		if (MoteScrubberPowerUp != null) MoteScrubberPowerUp(sender);
	}
	public void OnMoteScrubberPowerDown(GameObject sender) {
		if (MoteScrubberPowerDown != null) MoteScrubberPowerDown(sender);
	}
	public void OnMoteScrubberEntered(GameObject sender) {
		if (MoteScrubberEntered != null) MoteScrubberEntered(sender);
	}
	public void OnMoteScrubberExited(GameObject sender) {
		if (MoteScrubberExited != null) MoteScrubberExited(sender);
	}
	public void OnMoteScrubberKillsMotes(GameObject sender) {
		if (MoteScrubberKillsMotes != null) MoteScrubberKillsMotes(sender);
	}
	/// <summary>
	/// The method name differs from the event: this raises WillDestroyMote, and Broadcast maps
	/// Events.WillDestroyMote here.
	/// </summary>
	public void OnDestroyMote(GameObject sender) {
		if (WillDestroyMote != null) WillDestroyMote(sender);
	}
	/// <summary>
	/// Takes a Collision instead of a GameObject, so Broadcast can't reach it and
	/// Events.DidHitBarrier falls to the default branch.
	/// </summary>
	public void OnDidHitBarrier(Collision sender) {
		if (DidHitBarrier != null) DidHitBarrier(sender);
	}
	public void OnShieldUp(GameObject sender) {
		if (ShieldUp != null) ShieldUp(sender);
	}
	public void OnShieldDown(GameObject sender) {
		if (ShieldDown != null) ShieldDown(sender);
	}
	public void OnShieldFaceRendered(GameObject sender) {
		if (ShieldFaceRendered != null) ShieldFaceRendered(sender);
	}
	public void OnShieldFaceErased(GameObject sender) {
		if (ShieldFaceErased != null) ShieldFaceErased(sender);
	}
	public void OnShieldDamaged(GameObject sender) {
		if (ShieldDamaged != null) ShieldDamaged(sender);
	}
	public void OnMineralDropOpen(GameObject sender) {
		if (MineralDropOpen != null) MineralDropOpen(sender);
	}
	public void OnMineralDropClose(GameObject sender) {
		if (MineralDropClose != null) MineralDropClose(sender);
	}
	public void OnGearWillChange(GameObject sender, int gear) {
		if (GearWillChange != null) GearWillChange(sender, gear);
	}
	public void OnGearDidChange(GameObject sender, int gear) {
		if (GearDidChange != null) GearDidChange(sender, gear);
	}
	/// <summary>
	/// Broadcast reaches this through Events.DidReverseThrustEmit.
	/// </summary>
	public void OnReverseThrustEmitting(GameObject sender) {
		if (ReverseThrustEmitting != null) ReverseThrustEmitting(sender);
	}
	public void OnDidPostChar(GameObject sender, string character) {
		if (DidPostChar != null) DidPostChar(sender, character);
	}
	public void OnSplitterDidFire(GameObject sender) {
		if (SplitterDidFire != null) SplitterDidFire(sender);
	}
	public void OnDoorDidOpen(GameObject sender, string openType) {
		if (DoorDidOpen != null) DoorDidOpen(sender, openType);
	}
	public void OnTugConnected(GameObject sender) {
		if (TugConnected != null) TugConnected(sender);
	}
	public void OnTugDisconnected(GameObject sender) {
		if (TugDisconnected != null) TugDisconnected(sender);
	}
	public void OnTugTransferringStarted(GameObject sender) {
		if (TugTransferringStarted != null) TugTransferringStarted(sender);
	}
	public void OnTugTransferringStopped(GameObject sender) {
		if (TugTransferringStopped != null) TugTransferringStopped(sender);
	}
	public void OnTugTransferSuccessful(GameObject sender) {
		if (TugTransferSuccessful != null) TugTransferSuccessful(sender);
	}
	public void OnTugTransferFailed(GameObject sender) {
		if (TugTransferFailed != null) TugTransferFailed(sender);
	}
	public void OnTugEnteredSpotlightCone(GameObject sender) {
		if (TugEnteredSpotlightCone != null) TugEnteredSpotlightCone(sender);
	}
	public void OnTugExitedSpotlightCone(GameObject sender) {
		if (TugExitedSpotlightCone != null) TugExitedSpotlightCone(sender);
	}
	public void OnLevelLoadStarted(GameObject sender, GameObject tug, int spawnPointId) {
		if (LevelLoadStarted != null) LevelLoadStarted(sender, tug, spawnPointId);
	}
	public void OnLevelLoaded(GameObject sender, GameObject tug, int spawnPointId) {
		if (LevelLoaded != null) LevelLoaded(sender, tug, spawnPointId);
	}

	/// <summary>
	/// From here to OnNoiseAnimatorDidAnimate, the sender is tested first, so a null or destroyed
	/// sender is dropped even when handlers exist.
	/// </summary>
	public void OnUpActionInvoked(GameObject sender) {
		if (sender != null && UpActionInvoked != null) UpActionInvoked(sender);
	}
	public void OnUpActionTerminated(GameObject sender) {
		if (sender != null && UpActionTerminated != null) UpActionTerminated(sender);
	}
	public void OnDownActionInvoked(GameObject sender) {
		if (sender != null && DownActionInvoked != null) DownActionInvoked(sender);
	}
	public void OnDownActionTerminated(GameObject sender) {
		if (sender != null && DownActionTerminated != null) DownActionTerminated(sender);
	}
	public void OnTugSetTarget(GameObject sender) {
		if (sender != null && TugSetTarget != null) TugSetTarget(sender);
	}
	public void OnTugLostTarget(GameObject sender) {
		if (sender != null && TugLostTarget != null) TugLostTarget(sender);
	}
	public void OnNoiseAnimatorDidPost(GameObject sender) {
		if (sender != null && NoiseAnimatorDidPost != null) NoiseAnimatorDidPost(sender);
	}
	public void OnNoiseAnimatorDidAnimate(GameObject sender) {
		if (sender != null && NoiseAnimatorDidAnimate != null) NoiseAnimatorDidAnimate(sender);
	}
	/// <summary>
	/// Unlike the group above, these two forward the sender without a null check.
	/// </summary>
	public void OnAnimationReachedSyncPoint(GameObject sender, string label) {
		if (AnimationReachedSyncPoint != null) AnimationReachedSyncPoint(sender, label);
	}
	public void OnAnimationReachedKeyframe(GameObject sender, int kf) {
		if (AnimationReachedKeyframe != null) AnimationReachedKeyframe(sender, kf);
	}
	
	public void OnTugEnteredCinemaZone(GameObject sender, Collider collider)
	{
		if (TugEnteredCinemaZone != null) TugEnteredCinemaZone(sender, collider);
	}
	
	public void OnTugExitedCinemaZone(GameObject sender, Collider collider)
	{
		if (TugExitedCinemaZone != null) TugExitedCinemaZone(sender, collider);
	}

	/// <summary>
	/// The bool is forwarded unchanged. Broadcast can't supply it, so Events.ActionWillFire falls
	/// to the default branch.
	/// </summary>
	public void OnActionWillFire(GameObject sender, bool state)
	{
		if (ActionWillFire != null) ActionWillFire(sender, state);
	}

	/// <summary>
	/// Teleport events have no Events value, so only these two methods raise them.
	/// </summary>
	public void OnBeginTeleport(GameObject teleporter, GameObject triggerer)
	{
		if(BeginTeleport != null) BeginTeleport(teleporter, triggerer);
	}
	
	public void OnEndTeleport(GameObject teleporter, GameObject triggerer)
	{
		if(EndTeleport != null) EndTeleport(teleporter, triggerer);
	}
	

	/// <summary>
	/// These four have Events values but no Broadcast case, so Broadcast logs them instead of
	/// calling these methods.
	/// </summary>
	public void OnTextItemWillIn(GameObject sender) 
	{ if (TextItemWillIn != null) TextItemWillIn(sender); }
	public void OnTextItemDidIn(GameObject sender) 
	{ if (TextItemDidIn != null) TextItemDidIn(sender); }
	public void OnTextItemWillOut(GameObject sender) 
	{ if (TextItemWillOut != null) TextItemWillOut(sender); }
	public void OnTextItemDidOut(GameObject sender) 
	{ if (TextItemDidOut != null) TextItemDidOut(sender); }

	/// <summary>
	/// Each case calls the raiser of the same meaning and so keeps that raiser's guards, such as
	/// the null-sender checks and the Player tag filter. For example,
	/// Broadcast(Events.DidReverseThrustEmit, tug) calls OnReverseThrustEmitting(tug), which
	/// invokes the ReverseThrustEmitting handlers. Exactly one branch runs per call.
	/// </summary>
	public void Broadcast(Events e, GameObject sender) {
		switch (e) {
		case Events.OnAlert: OnAlert(sender); break;
		case Events.OnStart: OnStart(sender); break;
		case Events.OnDamage: OnDamage(sender); break;
		case Events.WillFireBallisticWeapon: OnWillFireBallisticWeapon(sender); break;
		case Events.DidFireBallisticWeapon: OnDidFireBallisticWeapon(sender); break;
		case Events.WillFireEnergyWeapon: OnWillFireEnergyWeapon(sender); break;
		case Events.DidFireEnergyWeapon: OnDidFireEnergyWeapon(sender); break;
		case Events.TuggablePopped: OnTuggablePopped(sender); break;
		case Events.OnSerializeAll: OnSerializeAll(sender); break;
		case Events.DebrisDestroyed: OnDebrisDestroyed(sender); break;
		case Events.EnemyDestroyed: OnEnemyDestroyed(sender); break;
		case Events.SceneExitReached: OnSceneExitReached(sender); break;
		case Events.WillDestroyMote: OnDestroyMote(sender); break;
		case Events.MoteTriggered: OnMoteTriggered(sender); break;
		case Events.DidReverseThrustEmit: OnReverseThrustEmitting(sender); break;
		case Events.SplitterDidFire: OnSplitterDidFire(sender); break;
		case Events.TugConnected: OnTugConnected(sender); break;
		case Events.TugDisconnected: OnTugDisconnected(sender); break;
		case Events.TugTransferringStarted: OnTugTransferringStarted(sender); break;
		case Events.TugTransferringStopped: OnTugTransferringStopped(sender); break;
		case Events.TugTransferSuccessful: OnTugTransferSuccessful(sender); break;
		case Events.TugTransferFailed: OnTugTransferFailed(sender); break;
		case Events.TugEnteredSpotlightCone: OnTugEnteredSpotlightCone(sender); break;
		case Events.TugExitedSpotlightCone: OnTugExitedSpotlightCone(sender); break;
		case Events.UpActionInvoked: OnUpActionInvoked(sender); break;
		case Events.UpActionTerminated: OnUpActionTerminated(sender); break;
		case Events.DownActionInvoked: OnDownActionInvoked(sender); break;
		case Events.DownActionTerminated: OnDownActionTerminated(sender); break;
		case Events.TugSetTarget: OnTugSetTarget(sender); break;
		case Events.TugLostTarget: OnTugLostTarget(sender); break;
		case Events.NoiseAnimatorDidPost: OnNoiseAnimatorDidPost(sender); break;
		case Events.NoiseAnimatorDidAnimate: OnNoiseAnimatorDidAnimate(sender); break;
		// Every value without a case above ends up here, among them OnCollision, OnTractorBeam,
		// OnMineralDetected, PodClicked, the gear, cinema-zone, level-load and text-item values.
		// Nothing is raised for them; only this line is logged, so those events fire only when
		// their On... methods are called directly.
		default: Debug.Log("Event " + e.ToString() + " not handled in FMController.Broadcast"); break;
		}
	}	
}
