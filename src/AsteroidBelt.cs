/*
 * Scatters randomly chosen, tinted and scaled prefab instances around a ring when the scene
 * starts. Simulate spaces points evenly on a circle of the given radius, then places several
 * asteroids in a random box around each point, parented to this object. RandomPrefab makes each
 * instance with a random material, colour and specular tint.
 */
using UnityEngine;
using Velrano;
using System.Collections.Generic;

public class AsteroidBelt : MonoBehaviour {
	public List<GameObject> prefabs;
	public List<Material> materials;
	public List<Color> colors;
	public float radius;
	public int amount;
	public float unitSize = 10f;
	public int revolutions = 5;

	// Use this for initialization
	void Start () {
		Simulate();
	}

	public void Simulate()
	{
		// Integer division sets the number of circle points: amount 100 and revolutions 5 give 20
		// points of 5 asteroids each, while amount 102 still gives 20 points and the remainder is
		// dropped.
		Vector2[] ends = Helper.GenerateCircle(radius, 0, 360f, amount/revolutions);
		foreach (Vector2 point in ends)
		{
			for (int i = 0; i < revolutions; ++i)
			{
				// The box half-width is unitSize * revolutions, e.g. 10 * 5 = 50. It is centred on
				// the circle point in X and Z, because the circle's y becomes world Z, and on zero
				// in height.
				Vector3 position = new Vector3(Random.Range(point.x - (unitSize * revolutions), point.x + (unitSize * revolutions)), 
												Random.Range(-1 * (unitSize * revolutions), unitSize * revolutions), 
												Random.Range(point.y - (unitSize * revolutions), point.y + (unitSize * revolutions)));

				GameObject asteroid = RandomPrefab();
				asteroid.transform.parent = transform;
				asteroid.transform.localPosition = position;
				
				// A shared base scale from 0 to 1, plus up to 0.1 more per axis, keeps each
				// asteroid roughly even in shape but slightly uneven.
				float scale = Random.Range(0f,1f);
				asteroid.transform.localScale = new Vector3(scale + Random.Range(0f,.1f), scale + Random.Range(0f,.1f),scale + Random.Range(0f,.1f));
			}
		}
	}


	GameObject RandomPrefab()
	{

		GameObject prefab = prefabs[(Random.Range(0,prefabs.Count))];
		Material material = materials[(Random.Range(0,materials.Count))];
		Color color = colors[(Random.Range(0,colors.Count))];
		
		GameObject item = (GameObject)GameObject.Instantiate(prefab, transform.position, Quaternion.identity);
		item.GetComponentInChildren<MeshRenderer>().material = material;
		item.GetComponentInChildren<MeshRenderer>().material.color = color;
		item.GetComponentInChildren<MeshRenderer>().material.SetColor("_SpecColor", new Color(Random.Range(.5f, .6f),Random.Range(.5f, .6f),Random.Range(.5f, .6f),1));

		return item;
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnDrawGizmos()
	{
		// Resizes the BoxCollider whenever gizmos are drawn so it stays one unit tall and spans
		// the belt's full diameter.
		gameObject.GetComponent<BoxCollider>().size = new Vector3(radius * 2, 1, radius * 2);
	}
}
