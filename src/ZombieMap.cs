using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

internal class ZombieMap : BaseBehaviour
{
	public BeginnerPackItem						beginnerPackItem;
	public GameObject							mapElementPrefab;
	public tk2dSprite							mapElementSprite;
	public tk2dSprite							shopButtonSprite;
	public GameObject							levelElementPrefab;
	public Transform							elementsParent;
	public Transform							zombieGroundParent;
	public Grid									gridInst;
	public WorldScaling							scrollCamera;
	public tk2dTiledSprite						bottomPart;
	public tk2dTiledSprite						upPart;
	public Camera								uiCamera;
	private List<ZombieLevelCard>				levels = new List<ZombieLevelCard>();
	private List<LevelBackObject>				grass = new List<LevelBackObject>();
	private List<FirstTimeMapElement>			newGrass = new List<FirstTimeMapElement>();
	private List<FirstTimeMapElement>			firstTimeList = new List<FirstTimeMapElement>();
	private MissionDescriptor					mapDescriptor = null;
	public Transform							curLevelEffect;
	private bool								inited;
	[HideInInspector]
	public											Dictionary<string,string>				zombGrassSpriteAnalogs = new Dictionary<string, string>()
	{
		{"bone_1", "grass1"},
		{"bone_2", "grass2"},
		{"bone_3", "grass3"},
		{"bone_4", "grass4"},
		{"bone_5", "grass1"},
		{"bone_6", "grass4"},
		{"bush2_big", "bush1_big"},
		{"bush2_med", "bush1_med"},
		{"bush2_small", "bush1_small"},
		{"cactus1_big", "cactus2_big"},
		{"cactus1_med", "cactus2_med"},
		{"cactus1_small", "cactus2_small"},
		{"env_03", "env_36"},
		{"env_09", "env_43"},
		{"env_12", "env_46"},
		{"zombie_bg_spot_1", "humans_bg_spot_1"},
		{"zombie_bg_spot_2", "humans_bg_spot_2"},
		{"mooshroom1", "road_grassHuman_mini_house"},
		{"mooshroom2", string.Empty},
		{"mooshroom3", string.Empty}
	};
	
	// -------------------------------------------------------------------------

	private void Awake ()
	{
		UpdateDarkBoundaries ();
	}
	
	private void Start ()
	{
		EventDispatcher.instance.Subscribe (EventTypes.ScreenResized, UpdateDarkBoundaries);
		StartCoroutine (ShowChartboostAds());
	}
	
	// -------------------------------------------------------------------------

	private void UpdateDarkBoundaries ()
	{
		var height = 2.0f * uiCamera.orthographicSize / Screen.height;
		var width = Screen.width * height - 436.0f;
		var size = bottomPart.dimensions;
		size.y = width;
		bottomPart.dimensions = size;
		upPart.dimensions = size;
	}

	private IEnumerator ShowChartboostAds ()
	{
		var hasShownAds = false;

		while (!hasShownAds)
		{
			if (CBWrapper.Instance.hasCachedInterstitial (CBWrapper.defaultLoaction))
			{
				CBWrapper.Instance.showInterstitial (CBWrapper.defaultLoaction);
				CBWrapper.Instance.cacheInterstitial (CBWrapper.defaultLoaction);
				hasShownAds = true;
			}
			else
			{
				yield return new WaitForSeconds (1f);
			}
		}
	}

	public void Init (int forLevel = -1) 
	{
		StartCoroutine (InitCoroutine (forLevel));
	}

