/*
 * Base behaviour for pods. It tracks the crew in astronautCount, up to maxCapacity. When the pod
 * joins or leaves a train, it adds or removes its money and its pod count in GameController. Man
 * and Eject change the crew, then call ManCallback or EjectCallback, the hooks that subclasses
 * override to rescale their abilities from astronautCount. While the pod is in a train, Update
 * keeps a row of crew indicator spheres. DamageableBehavior events drive the damage indicator and
 * the ejection on death. The pedestal methods freeze the pod, make it invulnerable and show a ring
 * around it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;

[AddComponentMenu("Pods/Pod Behavior")]
public class PodBehavior : MonoBehaviour
{
	public int money;
	public int astronautCount;
	public int maxCapacity = 10;
	
	public bool isTuggable = true;
	public bool isCollected = true;
	
	public float astronautDropRate = 0.2f;
	
	public bool inTrain = false;
	public TrainBehavior trainRef;
	public bool onPedestal = false;
	
	public PodDamageIndicator damageIndicator;
	
	GameObject _ring;
	List<GameObject> manIndicators;
	
	Material manText;
	Color emptyColor = new Color(0.3f, 0.3f, 0.3f);
	Color fameColor;
	
	/// <summary>
	/// Indicator layout: x sets the sideways offset, y the height, and z the spacing between slots
	/// along forward.
	/// </summary>
	Vector3 lOffsets = new Vector3( 7.0f, 5.0f, -3.0f );
	Vector3 mOffsets = new Vector3( -7.0f, 5.0f, -3.0f );
	
	public virtual void Start()
	{
		// Spawned as a child at the pod's centre; HandleDamage sets its amount.
		GameObject pdi = Instantiate( Resources.Load("Prefabs/Particles/PodDamageIndicator_Prefab") ) as GameObject;
		pdi.transform.parent = transform;
		pdi.transform.localPosition = Vector3.zero;
		damageIndicator = pdi.GetComponent<PodDamageIndicator>();
		
		// A DamageableBehavior must be on this object; its events feed HandleDeath and
		// HandleDamage.
		DamageableBehavior d = GetComponent<DamageableBehavior>();
		d.deathHandler += HandleDeath;
		d.damageHandler += HandleDamage;
		
		// A pod marked onPedestal in the inspector is frozen and ringed as soon as it starts.
		if( onPedestal ) PutOnPedestal();
	}
	public virtual void Update()
	{
		UpdatePodIndicators();
	}
	
	public virtual void AddedToTrain( TrainBehavior train )
	{
		// Adding the pod again to the same train returns here, so its money and pod count are not
		// added twice.
		if( inTrain && trainRef == train ) return;
		
		inTrain = true;
		trainRef = train;
		GameController.Instance.money += money;
		GameController.Instance.podMoneyAdded += money;
		GameController.Instance.UpdatePodCount( 1 );
		GameController.Instance.uiOverlayReference.GeneratePodDot( transform.position, true );
	}
	public virtual void RemovedFromTrain( TrainBehavior train )
	{
		// Takes back the money and the pod count that AddedToTrain added.
		inTrain = false;
		trainRef = null;
		GameController.Instance.money -= money;
		GameController.Instance.podMoneyAdded -= money;
		GameController.Instance.UpdatePodCount( -1 );
		GameController.Instance.uiOverlayReference.GeneratePodDot( transform.position, false );
	}
	
	public virtual void Toggle()
	{
		Debug.Log("pod toggled");
	}
	
	public virtual void Man( int count )
	{
		// must get the color because popup and overlay color aren't guaranteed to sync up perfectly
		if( GameController.Instance.uiOverlayReference != null )
			fameColor = GameController.Instance.uiOverlayReference.fameColor;
		
		// add astronaut
		astronautCount += count;
		
		// The colours are refreshed before the callback, and the callback sees the new
		// astronautCount.
		UpdateManIndicatorColor();
		ManCallback( count );
	}
	
	public virtual void Eject( int count )
	{
		// calculate eject distance
		float radius = 10.0f;
		MeshFilter m = gameObject.GetComponent<MeshFilter>();
		
		if( m != null )
		{
			// larger of x/z plus padding
			radius = m.mesh.bounds.extents.x > m.mesh.bounds.extents.z ? m.mesh.bounds.extents.x : m.mesh.bounds.extents.z;
			radius += 2.0f;
		}
		
		for( int i = 0; i < count; i ++ )
		{
			Vector2 circlePoint = Helper.PointOnUnitCircle(0.5f) * radius;
			Vector3 randPos = new Vector3(circlePoint.x, 0.0f, circlePoint.y);
			
			// spawn astronaut, set to not drift.
			GameObject newAstro = Instantiate(Resources.Load("Prefabs/Astronaut-01-A_Prefab"), transform.position + randPos, Quaternion.identity) as GameObject;
			newAstro.GetComponent<AstronautBehavior>().driftToTug = false;
			// get the path for him to run
			newAstro.GetComponent<AstronautBehavior>().offset = newAstro.transform.position + (newAstro.transform.position - transform.position).normalized * 30;
			// Each astronaut spawned is taken off the crew.
			astronautCount --;
		}
		
		UpdateManIndicatorColor();
		EjectCallback( count );
	}
	
	public virtual void UpdateMenu( PodMenu menu )
	{
		if( maxCapacity > 0 ) // crew is possible
		{
			menu.AddButton("Man", delegate( GameObject context ) {
				// Manning needs a free astronaut in the global pool and a free seat. The pool is
				// reduced before Man(1). On either failure the menu stays open.
				if( GameController.Instance.astronautCount > 0 )
				{
					// we can man the pod
					if( astronautCount + 1 <= maxCapacity )
					{
						GameController.Instance.UpdateAstronautCount(-1);
						trainRef.sfx.decrementAstronautSound.Play();
						Man(1);
						menu.Close();
					}
					else
					{
						trainRef.sfx.upgradeFailSound.Play();
						Debug.Log("Pod is full.");
					}
				}
				else
				{
					trainRef.sfx.upgradeFailSound.Play();
					CharacterText.Generate( "MainCharacter", "Hey bub, there's nobody on-board\navailable to man that pod.", 3.0f, string.Empty ).GetComponent<CharacterText>().Register();
				}
			});
			menu.AddButton("Eject", delegate( GameObject context ) {
				if( astronautCount > 0 )
				{
					trainRef.sfx.ejectButtonSound.Play();
					Eject(1);
				}
				else
				{
					CharacterText.Generate( "MainCharacter", "Hey partner, there's nobody on-board that pod.", 3.0f, string.Empty ).GetComponent<CharacterText>().Register();
				}
				
				// Eject closes the menu whether or not anyone was aboard.
				menu.Close();
			});
		}
		
		UpgradeBehavior up = gameObject.GetComponent<UpgradeBehavior>();
		
		if( up != null )
		{
			menu.AddButton("Upgrade", delegate( GameObject context ) {
				// Only Success and FailMoney play a sound; any other result is silent, but the
				// menu still closes.
				switch( up.Upgrade() )
				{
				case UpgradeBehavior.UpgradeResults.Success:
					trainRef.sfx.upgradeSuccessSound.Play();
					break;
				case UpgradeBehavior.UpgradeResults.FailMoney:
					trainRef.sfx.upgradeFailSound.Play();
					break;	
				}
				
				menu.Close ();
			});
		}
		
		// Lays out the menu once every button has been added; subclasses that add buttons after
		// this call it again.
		menu.RedoLayout();
	}
	
	public virtual void ManCallback( int count )
	{
	}
	public virtual void EjectCallback( int count )
	{
	}

	//--------------------------------------
	// OBJECTIVE PODS
	//--------------------------------------
	public virtual void PutOnPedestal()
	{
		// Kinematic, so physics does not move the pod while it sits on the pedestal.
		rigidbody.isKinematic = true;
		
		DamageableBehavior db = gameObject.GetComponent<DamageableBehavior>();
		
		if( db != null )
			db.invulnerable = true;
			
		// The ring is made once and reused on later placements. It is not a child of the pod, so
		// OnDestroy removes it.
		if( _ring == null )
		{
			_ring = Instantiate(Resources.Load("Prefabs/PodRing_Prefab")) as GameObject;
			_ring.name = "PodRing_" + gameObject.name;
		}
		
		Ring r = _ring.GetComponent<Ring>();
		r.target = gameObject;
		r.isActive = true;
		
		onPedestal = true;
	}

	public virtual void RemoveFromPedestal()
	{
		rigidbody.isKinematic = false;
		
		DamageableBehavior d = gameObject.GetComponent<DamageableBehavior>();
		
		if( d != null )
			d.invulnerable = false;
		
		if( _ring != null )
			_ring.GetComponent<Ring>().isActive = false;
		
		onPedestal = false;
	}

	public virtual void OnDestroy()
	{
		Destroy(_ring);
	}

	public void UpdatePodIndicators()
	{
		if( inTrain )
		{
			// lazy instantiation
			if( manIndicators == null )
				manIndicators = new List<GameObject>();
			
			// create new indicator objects
			for( int i = manIndicators.Count; i < maxCapacity; i ++ )
			{
				GameObject prefab;
				prefab = Resources.Load("Prefabs/USphere") as GameObject;
				GameObject man = Instantiate( prefab, transform.localPosition, Quaternion.identity ) as GameObject;
				
				if( manText == null )
					manText = Resources.Load("Materials/CashTextMaterial") as Material;
					
				Color c = i < astronautCount ? fameColor : emptyColor;
				man.transform.localScale = man.transform.localScale * 2.0f;
				man.GetComponentInChildren<MeshRenderer>().material = manText;
				man.GetComponentInChildren<MeshRenderer>().material.SetColor("_Emission", c * 0.5f);
				man.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", c);
				
				int index = i + 1;
				
				// New indicators start one slot further back (index i+1) than their target, so
				// they slide into place.
				man.transform.localPosition += (Vector3.left * mOffsets.x) +
											    (Vector3.forward * (mOffsets.z * index)) +
											    (Vector3.forward * (maxCapacity * (lOffsets.z * -1.0f) * 0.5f)) +
											    (Vector3.up * mOffsets.y);
				
				manIndicators.Add(man);
			}
			
			for( int i = 0; i < manIndicators.Count; i ++ )
			{
				GameObject g = manIndicators[i];
				// lerp them to slide into position
				float lerpAmt = Time.deltaTime * manIndicators.Count / (i+1);
				
				// With maxCapacity 10, slots run from +15 (slot 0) to -12 (slot 9) along forward,
				// 7 units along +x and 5 up.
				Vector3 targetPos = transform.localPosition + (Vector3.left * mOffsets.x) +
															(Vector3.forward * (mOffsets.z * i )) +
															(Vector3.forward * (maxCapacity * (mOffsets.z * -1.0f) * 0.5f)) +
															(Vector3.up * mOffsets.y);
				
				g.transform.localPosition = Vector3.Lerp(g.transform.localPosition, targetPos, lerpAmt);
			}
		}
		else if( manIndicators != null )
		{
			// remove and destroy
			foreach( var g in manIndicators )
				Destroy(g);
			
			// Leaving the train destroys every indicator and drops the list, so rejoining rebuilds
			// them with current colours.
			manIndicators.RemoveRange(0, manIndicators.Count);
			manIndicators = null;
		}
	}
	
	void UpdateManIndicatorColor()
	{
		if( manIndicators == null ) return;
		
		for( int i = 0; i < manIndicators.Count; i ++)
		{
			Color c = i < astronautCount ? fameColor : emptyColor;
			manIndicators[i].GetComponentInChildren<MeshRenderer>().material.SetColor("_Emission", c * 0.5f);
			manIndicators[i].GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", c);
		}
	}
	
	public void HandleDamage( GameObject attacker, float damage )
	{
		DamageableBehavior damageable = GetComponent<DamageableBehavior>();
		
		// Fraction of health lost: health 100 with currentHealth 75 gives 0.25.
		damageIndicator.amount = (damageable.health - damageable.currentHealth) / damageable.health;
	}
	
	public void HandleDeath()
	{
		int killCount = 0;
		// Each crew member is ejected alive with chance astronautDropRate; with 5 crew and a rate
		// of 0.2, about 1 is ejected on average.
		for( int i = 0; i < astronautCount; i ++)
		{
			if( UnityEngine.Random.Range(0.0f, 1.0f) <= astronautDropRate )
				killCount ++;
		}
		
		// Eject lowers astronautCount, so the count reported as killed afterwards is only the crew
		// that was not ejected.
		Eject( killCount );
		
		// update astronaut kills
		GameController.Instance.UpdateAstronautsKilled(astronautCount);
	}
}
