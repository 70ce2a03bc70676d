/*
 * Builds the level selection menu from an INI text asset and routes clicks on its primary spheres.
 * Start parses sections for up to 15 levels of 5 stages each and records each stage with a name
 * and title. It then makes one LevelSelPrimary per level that has an unlocked stage and one
 * LevelSelSecondary per unlocked stage. A LineRenderer joins the kept primaries, and Update keeps
 * its vertices on them and scrolls its texture.
 */
using UnityEngine;
using KNKVC;
using System.Collections;
using AlneRio.INI;
using System.Collections.Generic;

public class LevelSelectionManager : MonoBehaviour, KNKVC.KNKVOObserver
{
	public List<string> levels;
	public List<Hashtable> data;
	public TextAsset levelText;
	private GameObject menuItems;
	public float menuMoveInfluence = 5.0f;
	private LineRenderer lr;

	public List<GameObject> primary;
	private float beamTick = 0;
	
	private Vector2 mousePos;
	private InputController IC;

	Vector3 l;
	Vector3 r;
	
	// Use this for initialization
	void Start ()
	{
		IC = InputController.Instance;
        // observeValueForKeyPathOfObject runs on every ClickState change once this is registered.
        IC.addObserverToKeyPathWithOptions(this, "ClickState", KNKVC.KNKeyValueObservingOptions.KNKeyValueObservingOptionNew, null);

		this.levels = new List<string>();
		this.data = new List<Hashtable>();
		
		try{
			
			INIContent iniContent = new INIContent();
			
			List<string> lines = new List<string>();
			
			foreach(string line in levelText.text.Split('\n'))
			{
				Debug.Log(line);
				// Lines are trimmed, which strips the carriage return left by splitting on newline
				// alone.
				lines.Add(line.Trim());
			}
			
			iniContent = INIFile.ParseFile(lines.ToArray());
			
			int major = 15;
			int minor = 5;
			
			for(int i = 0; i < major; i++)
			{
				for(int o = 0; o < minor; o++)
				{
					// Keys follow a 1-based two-digit pattern: i = 2, o = 0 gives "Scene-03.01",
					// or "Demo-03.01" in the demo build.
					string key = string.Format(((GameController.isDemo) ? "Demo" : "Scene") + "-{0:00}.{1:00}", i+1, o+1);
					Debug.Log(key);
	
					var levelName = iniContent.GetString("name", key, string.Empty);
					var title = iniContent.GetString("title", key, string.Empty);
					var stage = iniContent.GetString("stage", key, string.Empty);
					var sceneIndex = iniContent.GetInt("sceneIndex", key, -1);
					var initialScene = iniContent.GetBool("initialScene", key, false);

					Debug.Log("name: " + levelName);
					
					// Sections missing a name or title are skipped; the name is stored only once
					// in levels.
					if(levelName != string.Empty && title != string.Empty)
					{
						if(!this.levels.Contains(levelName))
						{
							this.levels.Add(levelName);
						}
						
						Hashtable t= new Hashtable();
						t.Add("name", levelName);
						t.Add("stage", stage);
						t.Add("title", title);
						t.Add("id", key);
						t.Add("sceneIndex", sceneIndex);
						t.Add("initialScene", initialScene);
						
						this.data.Add(t);
					}
				}
			}
			
		}
		catch(System.IO.FileNotFoundException e)
		{	
		  	Debug.Log("Cannot find file.");
			Debug.Log(e);
		}

		menuItems = GameObject.Find("LevelSelectionMenuItems");
		lr = menuItems.GetComponent<LineRenderer>();
		// Sized for every level name, then cut to the nodes kept; the Update check skips the line
		// while levels with no unlocked stage have been dropped.
		lr.SetVertexCount(this.levels.Count);

		
		if(levels.Count > 0)
		{
			// Sorting fixes the left-to-right order of the primaries.
			levels.Sort();
			
			//make a bunch of primary world objects
			int menuCount = 0;
			int lastIndex = GameController.Instance.LastSceneIndex;
			
			float size = 0;
			
			this.primary = new List<GameObject>();
			
			foreach(string level in this.levels)
			{
				List<Hashtable> stages = this.GetStageData(level);
				
				if(stages.Count > 0)
				{
					GameObject primarySphere = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/LevelSelPrimary"));
					primarySphere.GetComponent<LevelSelPrimary>().text = level;
					primarySphere.transform.parent = menuItems.transform;
					
					// Kept primaries sit 3 units apart at height 5, so the third kept one is at
					// (6, 5, 0).
					Vector3 position = Vector3.up * 5 + (Vector3.right*(3*menuCount));
					
					// menuCount only advances for kept primaries, so a destroyed level's vertex is
					// overwritten by the next kept one.
					lr.SetPosition(menuCount, position);
					size+= 3;
					
					primarySphere.transform.localPosition = position;
					
					int yOffset = 1;
					
					foreach(Hashtable h in stages)
					{
						//load LevelSelSecondary prefab
						
						int sceneIndex = (int)h["sceneIndex"];
						bool initialScene = (bool)h["initialScene"];
						
						// A stage shows if it is marked initial, already reached, or the next one
						// after the last reached, the same rule LevelSelSecondary loads by.
						if(initialScene || lastIndex + 1 >= sceneIndex)
						{
							Debug.Log("loading: " + sceneIndex);
							
							GameObject secondarySphere = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/LevelSelSecondary"));
							secondarySphere.GetComponent<LevelSelSecondary>().text = (string)h["title"];
							secondarySphere.GetComponent<LevelSelSecondary>().menuIndex = yOffset;
							
							secondarySphere.transform.parent = menuItems.transform;
							secondarySphere.transform.localPosition = position;
							
							secondarySphere.GetComponent<LevelSelSecondary>().container = primarySphere.GetComponent<LevelSelPrimary>();
							
							// Stages stack 1.5 units apart under their primary; yOffset 2 gives a
							// goal 3 units below it.
							secondarySphere.GetComponent<LevelSelSecondary>().goalPosition = position + (Vector3.up * -1.5f * yOffset);
							
							secondarySphere.GetComponent<LevelSelSecondary>().sceneIndex = sceneIndex;
							secondarySphere.GetComponent<LevelSelSecondary>().initialScene = initialScene;
							
							yOffset++;
						}
					}
					
					// yOffset still 1 means no stage was unlocked, so the empty primary is
					// removed.
					if(yOffset == 1)
					{
						Destroy(primarySphere);
					}
					else
					{
						this.primary.Add(primarySphere);
						menuCount++;
					}
				}
			}
			lr.SetVertexCount(menuCount);
			
			
        	// The collider widens by size and its center shifts by half, so it grows only to the
        	// right.
        	GameObject.Find("LevelSelectionMenuItems").GetComponent<BoxCollider>().size += Vector3.right * size;
			GameObject.Find("LevelSelectionMenuItems").GetComponent<BoxCollider>().center += Vector3.right * (size * 0.5f);
		}
	}