	private IEnumerator InitCoroutine (int forLevel)
	{
		Destroy (elementsParent.gameObject);
		elementsParent = new GameObject ("elements.parent").transform;
		elementsParent.parent = cachedTransform;
		elementsParent.localPosition = new Vector3 (0, 0, 0);
		Destroy (zombieGroundParent.gameObject);
		zombieGroundParent = new GameObject ("zombie.ground.parent").transform;
		zombieGroundParent.parent = cachedTransform;
		zombieGroundParent.localPosition = new Vector3 (0, 0, 0);
		zombieGroundParent.gameObject.AddComponent<CombineChildren>();
		newGrass.Clear();
		firstTimeList.Clear();
		grass.Clear();
		levels.Clear();
		int complLevels = 0;

		if (forLevel < 0)
		{
			if (inited)
			{
				yield break;
			}

			complLevels = ProfileService.instance.commonData.completedLevels;
		}
		else
		{
			complLevels = forLevel;
		}

		mapElementPrefab.SetActive (true);
		levelElementPrefab.SetActive (true);
		mapDescriptor = LevelXMLReader.Read (WorldTypes.Map, LevelTypes.Level_1);
		scrollCamera.worldWidth = mapDescriptor.sizeX;
		scrollCamera.worldHeight = mapDescriptor.sizeY;
		scrollCamera.Init ();
		gridInst.Init (mapDescriptor);
		yield return new WaitForSeconds (0.05f);

		if (ProfileService.instance.commonData.openMapLevel > LevelTypes.None)
		{
			yield return StartCoroutine (BuildMapForLevel (1000, "n", false));
			yield return new WaitForSeconds (0.05f);
			yield return StartCoroutine (BuildMapForLevel (complLevels, "z", false));
			yield return new WaitForSeconds (0.05f);
			zombieGroundParent.GetComponent<CombineChildren> ().Combine ();
			yield return new WaitForSeconds (0.05f);
			yield return StartCoroutine (BuildMapForLevel (complLevels - 1, "g", false));
			yield return new WaitForSeconds (0.05f);
			yield return StartCoroutine (BuildMapForLevel (complLevels, "g", true));
		}
		else
		{
			yield return StartCoroutine (BuildMapForLevel (complLevels, "a", false));
			yield return new WaitForSeconds (0.05f);
			zombieGroundParent.GetComponent<CombineChildren> ().Combine ();
		}

		yield return new WaitForSeconds (0.05f);
			
		foreach (var lbo in mapDescriptor.bastions)
		{
			if (lbo.spriteName.Contains ("mini_house") || lbo.spriteName.Contains ("road_grassHuman"))
			{
				continue;
			}
		
			var go = Instantiate (levelElementPrefab) as GameObject;
			go.transform.parent = elementsParent;
			go.transform.localPosition = lbo.pos + new Vector3 (0f, 0f, -5f);
		
			if (lbo.spriteName.Contains ("elements"))
			{
				if (complLevels >= lbo.minLevel)
				{
					go.GetComponent<tk2dSprite> ().SetSprite ("elements_2_part_13");
				}
				else
				{
					go.GetComponent<tk2dSprite> ().SetSprite ("elements_2_part_12");
				}
		
				go.GetComponent<ZombieLevelCard> ().Init ((LevelTypes)(lbo.minLevel - 1), (complLevels + 1 >= lbo.minLevel));
		
				if (lbo.minLevel == complLevels + 1)
				{
					scrollCamera.cachedTransform.localPosition = new Vector3 (lbo.pos.x - scrollCamera.cachedTransform.parent.localPosition.x, lbo.pos.y,
						scrollCamera.cachedTransform.localPosition.z);
					scrollCamera.CheckBorders ();
					curLevelEffect.position = go.transform.position + new Vector3 (0f, 0f, 1f);
					curLevelEffect.gameObject.SetActive (true);
				}
		
				levels.Add (go.GetComponent<ZombieLevelCard> ());
			}
			else
			{
				go.GetComponent<tk2dSprite> ().SetSprite (lbo.spriteName);
				go.GetComponent<ZombieLevelCard> ().Init (LevelTypes.None, false);
			}
		}
	
		mapElementPrefab.SetActive (false);
		levelElementPrefab.SetActive (false);

		if (ProfileService.instance.commonData.openMapLevel > LevelTypes.None)
		{
			levels.First(a => a.levelType == ProfileService.instance.commonData.openMapLevel).CreateFirework();
			ProfileService.instance.commonData.openMapLevel = LevelTypes.None;
		}
		
		LoadingScreen.instance.Hide ();
		yield return StartCoroutine (CheckBonusesCoroutine ());
			
		// Uni Rate
		UniRateWrapper.CheckTimeToShow ();
			
		EventDispatcher.instance.FireEvent (EventTypes.MapOpen);
	}

