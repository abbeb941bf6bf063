/*
 * Drives the game's scene and screen flow from a single persistent Unity object. Awake registers
 * the first instance with GameService and starts the platform services. Later scene loads are
 * steered by loadType: a From…ToX method sets it and reloads StartScene, and OnLevelWasLoaded
 * shows the matching screen, then resets it. The menu, map and network map are built lazily from
 * Resources prefabs and toggled with SetActive. The level-entry methods fill ProfileService's
 * current and between-waves level data before loading the Level scene, and Update refreshes an
 * on-screen memory and FPS readout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Linq;
using UnityEngine;
using IWTwitterApi;
using IWUtils;
using IWUtilsBridge;

class MainWorkflow : MonoBehaviour
{
    /// <summary>
    /// Set by every entry into a level (ToLevel, LoadLevel, ToNextLevel, network and tournament
    /// entry), so it names the level being played or about to be played.
    /// </summary>
    public LevelTypes loadedLevel { get; private set; }
    public WorldTypes loadedWorld { get; private set; }

	const string mainMenuPrefab = "ui.main.menu";
	const string mapPrefab = "ui.zombie.map";
	const string networkMapPrefab = "ui.network.map";
	
	GameObject _mainMenu, _map, _networkMap;
    /// <summary>
    /// Counts down from 10 and doubles as the write index into fps, so each stats refresh averages
    /// exactly ten frames.
    /// </summary>
    int counter = 10;
    float[] fps = new float[10];
    /// <summary>
    /// World definitions searched by ToNextLevel to find the world that follows a finished one.
    /// </summary>
    public List<WorldDefinition> worlds;
    StartSceneLoadType loadType;
	/// <summary>
	/// Filled once per level from friends' reported progress; only the first friend seen for a
	/// given level is stored.
	/// </summary>
	public Dictionary<LevelTypes, IWFacebookUserEntity> friendsProgress = new Dictionary<LevelTypes, IWFacebookUserEntity>();
    public bool firstTimeMap = true;
    /// <summary>
    /// Cached in Start so Update can read the process's private memory size each refresh.
    /// </summary>
    Process proc;

    public tk2dTextMesh statsMesh;

    [SerializeField]
    public Parameters parameters;

	public static bool isIAPInited = false;

    public void AddLogOnScreen(string log)
    {
    }

    public bool IsStandaloneVersion
    {
        get
        {
            return false;
        }
    }

	/// <summary>
	/// Lazily instantiates the menu prefab on first access and places it at y 2000, the same offset
	/// at which EscapeButtonClick opens its dialogs.
	/// </summary>
	GameObject mainMenu{
		get{
			if(_mainMenu == null){
				_mainMenu = Instantiate(Resources.Load(mainMenuPrefab)) as GameObject;
				_mainMenu.transform.position = new Vector3(0, 2000, 0);
			}
			return _mainMenu;
		}
	}

	/// <summary>
	/// Same lazy creation as mainMenu; after HardReset destroys the object, Unity's
	/// destroyed-object null check lets the next access build a fresh one.
	/// </summary>
	public GameObject map{
		get{
			if(_map == null){
				_map = Instantiate(Resources.Load(mapPrefab)) as GameObject;
				_map.transform.position = new Vector3(0, 2000, 0);
			}
			return _map;
		}
	}

	GameObject networkMap{
		get{
			if(_networkMap == null){
				_networkMap = Instantiate(Resources.Load(networkMapPrefab)) as GameObject;
				_networkMap.transform.position = new Vector3(0, 2000, 0);
			}
			return _networkMap;
		}
	}
    
    void Awake()
	{
        // Only the first instance to wake registers itself and sets up services. When a later
        // StartScene load brings another copy, it skips setup, and its OnLevelWasLoaded and Start
        // do nothing because it is not the registered instance.
        if (GameService.instance.mainWorkflow == null)
        {
            tk2dSystem.CurrentPlatform = parameters.tk2dPlatformForAndroid;
			
            DontDestroyOnLoad(gameObject);
            GameService.instance.mainWorkflow = this;
			// The login handler runs as a coroutine on this object, so it can wait for
			// ProfileService before touching profile data.
			FBWrapper.Instance.OnLoginEvent += (state) => { StartCoroutine(FBLoginHandlerCoroutine(state)); };
			
			EventsService.Instance.Setup ();
            FBWrapper.Instance.Init();
			InitIAPs();
			CBWrapper.Instance.init(parameters.chartboostAppID, parameters.chartboostAppSignature);
			CBWrapper.Instance.cacheInterstitial (CBWrapper.defaultLoaction);

			GoogleGameService.Instance.Init ();
			
			IWTwitterApiManager.Instance.Init(parameters.twitterKey, parameters.twitterSecret);
			
			NetworkManager.Initialize();
			LocalNotificationWrapper.instance.Init();
            UniRateWrapper.Init();
        }
	}
	
	/// <summary>
	/// Polls once per frame until ProfileService exists. On a successful login it then loads the
	/// player's commander data, fetches friends who play, loads their tournament records into
	/// friendsProgress and requests scores.
	/// </summary>
	IEnumerator FBLoginHandlerCoroutine (bool state) {
		
		while (!ProfileService.created) {
			yield return null;
		}
		
		if (state) {
			LoadUserCommanderData ();
			FBWrapper.Instance.GetPlayingFriends((result, friends) =>
			{
				if (result && friends.Count > 0)
				{
					TournamentServerManager.Instance.LoadPlayers(friends, users =>
					{
						foreach (IWFacebookUserEntity user in users)
						{
							// Keyed by level, so a second friend at the same level is ignored
							// rather than throwing on a duplicate key.
							if(!friendsProgress.ContainsKey((LevelTypes)user.gameProgress))
							{
								friendsProgress.Add((LevelTypes)user.gameProgress, user);
							}
						}
					});
				}
			});
			FBWrapper.Instance.GetScores();
		}
	}

	/// <summary>
	/// Collects product ids in IAPConfig order and hands them to the store manager. The flag and
	/// GameService.purchases are set only when product info comes back non-null.
	/// </summary>
	void InitIAPs(){
		string[] iaps = new string[parameters.IAPConfig.Count];
		for(int i = 0; i < parameters.IAPConfig.Count; i++){
			iaps[i] = parameters.IAPConfig[i].id; 
		}

		Debug.Log ("init IAP");

		IWIAPManager.Instance.Init(iaps, parameters.androidPublicKey);
		IWIAPManager.Instance.GetProductsInfo(list =>
          	{
				if (list != null)
				{
					// Static so OnApplicationPause can see that products are already loaded and
					// skip the retry on resume.
					isIAPInited = true;
					GameService.instance.purchases = list;
					
					foreach (var product in list)
					{
						Debug.Log("IAP: " + product);
					}
				}
				else
				{
					Debug.Log("IAP: don't load");
				}
          	});
	}

	void OnLevelWasLoaded()
    {
        // Guards against duplicate copies of this object reacting to scene loads.
        if (GameService.instance.mainWorkflow != this)
        {
            return;
        }

        // Input and window registries are cleared before any screen is rebuilt, so handlers from
        // the previous scene do not linger.
        MouseDispatcher.instance.Clear();
        WindowManager.instance.Clear();

        switch (loadType)
        {
            case StartSceneLoadType.Default:
                break;
            case StartSceneLoadType.MainMenu:
                ShowMainMenu();
                break;
			case StartSceneLoadType.Map:
				FromLevelToMapComplete();
				break;
			case StartSceneLoadType.TournWindow:
				FromLevelToTournComplete();
				break;
			case StartSceneLoadType.PvP:
				FromMainMenuToNetworkMap(NetworkGameTypes.PvP);
				break;
        }
        // Resetting here means a later scene load without a preceding From… call shows nothing
        // extra.
        loadType = StartSceneLoadType.Default;
    }

    void Start()
    {
        if (GameService.instance.mainWorkflow == this)
        ShowLoadingScreen();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        proc = Process.GetCurrentProcess();
    }

    /// <summary>
    /// Ten frames per refresh: counter goes 9 down to 0, filling fps[9] to fps[0], then the sum is
    /// divided by 10. Ten frames at deltaTime 0.02 each give 50 FPS, and 157286400 bytes of private
    /// memory shows as 150 MB after the two integer divisions.
    /// </summary>
    void Update()
    {
        counter--;

        fps[counter] = 1 / Time.deltaTime;

        if (counter <= 0)
        {
            float avFps = fps.Sum(k => k);
            string msg = (proc.PrivateMemorySize64 / 1024 / 1024) + " MB" + "\r\n" + "FPS: " + (avFps / 10).ToString();
            
            statsMesh.text = msg;
            statsMesh.Commit();

            counter = 10;
        }
    }

    /// <summary>
    /// The loading screen's completion callback loads the save, shows the main menu and then hides
    /// the loading screen.
    /// </summary>
    private void ShowLoadingScreen()
    {
        GameObject loadingScreen = Instantiate(Resources.Load("ui.loading.screen")) as GameObject;

        LoadingScreen ls = loadingScreen.GetComponent<LoadingScreen>();
        ls.Init(new LoadingScreen.LocalDelegate(() => {
			SaveLoader.Load();
			ShowMainMenu();
            ls.gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Only a successful load applies the data, shows the menu and requests payment information; a
    /// failed load just logs.
    /// </summary>
    private void LoadCallback(bool result, LoadingScreen ls, string loadedData = null)
    {
        AddLogOnScreen("Load callback ended with status:" + result.ToString() + "; ");
        if (loadedData != null)
        {
            AddLogOnScreen("and loadedData:" + loadedData.Substring(0, 5) + "...; ");
        }
        else
        {
            AddLogOnScreen("and loadedData:null; ");
        }

        if (result)
        {
			SaveLoader.Load(loadedData);
			ShowMainMenu();
            ls.gameObject.SetActive(false);
			IWIAPManager.Instance.GrabPaymentsInfo();
        }
    }

    private void ShowSplash()
    {
        GameObject splash = Instantiate(Resources.Load("ui.splash")) as GameObject;
        Splash s = splash.GetComponent<Splash>();
        s.Show(SplashClosed);
    }

    void SplashClosed()
    {
        ShowMainMenu();
    }

    public void ShowMainMenu()
    {
		mainMenu.SetActive(true);
        GameService.instance.soundManager.PlayMusic();
    }

    /// <summary>
    /// The map swap runs inside the loading screen's hidden operation, so the menu-to-map switch
    /// happens behind it.
    /// </summary>
    public void FromMainMenuToMap()
	{
		LoadingScreen.instance.HiddenOperation(() =>{
			GameObject localMap = map;
			localMap.SetActive(true);
			mainMenu.SetActive(false);
			localMap.GetComponent<ZombieMap>().Init(-1);
		});

    }

	public void FromMainMenuToNetworkMap(NetworkGameTypes gameType)
	{
		GameObject localMap = networkMap;
		localMap.SetActive(true);
		mainMenu.SetActive(false);
		localMap.GetComponent<NetworkMap>().Init(gameType);
	}

    public void FromMapToMainMenu()
	{
		GameObject localMap = map;
		localMap.SetActive(false);
        ShowMainMenu();
    }

	public void FromNetworkMapToMainMenu()
	{
		GameObject localMap = networkMap;
		localMap.SetActive(false);
		ShowMainMenu();
	}

	/// <summary>
	/// Clears level data and event listeners before reloading StartScene; OnLevelWasLoaded then
	/// sees MainMenu and shows the menu.
	/// </summary>
	public void FromLevelToMainMenu()
	{
        loadType = StartSceneLoadType.MainMenu;
        ProfileService.instance.currentLevelData = null;
        EventDispatcher.instance.ClearAll(false);
        LoadingScreen.instance.LoadLevel("StartScene");
    }


	public void FromLevelToPvPMenu()
	{
		loadType = StartSceneLoadType.PvP;
		ProfileService.instance.currentLevelData = null;
		EventDispatcher.instance.ClearAll(false);
		LoadingScreen.instance.LoadLevel("StartScene");
	}

	public void FromLevelToMap(){
		loadType = StartSceneLoadType.Map;
		EventDispatcher.instance.ClearAll(false);
		LoadingScreen.instance.LoadLevel("StartScene");
	}

	/// <summary>
	/// Runs after StartScene reloads from a level. It opens the map at its default entry (-1),
	/// fires MapOpen for listeners and saves progress.
	/// </summary>
	public void FromLevelToMapComplete(){
		GameObject localMap = map;
		localMap.SetActive(true);
		ProfileService.instance.currentLevelData = null;
		LoadingScreen.instance.Show(true);
		localMap.GetComponent<ZombieMap>().Init(-1);
		GameService.instance.soundManager.PlayMusic();
		EventDispatcher.instance.FireEvent(EventTypes.MapOpen);
		SaveLoader.Save();
	}

    /// <summary>
    /// Three cases. A between-waves save for this exact world and level asks whether to continue:
    /// Yes leads to LoadLevel and No to ForgetSavedLevel. A save for a different level is discarded
    /// after the start window opens. With no save, the start window simply opens.
    /// </summary>
    public void ToLevel(WorldTypes world, LevelTypes level)
    {
        EventDispatcher.instance.ClearAll(false);
        loadedWorld = world;
        loadedLevel = level;
        if(ProfileService.instance.beetweenWavesData.currentLevelData != null)
        {
            if(ProfileService.instance.beetweenWavesData.currentLevelData.worldType == world && ProfileService.instance.beetweenWavesData.currentLevelData.levelType == level)
            {
				WindowPanelController dialogWindowPanelController = WindowManager.instance.OpenWindow (WindowTypes.Dialog);

				(dialogWindowPanelController.mainWindowScript as Dialog).Init (LoadLevel,
					ForgetSavedLevel,
					DialogButtonTextTypes.Yes,
					DialogButtonTextTypes.No,
					DialogTextTypes.cont_prev);
            }
            else
            {
                WindowPanelController startLevelWindowController = WindowManager.instance.OpenWindow(WindowTypes.StartLevel);
                (startLevelWindowController.mainWindowScript as StartLevelWindow).Init(world, level);
				ProfileService.instance.beetweenWavesData.Clear();
            }
        }
        else
        {
            WindowPanelController startLevelWindowController = WindowManager.instance.OpenWindow(WindowTypes.StartLevel);
            (startLevelWindowController.mainWindowScript as StartLevelWindow).Init(world, level);
        }
    }

    /// <summary>
    /// Resumes from the between-waves save: the current level data is built from the saved data,
    /// and world and level are taken from it, not from the last ToLevel call.
    /// </summary>
    private void LoadLevel()
    {
        ProfileService.instance.currentLevelData = new CurrentLevelData(ProfileService.instance.beetweenWavesData.currentLevelData);
		loadedWorld = ProfileService.instance.beetweenWavesData.currentLevelData.worldType;
		loadedLevel = ProfileService.instance.beetweenWavesData.currentLevelData.levelType;
        EventsService.Instance.LogEvent(FlurryLogs.PlayMission, new Dictionary<string, object>() { { "mission", loadedLevel.ToString() }, { "reason", "continue" } });
		LoadingScreen.instance.LoadLevel ("Level");
    }

    /// <summary>
    /// Clears the save and re-enters ToLevel with the world and level stored just before the dialog
    /// opened.
    /// </summary>
    private void ForgetSavedLevel()
    {
        ProfileService.instance.beetweenWavesData.Clear();
        ToLevel(loadedWorld, loadedLevel);
    }

    /// <summary>
    /// Level enum values are used as zero-based indices into the world's level list. With five
    /// levels, index 2 moves to index 3. Index 4 gives 5, which is not below 5, so play moves to
    /// Level_1 of the next world, or back to the main menu when nextWorld is None.
    /// </summary>
    public void ToNextLevel()
    {
        var list =  ProfileService.instance.worlds[ProfileService.instance.currentLevelData.worldType].levels;

        if ((int)ProfileService.instance.currentLevelData.levelType + 1 < list.Count)
        {
            loadedWorld = ProfileService.instance.currentLevelData.worldType;
            loadedLevel = (LevelTypes)(((int)ProfileService.instance.currentLevelData.levelType) + 1);
        }
        else
        {
            WorldTypes nextW = worlds.First(a => a.worldType == ProfileService.instance.currentLevelData.worldType).nextWorld;

            if (nextW != WorldTypes.None)
            {
                loadedWorld = nextW;
                loadedLevel = LevelTypes.Level_1;

            }
            else
            {
                FromLevelToMainMenu();
                return;
            }
        }
        EventDispatcher.instance.ClearAll(false);
        ProfileService.instance.currentLevelData = null;
        EventsService.Instance.LogEvent(FlurryLogs.PlayMission, new Dictionary<string, object>() { { "mission", loadedLevel.ToString() }, { "reason", "game" } });
		LoadingScreen.instance.LoadLevel("Level");
    }

    /// <summary>
    /// A network match starts fresh: any between-waves save is cleared and new level data is built
    /// from the descriptor.
    /// </summary>
    public void ToNetworkLevel(NetworkLevelDescriptor level)
    {
        EventDispatcher.instance.ClearAll(false);
        loadedWorld = level.world;
        loadedLevel = level.level;
        ProfileService.instance.beetweenWavesData.Clear();
        ProfileService.instance.currentLevelData = new CurrentLevelData(loadedWorld, loadedLevel);
        LoadingScreen.instance.LoadLevel("Level");
    }

	public void ToTournamentLevel(LevelTypes level)
	{
		EventDispatcher.instance.ClearAll(false);
		loadedWorld = WorldTypes.Tournament;
		loadedLevel = level;
		ProfileService.instance.beetweenWavesData.Clear();
		ProfileService.instance.currentLevelData = new CurrentLevelData(loadedWorld, loadedLevel);
		LoadingScreen.instance.LoadLevel("Level");
	}

	/// <summary>
	/// Sets TournWindow so that, after StartScene reloads, FromLevelToTournComplete opens the map
	/// through its Map component.
	/// </summary>
	public void FromLevelToTourn(){
		loadType = StartSceneLoadType.TournWindow;
		EventDispatcher.instance.ClearAll(false);
		LoadingScreen.instance.LoadLevel("StartScene");
	}

	private void FromLevelToTournComplete(){
		GameObject localMap = map;
		localMap.SetActive(true);
		ProfileService.instance.currentLevelData = null;
		localMap.GetComponent<Map>().Init();
		EventDispatcher.instance.FireEvent(EventTypes.MapOpen);
	}

    /// <summary>
    /// Builds fresh level data for the same world and level, but keeps the difficulty and the slot
    /// bonuses, which are told to restart. Both the active between-waves data and the list of wave
    /// saves are emptied, so the restart cannot resume a wave.
    /// </summary>
    public void RestartLevel()
    {
        EventDispatcher.instance.ClearAll(false);

        var prev = ProfileService.instance.currentLevelData;

        ProfileService.instance.currentLevelData = new CurrentLevelData(prev.worldType, prev.levelType);

        ProfileService.instance.currentLevelData.complexityType = prev.complexityType;
        ProfileService.instance.currentLevelData.curLevelSlotBonuses = prev.curLevelSlotBonuses;
        ProfileService.instance.currentLevelData.curLevelSlotBonuses.RestartLevel();

        ProfileService.instance.beetweenWavesData.Clear();
        ProfileService.instance.beetweenWavesSaves = new List<BeetweenWavesSave>();

        EventsService.Instance.LogEvent(FlurryLogs.PlayMission, new Dictionary<string, object>() { { "mission", loadedLevel.ToString() }, { "reason", "restart" } });

		LoadingScreen.instance.LoadLevel ("Level");
    }

    /// <summary>
    /// Copies both the level data and the save before loading, so the stored save stays as it was
    /// while the level runs.
    /// </summary>
    public void LoadWave(BeetweenWavesSave save)
    {
        EventDispatcher.instance.ClearAll(false);
        ProfileService.instance.currentLevelData = new CurrentLevelData(save.currentLevelData);
        ProfileService.instance.beetweenWavesData = new BeetweenWavesSave(save);
        LoadingScreen.instance.LoadLevel("Level");
    }

	public void HardReset(){
		if(_map != null){
			Destroy(_map);
		}
	}


    /// <summary>
    /// Outside gameplay this reports the completed-level count, e.g. "shop_7". In the Level scene
    /// it reports one-based level and wave numbers: level value 2 with nextWaveIndex 4 gives
    /// "wave__3_5".
    /// </summary>
    public string GetWhereIsString()
    {
        if (Application.loadedLevelName == "StartScene" || !ProfileService.instance.InGameplay)
        {
            return "shop_" + ProfileService.instance.commonData.completedLevels;
        } 
        else if (Application.loadedLevelName == "Level")
        {
            return "wave__" + (((int)(ProfileService.instance.currentLevelData.levelType)) + 1) + "_" + (ProfileService.instance.beetweenWavesData.nextWaveIndex + 1);
        }
        else
        {
           return null;
        }
    }

    /// <summary>
    /// Single-player victories run the delayed celebration coroutine. Network and bot games mark
    /// the level finished and hand the ending to the wave manager at once.
    /// </summary>
    public void FinishLevel()
    {
        if(!NetworkManager.NetworkGame && !NetworkManager.BotGame)
			StartCoroutine(FinishLevelCoroutine());
        else
        {
            ProfileService.instance.currentLevelData.finished = true;
            UINetworkController.instance.ToggleBuyUnitsPanel(false);
            UINetworkController.instance.ToggleMenu(false);
            GameService.instance.screenUIController.ShowHeroesPanel(true);
            GameService.instance.levelManager.waveManager.FinishGame();
        }
    }

    /// <summary>
    /// Order matters: wait 2 s, stop play, then wait until any open rate-me window closes before
    /// the victory sound, firework and, 4 s later, the victory window.
    /// </summary>
    IEnumerator FinishLevelCoroutine()
    {
        yield return new WaitForSeconds(2f);

        GameService.instance.screenUIController.StopPlay();

        WindowPanelController rateMeWindow = WindowManager.instance.GetWindowController(WindowTypes.RateMe);

        while (rateMeWindow != null && rateMeWindow.IsOpened)
            yield return null;
        GameService.instance.soundManager.PlaySound(SoundNames.Victory);
        ProfileService.instance.currentLevelData.finished = true;
        ProfileService.instance.beetweenWavesData.Clear();
        GameService.instance.screenUIController.HideTopPanel();
        EventDispatcher.instance.FireEvent(EventTypes.OpenWindow, WindowTypes.None);
        // A difficulty not listed in the switch leaves the name empty, and the null check below
        // then skips the effect.
        string effName = string.Empty;
        switch (ProfileService.instance.currentLevelData.complexityType)
        {
            case ComplexityLevelTypes.Easy:
                effName = "Firework_Bronze_Castle";
                break;
            case ComplexityLevelTypes.Middle:
                effName = "Firework_Silver_Castle";
                break;
            case ComplexityLevelTypes.Hard:
                effName = "Firework_Gold_Castle";
                break;
        }
        EffectController ec = GameService.instance.effectManager.GetEffect(effName, false);
        if(ec != null)
        {
            ec.cachedTransform.position = GameService.instance.bastion.cachedTransform.position;
            ec.PlayAndReturn();
        }
        yield return new WaitForSeconds(4);
		WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.VictoryWindow);
        (wpc.mainWindowScript as VictoryWindow).Init();

        // Stops the level manager's coroutines once the victory window is up.
        GameService.instance.levelManager.StopAllCoroutines();
    }

    /// <summary>
    /// The first gift opens the receive window and later gifts are added to it. Each gift is
    /// deleted from the server as it is shown, and an empty list opens nothing.
    /// </summary>
    void CheckGifts()
    {
        FBWrapper.Instance.GetItemsList((res, list) =>
        {
            if (res)
            {
                WindowPanelController wp = null;
                for (int i = 0; i < list.Count; i++)
                {
                    if (i == 0)
                    {
                        wp = WindowManager.instance.OpenWindow(WindowTypes.ReceiveGift);
                        (wp.mainWindowScript as ReceiveGiftWindow).Init(list[i]);
                    }
                    else
                    {
                        (wp.mainWindowScript as ReceiveGiftWindow).Add(list[i]);
                    }
                    FBWrapper.Instance.DeleteItem(list[i], a =>
                    {
                    });
                }
            }
        });
    }
	void OnApplicationFocus(bool val){
		if (!val) {
		}
	}

	/// <summary>
	/// val is true when the app is paused: the events session ends. On resume the events service is
	/// set up again, and product info is fetched again if it has not loaded yet.
	/// </summary>
	void OnApplicationPause(bool val){
		if (!val && !isIAPInited) {
			IWIAPManager.Instance.GetProductsInfo (list => {
				
				if (list != null) {
					isIAPInited = true;
					GameService.instance.purchases = list;
					
					Debug.Log("Get products info on pause");
					
					foreach (var product in list) {
						Debug.Log ("IAP: " + product);
					}
				}
			});
		}

		if (val) {
			EventsService.Instance.EndSession();
		} else {
			EventsService.Instance.Setup ();
			Debug.Log ("Event service setup on pause");
		}
	}

    /// <summary>
    /// Back-button handling in priority order: the topmost window, then the start-scene menus, then
    /// a network-game quit prompt, then the pause menu during normal play.
    /// </summary>
    public void EscapeButtonClick()
    {
        WindowPanelController wpc = WindowManager.instance.GetLastOpenedWindow();
        if (wpc != null)
        {
            // Window names carry Unity's "(Clone)" suffix, so it is stripped to find the window
            // type from its prefab name.
            KeyValuePair<WindowTypes, string> prefab = WindowManager.instance.prefabNames.First(a => a.Value == wpc.name.Replace("(Clone)", string.Empty));
            List<WindowTypes> lst = new List<WindowTypes>
            {
                WindowTypes.GameOverWindow,
                WindowTypes.TournGameOver,
                WindowTypes.VictoryWindow,
                WindowTypes.TournamentWindow,
                WindowTypes.Options,
				WindowTypes.Matchmaker
            };
            // Windows in the list have their own close routine that may do more than close; any
            // other window is simply closed.
            if (!lst.Contains(prefab.Key))
                wpc.Close();
            else if (prefab.Key == WindowTypes.GameOverWindow)
                (wpc.mainWindowScript as GameOverWindow).LevelMapButtonClick();
            else if (prefab.Key == WindowTypes.TournGameOver)
                (wpc.mainWindowScript as TournLoseWindow).TryClose();
            else if (prefab.Key == WindowTypes.VictoryWindow)
                (wpc.mainWindowScript as VictoryWindow).TryClose();
            else if (prefab.Key == WindowTypes.TournamentWindow)
                (wpc.mainWindowScript as TournamentWindow).TryClose();
            else if (prefab.Key == WindowTypes.Options)
                (wpc.mainWindowScript as OptionsController).TryClose();
			else if (prefab.Key == WindowTypes.Matchmaker)
				(wpc.mainWindowScript as NetworkMatchmakingPanel).TryClose();
        }
        else if (Application.loadedLevelName == "StartScene")
        {//MAIN MENU
            // Saves before asking whether to quit, so progress is stored even if the player
            // confirms.
            if (mainMenu.activeSelf)
            {
                SaveLoader.Save();
                WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.Dialog, new Vector3(0, 2000, -10));

                (windowPanelController.mainWindowScript as Dialog).Init(() => { Application.Quit(); },
                    null,
                    DialogButtonTextTypes.Yes,
                    DialogButtonTextTypes.No,
                    DialogTextTypes.real_quit);
            }
            else
            {
                // Reading map and networkMap here instantiates either one that does not exist yet.
                if (map.activeSelf)
                {
                    FromMapToMainMenu();
                }
				if(networkMap.activeSelf)
				{
					FromNetworkMapToMainMenu();
				}
            }
        }
        else if (NetworkManager.NetworkGame || NetworkManager.BotGame)
        {
            // Confirming leaves the match: level data is cleared, StartScene reloads to the main
            // menu and the network session is disconnected.
            WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.Dialog, new Vector3(0, 2000, -20));
            (windowPanelController.mainWindowScript as Dialog).Init(() => { ProfileService.instance.currentLevelData = null; GameService.instance.mainWorkflow.FromLevelToMainMenu(); NetworkManager.Instance.Disconnect();},
                    null,
                    DialogButtonTextTypes.Yes,
                    DialogButtonTextTypes.No,
                    DialogTextTypes.real_quit);
        }
        else//GAME PLAY
        {
            WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.PauseMenu, new Vector3(0, 2000, -20));
            (windowPanelController.mainWindowScript as PauseMenuController).Init();
        }
    }

	/// <summary>
	/// Sends a one-element list holding the current user and reads the first returned commander
	/// into the profile's commander skills.
	/// </summary>
	void LoadUserCommanderData(){
		TournamentServerManager tsm = TournamentServerManager.Instance;
		List<IWFacebookUserEntity> lst = new List<IWFacebookUserEntity>();
		lst.Add(FBWrapper.Instance.CurrentUser);
		tsm.LoadTowerCommanders(lst, commanders => {
			ProfileService.instance.playerCommanderSkills = new PlayerCommanderSkills(commanders[0]);
		}
		);
	}
}
