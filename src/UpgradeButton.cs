/*
 * Drives one of a set of sibling upgrade buttons for weapons, shields or speed. Start finds the
 * billboard and glass renderers, the success and fail sounds and the player's three upgrade
 * components, then Setup picks the icon. Update eases the colors, refreshes the cost text and
 * points currBehavior at the chosen upgrade, which the click check reads. Selecting one button
 * deselects its siblings.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {
	public enum UpgradeType : int
	{
		WEAPONS = 0,
		SHIELDS,
		MOVE
	}
	
	public UpgradeType upgradeType;
	
	Color onEmissiveColor = Color.green;
	Color offEmissiveColor = new Color(0.0f, .5f, .75f, 1.0f);
	
	Color onGlassMainColor = Color.green;
	Color onGlassSpecColor = Color.green;
	Color offGlassMainColor = Color.white;
	Color offGlassSpecColor = Color.white;
	
	Color currentEmissiveColor;
	Color currentGlassMainColor;
	Color currentGlassSpecColor;
	
	bool setup = false;
	public bool isSelected = false;

	MeshRenderer billboard;
	MeshRenderer glass;
	
	AudioSource successSound;
	AudioSource failSound;
	
	PlayerWeaponUpgrade weaponUpgrade;
	PlayerShieldUpgrade shieldUpgrade;
	PlayerSpeedUpgrade speedUpgrade;
	
	UpgradeBehavior currBehavior;
	
	// Use this for initialization
	void Start () {
		

		MeshRenderer[] meshRenders = this.gameObject.GetComponentsInChildren<MeshRenderer>();
		
		foreach(MeshRenderer mR in meshRenders)
		{
			if(mR.gameObject.name == "Billboard_Mesh")
			{
				billboard = mR;
			}
			
			if(mR.gameObject.name.IndexOf("Glass") > -1)
			{
				glass = mR;
			}
		}
		
		// Only AudioSources on this object itself are searched, matched by a substring of their
		// clip name.
		foreach(AudioSource aS in gameObject.GetComponents<AudioSource>())
		{
			if(aS.clip.name.Contains("podTooFarAway"))
			{
				failSound = aS;
			}
			
			if(aS.clip.name.Contains("reveal_01"))
			{
				successSound = aS;
			}
		}
		
		weaponUpgrade = GameController.Instance.playerReference.GetComponent<PlayerWeaponUpgrade>();
		shieldUpgrade = GameController.Instance.playerReference.GetComponent<PlayerShieldUpgrade>();
		speedUpgrade = GameController.Instance.playerReference.GetComponent<PlayerSpeedUpgrade>();
		
		Setup();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The emission eases in faster while selected, at rate 5 against 2, and the glass eases at
		// a fixed rate of 5.
		billboard.material.SetColor("_Emission", Color.Lerp(billboard.material.GetColor("_Emission"), currentEmissiveColor, Time.deltaTime * (isSelected ? 5.0f : 2.0f)));
		
		glass.material.SetColor("_Color", Color.Lerp(glass.material.GetColor("_Color"), currentGlassMainColor, Time.deltaTime * 5.0f));
		glass.material.SetColor("_SpecColor", Color.Lerp(glass.material.GetColor("_SpecColor"), currentGlassSpecColor, Time.deltaTime * 5.0f));
		
		// Both labels are looked up by child name every frame, and the cost text is rebuilt so it
		// follows level changes.
		TextMesh costText = transform.Find("UpgradeCost").GetComponent<TextMesh>();
		TextMesh upgradeText = transform.Find("UpgradeText").GetComponent<TextMesh>();
		
		switch(upgradeType)
		{
			case UpgradeType.WEAPONS:
			
				costText.text = GetCostText(weaponUpgrade);
				upgradeText.text = "WEAPONS";
				currBehavior = weaponUpgrade;
			
				break;
				
			case UpgradeType.SHIELDS:
			
				costText.text = GetCostText(shieldUpgrade);
				upgradeText.text = "SHIELDS";
				currBehavior = shieldUpgrade;
			
				break;
				
			case UpgradeType.MOVE:
			
				costText.text = GetCostText(speedUpgrade);
				upgradeText.text = "SPEED";
				currBehavior = speedUpgrade;
				break;
		}
	}
	
	void FixStatus () {
		// Walks every UpgradeButton under the same parent, except the caller, and deactivates it,
		// so only the caller can stay selected.
		foreach (UpgradeButton b in transform.parent.gameObject.GetComponentsInChildren<UpgradeButton>()) {
			if (b != this) {
				b.Deactivate();
			}
		}
	}
	
	public void Deactivate () {
		isSelected = false;
		SetEmissiveColor(false);
		SetGlassColor(false);
	}
	
	void OnMouseEnter()
	{
		SetEmissiveColor(true);
	}
	
	void OnMouseDown()
	{
		// Needs a next level other than maxUpgrade, a cost entry for it, and money strictly above
		// that cost. At level 0 with costs [0, 100, 250], money 150 passes and money 100 fails. A
		// pass toggles selection; money is not changed here.
		if(currBehavior.upgradeLevel + 1 != currBehavior.maxUpgrade && currBehavior.costPath.Length > (currBehavior.upgradeLevel + 1) && GameController.Instance.money > currBehavior.costPath[currBehavior.upgradeLevel + 1])
		{
			isSelected = !isSelected;
			SetEmissiveColor(isSelected);
			SetGlassColor(isSelected);
			FixStatus();
			
			AudioUtilities.Instance.pp("go");
			successSound.Play();
		}
		else
		{
			AudioUtilities.Instance.pp("don't go");
			failSound.Play();
		}
	}
	
	void OnMouseExit()
	{
		// A selected button keeps its glow when the pointer leaves.
		if(!isSelected) SetEmissiveColor(false);
	}
	
	void OnMouseUp()
	{
		
	}
	
	void SetEmissiveColor(bool on)
	{
		if(on)
		{
			currentEmissiveColor = onEmissiveColor;
		}
		else
		{
			currentEmissiveColor = offEmissiveColor;
		}
	}

	void SetGlassColor (bool on) 
	{
		if(on)
		{
			currentGlassMainColor = onGlassMainColor;
			currentGlassSpecColor = onGlassSpecColor;
		}
		else
		{
			currentGlassMainColor = offGlassMainColor;
			currentGlassSpecColor = offGlassSpecColor;
		}
	}
	
	void Setup()
	{
		billboard.material.SetColor("_MainColor", Color.gray);
		TextMesh costText = transform.Find("UpgradeCost").GetComponent<TextMesh>();
		
		switch(upgradeType)
		{
			case UpgradeType.WEAPONS:
			
				billboard.material.mainTexture = Resources.Load("Images/ammo-upgrade") as Texture2D;
				costText.text = GetCostText(weaponUpgrade);
			
				break;
				
			case UpgradeType.SHIELDS:
			
				billboard.material.mainTexture = Resources.Load("Images/shield-upgrade") as Texture2D;
				costText.text = GetCostText(shieldUpgrade);
				
				break;
				
			case UpgradeType.MOVE:
			
				billboard.material.mainTexture = Resources.Load("Images/move-upgrade") as Texture2D;
				costText.text = GetCostText(speedUpgrade);
				
				break;
		}
		
		// Runs from each button's Start, so every sibling that started earlier is deactivated.
		FixStatus();
	}
	
	
	
	string GetCostText (UpgradeBehavior ub) {
		// The next level's cost is costPath[upgradeLevel + 1], so level 1 with costPath[2] of 250
		// shows "$250". When upgradeLevel + 1 equals maxUpgrade, it shows Maxed Out instead.
		if (ub.upgradeLevel + 1 == ub.maxUpgrade) {
			return ("Maxed Out");
		}
		return (string.Format("${0}", ub.costPath[ub.upgradeLevel + 1]));
	}
}