	private IEnumerator BuildMapForLevel (int complLevels, string layer, bool showFirstTime)
	{
		var lbs = new List<LevelBackObject> ();

		lbs.AddRange (mapDescriptor.backObjects);
		lbs.AddRange (mapDescriptor.bastions.Where (a => a.spriteName.Contains ("mini_house") || a.spriteName.Contains ("road_grassHuman")).ToList ());
		var counter = 0;

		foreach (var lbo in lbs)
		{
			counter++;

			if (counter == 1000)
			{
				counter = 0;
				// чтобы не было фриза
				yield return new WaitForSeconds (0.1f);
			}
		
			if (lbo.spriteName.Contains ("water"))
			{
				continue;
			}

			if (lbo.layer != layer && layer != "a" && !(lbo.layer == string.Empty && layer == "n"))
			{
				continue;
			}
			
			if (lbo.layer == "z" || lbo.spriteName.Contains ("z_ground") || lbo.spriteName.Contains ("water"))
			{
				if (lbo.spriteName.Contains ("z_ground"))
				{
					mapElementSprite.SetSprite (lbo.spriteName);
					var go = Instantiate (mapElementPrefab) as GameObject;
					go.transform.parent = zombieGroundParent;
					go.transform.localPosition = lbo.pos;
				}
				else if (lbo.minLevel > complLevels)
				{
					mapElementSprite.SetSprite (lbo.spriteName);
					var go = Instantiate (mapElementPrefab) as GameObject;
					go.transform.parent = elementsParent;
					go.transform.localPosition = lbo.pos;
				}

				continue;
			}

			if (lbo.minLevel > complLevels && lbo.layer != "n" && lbo.layer != string.Empty)
			{
				continue;
			}

			if (!lbo.spriteName.Contains ("tr_elements"))
			{
				mapElementSprite.SetSprite (lbo.spriteName);
				var go = Instantiate (mapElementPrefab) as GameObject;
				go.transform.parent = elementsParent;
				go.transform.localPosition = lbo.pos;
				var skip = lbo.minLevel == 0;
				
				if (lbo.spriteName.Contains ("g_ground") && !skip)
				{
					if (lbo.pos.x == -1637.5f && lbo.pos.y == -376.5f)
					{
						Debug.Log (string.Empty);
					}
				
					grass.Add (lbo);

					if (showFirstTime)
					{
						go.transform.localPosition = lbo.pos + new Vector3 (0f, 0f, -0.0001f);
						var ftme = go.GetComponent<FirstTimeMapElement> ();
						ftme.InitAsMap ();
						newGrass.Add (ftme);
					}
				}
			}
			else if (complLevels == lbo.minLevel)
			{
				mapElementSprite.SetSprite (lbo.spriteName);
				var go = Instantiate (mapElementPrefab) as GameObject;
				go.transform.parent = elementsParent;
				go.transform.localPosition = lbo.pos;

				if (showFirstTime)
				{
					var ftme = go.GetComponent<FirstTimeMapElement> ();
					ftme.InitAsMap ();
					newGrass.Add (ftme);
				}
			}
		}

		if (layer == "g" || layer == "a")
		{
			CreateGrass (showFirstTime);

			if (showFirstTime)
			{
				StartCoroutine (FirstTimeLevelChangeCoroutine ());
			}
		}
	}