	void MouseDown()
	{
		Debug.Log("Mouse Down");
	}
	
	void MoveMenu()
	{
        BoxCollider bc = menuItems.GetComponent<BoxCollider>();
	}

    public void observeValueForKeyPathOfObject(string keyPath, object obj, System.Collections.Generic.Dictionary<string, object> change, object context)
    {
        switch (keyPath)
        {
            case "ClickState":
                if (InputController.Instance.ClickState == InputController.ClickStates.UP)
                {
                    //check if we clicked on a primary
                    if (primary != null)
                    {
                        Debug.Log("LevelSelectionManager " + keyPath + ": " + InputController.Instance.ClickState + " " + obj + " " + change);
						
                        foreach (GameObject g in primary)
						{
                            if (InputController.Instance.CursorObject == g)
							{
                                // The clicked primary toggles, and every other primary is closed,
                                // so at most one stays open.
                                g.GetComponent<LevelSelPrimary>().open = !g.GetComponent<LevelSelPrimary>().open;
								g.audio.Play();
							}
                            else
                            {
                                Debug.Log(g + " != " + InputController.Instance.CursorObject);
                                g.GetComponent<LevelSelPrimary>().open = false;
                            }
						}
					}
					else
					{
                        Debug.Log("NOT CLICK ON PRIMARY????");
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Returns the stages of one level in data order, which is INI key order; an unknown name gives
	/// an empty list.
	/// </summary>
	private List<Hashtable> GetStageData(string forLevel)
	{
		List<Hashtable> matches = new List<Hashtable>();
		
		foreach(Hashtable h in this.data)
		{
			if((string)h["name"] == forLevel)
			{
				matches.Add(h);
			}
		}
		
		return matches;
	}
	
	// Update is called once per frame
	void Update ()
	{
		MoveMenu();

		if(this.primary == null)
		{
			return;
		}
		
		if(primary.Count != levels.Count)
		{
			return;
		}
		
		for(int i = 0; i < levels.Count; i++)
		{
			// Vertices follow the primaries each frame as they move.
			lr.SetPosition(i, primary[i].transform.localPosition);
		}

		lr.renderer.material.mainTextureOffset = new Vector2(beamTick, 0);
		// The texture offset grows by 2 per second, scrolling the beam along the line.
		beamTick += Time.deltaTime * 2;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(l, new Vector3(1, 10, 10));
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(r, new Vector3(1, 10, 10));
		Gizmos.color = Color.yellow;
		if(menuItems != null)
        	Gizmos.DrawWireCube(menuItems.transform.localPosition, new Vector3(1, 10, 10));
	}
}
