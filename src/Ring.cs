/*
 * Makes a ring follow a target and pulse. On first Update it sizes itself to 110% of the target's
 * largest x or z bound, then eases its mesh scale and position toward the target. Each frame
 * RampAlpha, RampScale and RampColor move the material's tint alpha, texture y-scale and tint
 * colour toward currentAlpha, currentScale and currentColor. The checks after them pick new goals,
 * flipping the tint between tintColorA and tintColorB whenever it gets close to either.
 */
using UnityEngine;

public class Ring : MonoBehaviour 
{	
	public Color tintColorA;
	public Color tintColorB;
	public GameObject target;
	public bool isActive;
	public float tintLerpSpeed = 1F;
	public float scaleLerpSpeed = .5F;
	public float alphaLerpSpeed = 1.25F;
	
	private Color currentColor;
	private float currentAlpha;
	private float currentScale;
	private MeshRenderer mr;
	public float scale;
	
	void Start () 
	{
		mr = gameObject.GetComponentInChildren<MeshRenderer>();
		currentColor = tintColorA;
		currentScale = 1F;
		currentAlpha = 0F;
		mr.material.SetColor("_TintColor", Color.clear);
	}
	
	/// <summary>
	/// Sums the signed channel differences before taking the absolute value, so opposite
	/// differences cancel: (0.5,0,0) against (0,0.5,0) gives 0.
	/// </summary>
	private float ColorDistance(Color a, Color b)
	{
		Color sub = a - b;
		return Mathf.Abs(sub.r + sub.g + sub.b);
	}
	
	private void GetLargestBounds()
	{
		foreach(MeshRenderer obj in target.GetComponentsInChildren<MeshRenderer>())
		{
			if(obj.bounds.size.x > scale)
				scale = obj.bounds.size.x;
			
			if(obj.bounds.size.z > scale)
				scale = obj.bounds.size.z;
		}
		
		// Adds a 10% margin, e.g. largest bound 10 gives scale 11; with no renderers scale stays 0
		// and is recomputed every frame.
		scale *= 1.1F;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(target == null) return;
		if(scale == 0F) GetLargestBounds();
		
		mr.transform.localScale = Vector3.Lerp(mr.transform.localScale, Vector3.one*scale, Time.deltaTime);
		transform.position = Vector3.Lerp(transform.position, target.transform.position, Time.deltaTime*5);
		RampAlpha();
		RampScale();
		RampColor();
		
		// The material checks below run after this and can still override currentAlpha and
		// currentScale.
		if(isActive) {currentAlpha = 1F; currentScale = 2F;}
		else currentAlpha = 0F;
		
		Color currentMaterialColor = mr.material.GetColor("_TintColor");
		Vector2 currentMaterialScale = mr.material.mainTextureScale;
		
		if(ColorDistance(currentMaterialColor, tintColorA) < 0.1F) currentColor = tintColorB;
		if(ColorDistance(currentMaterialColor, tintColorB) < 0.1F) currentColor = tintColorA;
		if(currentMaterialColor.a == 0F) currentAlpha = 1F;
		if(currentMaterialColor.a == 1F) currentAlpha = 0F;
		if(currentMaterialScale.y == 1F) currentScale = 2F;
		if(currentMaterialScale.y == 2F) currentScale = 1F;
	}
	void RampAlpha()
	{
		Color currentMaterialColor = mr.material.GetColor("_TintColor");
		float timeBoost = alphaLerpSpeed;
		// Fading out runs ten times faster than fading in.
		if(!isActive)
			timeBoost *= 10F;
		currentMaterialColor.a = Mathf.Lerp(currentMaterialColor.a, currentAlpha, Time.deltaTime*timeBoost);
		
		// Once alpha reaches 0 the renderer is hidden and the lerped colour is not written back.
		if(currentMaterialColor.a > 0F)
		{
			mr.enabled = true;
			mr.material.SetColor("_TintColor", currentMaterialColor);
		}
		else
		{
			mr.enabled = false;
		}
	}
	void RampScale()
	{
		Vector2 currentMaterialScale = mr.material.mainTextureScale;
		currentMaterialScale.y = Mathf.Lerp(currentMaterialScale.y, currentScale, Time.deltaTime*scaleLerpSpeed);
		mr.material.mainTextureScale = currentMaterialScale;
	}
	void RampColor()
	{
		Color currentMaterialColor = mr.material.GetColor("_TintColor");
		currentMaterialColor.r = Mathf.Lerp(currentMaterialColor.r, currentColor.r, Time.deltaTime*tintLerpSpeed);
		currentMaterialColor.g = Mathf.Lerp(currentMaterialColor.g, currentColor.g, Time.deltaTime*tintLerpSpeed);
		currentMaterialColor.b = Mathf.Lerp(currentMaterialColor.b, currentColor.b, Time.deltaTime*tintLerpSpeed);
		mr.material.SetColor("_TintColor", currentMaterialColor);
	}
}
