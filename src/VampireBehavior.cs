/*
 * Drains shields and health from a target at a fixed interval while the target is inside
 * drainRadius. It shows a LeechBeam toward the target within twice that range. Start picks a
 * target by tag or falls back to the player reference. Update restarts a tag search whenever the
 * target is missing.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Enemies/Vampire Behavior")]
public class VampireBehavior : MonoBehaviour
{
	public GameObject target;
	public float shieldDrain = 1f;
	public float healthDrain = 1f;
	
	public float drainRadius = 20f;
	/// <summary>
	/// Seconds between drains. _counter keeps growing while the target is out of range, so a target
	/// that enters range is drained at once.
	/// </summary>
	public float drainRate = 1f;
	/// <summary>
	/// Share of the drained amounts credited to this object when doAbsorb is set. The full
	/// shieldDrain is credited even if the victim had fewer shields.
	/// </summary>
	public float absorbPercent = 1f;
	public bool doAbsorb = false;
	public float _beamWidth = 2f;
	
	public string targetTag;
	public bool defaultToPlayer = true;
	public float targetFindRadius = 100f;
	
	private DamageableBehavior _damageableRef;
	private float _counter = 0;
	
	private LeechBeam _leech;
	
	/// <summary>
	/// Set while FindNewTargetByTag runs, so Update does not start searches on top of each other.
	/// </summary>
	private bool _isFinding;
	
	// Use this for initialization
	void Start ()
	{
		_damageableRef = this.gameObject.GetComponent<DamageableBehavior>();
		
		if ( target == null)
		{
			if (!string.IsNullOrEmpty(targetTag))
			{
				target = Velrano.Helper.FindNewTarget(transform.position, targetTag, targetFindRadius);
			}
			else if ( target == null && defaultToPlayer)
			{
				target = GameController.Instance.playerReference;
			}
		}
		
		// A LeechBeam child is required, and this transform becomes its source.
		_leech = GetComponentInChildren<LeechBeam>();
		_leech.source = transform;
	}
	
	private IEnumerator FindNewTargetByTag(float delay)
	{
		while (target == null)
		{
			_isFinding = true;
			target = Velrano.Helper.FindNewTarget(transform.position, targetTag, targetFindRadius);
			
			yield return new WaitForSeconds(delay);
		}
		
		_isFinding = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_counter += Time.deltaTime;
		
		if ( target == null)
		{
			if (targetTag != null && !_isFinding)
			{
				// Keeps searching every 0.7 seconds until a target appears.
				StartCoroutine( FindNewTargetByTag(0.7f) );
			}
			
			// StartCoroutine runs the first search at once, so a target found there is used this
			// same frame. Otherwise the beam is cleared and nothing is drained.
			if ( target == null)
			{
				_leech.target = null;
				return;
			}
		}
		
		// visuals
		float distance = Vector3.Distance( gameObject.transform.position, target.transform.position );
		
		if(  distance <= 2 * drainRadius )
		{
			_leech.target = target.transform;
			// The beam widens as the target gets closer. With drainRadius 20 and _beamWidth 2, a
			// distance of 40 gives a width of 2 and a distance of 10 gives 8.
			_leech.beamWidth = (2 * drainRadius) / distance * _beamWidth;
		}
		else
			_leech.target = null;
		
		// Drains at most once per drainRate seconds, only inside drainRadius, then resets the
		// timer.
		if ( distance <= drainRadius && _counter >= drainRate)
		{
			Suck( target );
			_counter = 0;	
		}
	}
	
	public void Suck( GameObject victim )
	{
		// get victim's damageable
		DamageableBehavior vDmg = victim.GetComponent<DamageableBehavior>();
		
		if (vDmg != null)
		{
			// Shields fall by shieldDrain but not below zero, so 0.5 shields with a drain of 1
			// become 0. Shield damage is shown only if the victim had shields.
			float shields = vDmg.currentShields - (shieldDrain);
			shields = shields < 0 ? 0 : shields;
			if (vDmg.currentShields == 0)
			{
			}
			else
			{
				vDmg.currentShields = shields;
				vDmg.ShowShieldDamage();
			}
			
			// HP suck
			float health = vDmg.currentHealth - (healthDrain);
			vDmg.currentHealth = health;
			
			if (_damageableRef != null && doAbsorb)
			{
				_damageableRef.currentShields += (shieldDrain * absorbPercent);
				_damageableRef.currentHealth += (healthDrain * absorbPercent);
			}
		}
	}
	
	/// <summary>
	/// TentacleEnemyBehavior.Disconnect calls this before removing the component.
	/// </summary>
	public void Shutdown()
	{
		_leech.target = null;
	}
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.black;
		Gizmos.DrawWireSphere( transform.position, drainRadius );
		if (targetTag != null)
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere( transform.position, targetFindRadius );
		}
	}
}
