/*
 * A collectible drop that awards its money and astronauts when the player ship or one of its train
 * pods touches it. Left alone, it expires after a random lifespan and reports its astronauts as
 * suffocated. Both paths end in RemoveFromPlay.
 */
using UnityEngine;

public class PointDropBehavior : MonoBehaviour {
	
	public int money = 1;
	public int astronautCount = 0;
	
	public float lifespan;
	public float minLifespan;
	public float maxLifespan;
	
	
	public virtual void Start ()
	{
		// A negative inspector lifespan marks a drop that never expires; otherwise the value is
		// replaced by a roll between minLifespan and maxLifespan.
		if (lifespan >= 0f)
			lifespan = Random.Range(minLifespan, maxLifespan);
		else
			lifespan = float.MaxValue;
	}

	public virtual void Update ()
	{
		lifespan -= Time.deltaTime;
		// Subtracting a frame's deltaTime from float.MaxValue rounds back to float.MaxValue, so a
		// drop that never expires keeps failing this check.
		if (lifespan != float.MaxValue)
		{
			if (lifespan <= 0)
			{
				GameController.Instance.UpdateAstronautsSuffocated(astronautCount);
				RemoveFromPlay();
			}
		}
	}
	
	public virtual void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.tag == "Player" || IsInPlayerTrain(c.gameObject))
		{
			AddPoints();
		}
	}
	
	public virtual void OnCollisionEnter (Collision c)
	{
		if (c.gameObject.tag == "Player" || IsInPlayerTrain(c.gameObject))
		{
			AddPoints();
		}
	}
	
	public virtual void AddPoints ()
	{
		GameController.Instance.money += money;
		GameController.Instance.UpdateAstronautCount(astronautCount);
		GameController.Instance.UpdateCoins(money);
		RemoveFromPlay();
	}
	
	protected bool IsInPlayerTrain(GameObject obj)
	{
		bool inTrain = false;
		TrainMarker[] markers = obj.GetComponents<TrainMarker>();
		foreach (TrainMarker m in markers)
		{
			if (m.ship.tag == "Player")
			{
				inTrain = true;
				break;
			}
		}
		return inTrain;
	}
	
	public virtual void RemoveFromPlay ()
	{
		DamageableBehavior d = gameObject.GetComponent<DamageableBehavior>();
		// A drop with a health component is killed through that component rather than destroyed
		// here.
		if (d != null)
		{
			d.currentHealth = 0f;
			d.IsDead = true;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
}