	private void SelectSprite (LevelBackObject lbo, int complLevels, bool showFirstTime)
	{
		if (lbo.spriteName.Contains ("road_"))
		{
			var go = Instantiate (mapElementPrefab) as GameObject;
			go.transform.parent = elementsParent;
			go.transform.localPosition = lbo.pos;

			if (lbo.minLevel > complLevels)
			{
				go.GetComponent<tk2dSprite> ().SetSprite (lbo.spriteName.Replace ("grass", "zombie"));
			}
			else if (showFirstTime && lbo.minLevel == complLevels)
			{
				var ftme = go.GetComponent<FirstTimeMapElement> ();
				ftme.Init (lbo.spriteName.Replace ("grass", "zombie"), lbo.spriteName.Replace ("zombie", "grass"));
				firstTimeList.Add (ftme);
			}
			else
			{
				go.GetComponent<tk2dSprite> ().SetSprite (lbo.spriteName.Replace ("zombie", "grass"));
			}
		}
		else if (lbo.minLevel == 0)
		{
			mapElementSprite.SetSprite (lbo.spriteName);
			var go = Instantiate (mapElementPrefab) as GameObject;
			go.transform.parent = elementsParent;
			go.transform.localPosition = lbo.pos;
		}
		else
		{
			var pair = zombGrassSpriteAnalogs.FirstOrDefault (a => a.Key == lbo.spriteName || a.Value == lbo.spriteName);

			if (!pair.Equals(default(KeyValuePair<string,string>)))
			{
				var go = Instantiate (mapElementPrefab) as GameObject;
				go.transform.parent = elementsParent;
				go.transform.localPosition = lbo.pos;
						
				if (lbo.minLevel > complLevels)
				{
					go.GetComponent<tk2dSprite> ().SetSprite (pair.Key);
				}
				else if (showFirstTime && lbo.minLevel == complLevels)
				{
					if (pair.Value == string.Empty)
					{
						Destroy (go);
					}
					else
					{
						var ftme = go.GetComponent<FirstTimeMapElement> ();
						ftme.Init (pair.Key, pair.Value);
						firstTimeList.Add (ftme);
					}
				}
				else if (pair.Value == string.Empty)
				{
					Destroy (go);
				}
				else
				{
					go.GetComponent<tk2dSprite> ().SetSprite (pair.Value);
				}
			}
			else
			{
				mapElementSprite.SetSprite (lbo.spriteName);
				var go = Instantiate (mapElementPrefab) as GameObject;
				go.transform.parent = elementsParent;
				go.transform.localPosition = lbo.pos;
			}
		}
	}

