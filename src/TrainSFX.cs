using UnityEngine;

/// <summary>
/// The sounds of a train and of its pod menus, as AudioSources on the train's own object: pods
/// attached, removed or refused in the world, and the menu buttons (adjust, man, eject, upgrade).
/// </summary>
public class TrainSFX : MonoBehaviour
{
	public AudioSource addPodSound;
	public AudioSource removePodSound;
	public AudioSource cannotAttach;
	public AudioSource adjustButtonSound;
	public AudioSource decrementAstronautSound;
	public AudioSource ejectButtonSound;
	public AudioSource upgradeFailSound;
	public AudioSource upgradeSuccessSound;
	
	void Awake()
	{
		AudioUtilities au = AudioUtilities.Instance;
		// Hitching and unhitching happen in the world; the rest answers the pod menu.
		addPodSound = Source("addPod", false, au.EnvironmentGroupVolume);
		removePodSound = Source("removePod", false, au.EnvironmentGroupVolume);
		cannotAttach = Source("cannotAttach", false, au.UIGroupVolume);
		// Loops while the adjust button is held; TrainBehavior stops it on release.
		adjustButtonSound = Source("adjustButton", true, au.UIGroupVolume);
		decrementAstronautSound = Source("decrementAstronaut", false, au.UIGroupVolume);
		ejectButtonSound = Source("ejectButton", false, au.UIGroupVolume);
		upgradeFailSound = Source("upgradeFail", false, au.UIGroupVolume);
		upgradeSuccessSound = Source("upgradeSuccess", false, au.UIGroupVolume);
	}
	
	AudioSource Source(string clip, bool loop, float groupVolume)
	{
		return AudioUtilities.Instance.AddSource(gameObject, "sfx/train/" + clip, loop, groupVolume);
	}
}