	public void CreateGrass (bool showFirstTime)
	{
		var xLength = Mathf.CeilToInt ((mapDescriptor.sizeX + 3000f) / gridInst.cellSize);
		var yLength = Mathf.CeilToInt (mapDescriptor.sizeY / gridInst.cellSize);
		var bools = new bool [xLength][];
			
		for (var i = 0; i < bools.Length; i++)
		{
			bools [i] = new bool [yLength];
		}
			
		foreach (var lbo in grass)
		{
			var indexX = gridInst.GetIndexX (lbo.pos.x);
			var indexY = gridInst.GetIndexY (lbo.pos.y);

			try
			{
				bools [indexX] [indexY] = true;
			}
			catch (Exception e)
			{
				Debug.Log (e.Message);
			}
		}
			
		for (var xCounter = 0; xCounter < xLength; xCounter++)
		{
			for (var yCounter = 0; yCounter < yLength; yCounter++)
			{
				if (bools [xCounter] [yCounter])
				{
					continue;
				}

				var num = 0;

				if (xCounter > 0 && yCounter < yLength - 1 && bools [xCounter - 1] [yCounter + 1])
				{
					num++;
				}
					
				if (yCounter < yLength - 1 && bools [xCounter] [yCounter + 1])
				{
					num += 2;
				}
					
				if (xCounter < xLength - 1 && yCounter < yLength - 1 && bools [xCounter + 1] [yCounter + 1])
				{
					num += 4;
				}
					
				if (xCounter > 0 && bools [xCounter - 1] [yCounter])
				{
					num += 8;
				}
					
				if (xCounter < xLength - 1 && bools [xCounter + 1] [yCounter])
				{
					num += 16;
				}
					
				if (xCounter > 0 && yCounter > 0 && bools [xCounter - 1] [yCounter - 1])
				{
					num += 32;
				}
					
				if (yCounter > 0 && bools [xCounter] [yCounter - 1])
				{
					num += 64;
				}
					
				if (xCounter < xLength - 1 && yCounter > 0 && bools [xCounter + 1] [yCounter - 1])
				{
					num += 128;
				}

				LevelBackObject lbo = null;
				
				if (num != 0)
				{
					// углы
					if ((num & (1 + 2 + 8 + 16 + 32 + 64)) == 16 || (num & (1 + 2 + 4 + 8 + 32 + 64 + 128)) == (4 + 128))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_19";
					}
					else if ((num & (2 + 4 + 8 + 16 + 64 + 128)) == 8 || (num & (1 + 2 + 4 + 16 + 32 + 64 + 128)) == (1 + 32))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_24";
					}
					else if ((num & (2 + 8 + 16 + 32 + 64 + 128)) == 2 || (num & (1 + 4 + 8 + 16 + 32 + 64 + 128)) == (1 + 4))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_34";
					}
					else if ((num & (1 + 2 + 4 + 8 + 16 + 64)) == 64 || (num & (1 + 2 + 4 + 8 + 16 + 32 + 128)) == (32 + 128))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_10";
					}
					// кольца
					else if ((num & (255)) == 1)
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_30";
					}
					else if ((num & (255)) == 4)
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_32";
					}
					else if ((num & (255)) == 32)
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_11";
					}
					else if ((num & (255)) == 128)
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_08";
					}
					// линии
					else if ((num & (2 + 8 + 16 + 64 + 128)) == (2 + 8) || (num & (2 + 16 + 32 + 64 + 128)) == (2 + 32) ||
						(num & (4 + 8 + 16 + 64 + 128)) == (4 + 8) || (num & (1 + 4 + 16 + 32 + 64 + 128)) == (1 + 4 + 32))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_29";
					}
					else if ((num & (2 + 8 + 16 + 32 + 64)) == (2 + 16) || (num & (2 + 8 + 32 + 64 + 128)) == (2 + 128) ||
						(num & (1 + 8 + 16 + 32 + 64)) == (1 + 16) || (num & (1 + 4 + 8 + 32 + 64 + 128)) == (1 + 4 + 128))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_26";
					}
					// выступы
					else if ((num & (2 + 4 + 8 + 16 + 64)) == (8 + 64) || (num & (1 + 2 + 4 + 16 + 64)) == (1 + 64) ||
						(num & (2 + 4 + 8 + 16 + 128)) == (8 + 128) || (num & (1 + 2 + 4 + 16 + 32 + 128)) == (1 + 32 + 128))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_17";
					}
					else if ((num & (1 + 2 + 8 + 16 + 64)) == (16 + 64) || (num & (1 + 2 + 4 + 8 + 64)) == (4 + 64) ||
						(num & (1 + 2 + 8 + 16 + 32)) == (16 + 32) || (num & (1 + 2 + 4 + 8 + 32 + 128)) == (4 + 32 + 128))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_14";
					}
					// прямые линии
					else if ((num & (2 + 64)) == (2 + 64) || (num & (8 + 16)) == (8 + 16) ||
						(num & (2 + 32 + 128)) == (2 + 32 + 128) || (num & (1 + 4 + 64)) == (1 + 4 + 64) ||
						(num & (1 + 16 + 32)) == (1 + 16 + 32) || (num & (4 + 8 + 128)) == (4 + 8 + 128) ||
						(num & (1 + 4 + 32 + 128)) == (1 + 4 + 32 + 128) || (num & (1 + 16 + 64)) == (1 + 16 + 64) ||
						(num & (4 + 8 + 64)) == (4 + 8 + 64) || (num & (2 + 8 + 128)) == (2 + 8 + 128) ||
						(num & (2 + 16 + 32)) == (2 + 16 + 32) || (num & (255)) == (1 + 128) ||
						(num & (255)) == (4 + 32))
					{
						lbo = new LevelBackObject();
						lbo.spriteName = "g_ground_16";
					}

					if (lbo != null)
					{
						mapElementSprite.SetSprite (lbo.spriteName);
						var go = Instantiate (mapElementPrefab) as GameObject;
						go.transform.parent = elementsParent;
						
						if (showFirstTime)
						{
							go.transform.localPosition = new Vector3 (gridInst.GetPointX (xCounter) - 0.5f,
								gridInst.GetPointY (yCounter), grass [0].pos.z - 0.0001f);
						}
						else
						{
							go.transform.localPosition = new Vector3 (gridInst.GetPointX (xCounter) - 0.5f,
								gridInst.GetPointY (yCounter), grass [0].pos.z);
						}

						if (showFirstTime)
						{
							var ftme = go.GetComponent<FirstTimeMapElement> ();
							ftme.InitAsMap ();
							newGrass.Add (ftme);
						}
					}
				}
			}
		}
	}

	private IEnumerator FirstTimeLevelChangeCoroutine ()
	{
		var alpha = 0f;
		yield return new WaitForSeconds (0.5f);
		
		while (alpha < 1f)
		{
			alpha += Time.deltaTime / 2f;
		
			foreach (var zmg in newGrass)
			{
				zmg.SetAlpha (alpha);
			}
		
			yield return null;
		}
		
		foreach (var zmg in firstTimeList)
		{
			zmg.Switch ();
		}
	}

	public void Close()
	{
		GameService.instance.mainWorkflow.FromMapToMainMenu ();
	}

	public void ShopButtonClick()
	{
		var wpc = WindowManager.instance.OpenWindow (WindowTypes.UpgradesShop);
		var zs = wpc.mainWindowScript as ZombieShop;
		zs.Init ();
	}

	public void OpenAllButtonClick()
	{
		foreach (var wt in ProfileService.instance.worlds.Keys)
		{
			foreach (var lt in ProfileService.instance.worlds [wt].levels)
			{
				lt.opened = true;
			}
		}

		var complLevels = ProfileService.instance.commonData.completedLevels;
			
		for (var i = 0; i < levels.Count; i++)
		{
			levels [i].Init ((LevelTypes)i, true);
		}
	}

	public void AddGoldButtonClick()
	{
		ProfileService.instance.commonData.stars += 10000;
		EventsService.Instance.LogEvent (FlurryLogs.ReceiveStars, new Dictionary<string, object> { { "summ", "10000" }, { "target", "zombie_map" } });
	}
	
	public void AddCrystallsButtonClick()
	{
		ProfileService.instance.commonData.crystalls += 10000;
	}

	public void GetAchievementButtonClick()
	{
		var ach = ProfileService.instance.achievementsData.achievements.FirstOrDefault(a => !a.completed);
		
		if (ach != null)
		{
			ach.CompleteCheat();
		}
	}

	public void ShowAchievementsButtonClick()
	{
		#if UNITY_ANDROID
		GoogleGameService.Instance.ShowAchievements ();
		#endif
	}

	private IEnumerator CheckBonusesCoroutine ()
	{
		if (GameService.instance.mainWorkflow.firstTimeMap && ProfileService.instance.tutorialData.CheckTutorial (TutorialType.SlotMachine))
		{
			GameService.instance.mainWorkflow.firstTimeMap = false;
			var lastTime = new DateTime (ProfileService.instance.commonData.freeSpinsLastTime);

			if (DateTime.Now - lastTime > new TimeSpan (1, 0, 0, 0))
			{
				ProfileService.instance.commonData.freeSpinsLastTime = DateTime.Now.Ticks;
				ProfileService.instance.commonData.freeSpins++;
				SaveLoader.Save ();
				var wpc = WindowManager.instance.OpenWindow (WindowTypes.Dialog);
				var d = wpc.mainWindowScript as Dialog;
				d.InitAsOneButton (null, null, DialogTextTypes.add_spin);
			}
		}

		if (!ProfileService.instance.purchasesData.beginnerPackBuyed &&
			ProfileService.instance.purchasesData.beginnerPackShowTime < 0 &&
			ProfileService.instance.commonData.completedLevels == 5)
		{
			var wpc = WindowManager.instance.GetWindowController (WindowTypes.Dialog);

			while (wpc != null && wpc.IsOpened)
			{
				yield return new WaitForSeconds (0.1f);
			}

			wpc = WindowManager.instance.OpenWindow (WindowTypes.BeginnerPackWindow);
			var bpw = wpc.mainWindowScript as BeginnerPackWindow;
			bpw.Init ();
			yield return new WaitForSeconds (0.1f);
			
			while (wpc != null && wpc.IsOpened)
			{
				yield return new WaitForSeconds (0.1f);
			}
			
			beginnerPackItem.Init ();
			SaveLoader.Save ();
		}

		//sale 2x
		if (ProfileService.instance.commonData.completedLevels == 20)
		{
			ProfileService.instance.purchasesData.doublePurchasesStartTime = (DateTime.Now.StartNextWeek() - new TimeSpan(2, 0, 0, 0)).Ticks;
			ProfileService.instance.purchasesData.doublePurchasesEndTime = DateTime.Now.StartNextWeek().Ticks;
		}
	}
}
