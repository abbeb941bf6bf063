/*
 * Drives the in-level heads-up display: the money, stars and wave counters, the pause, speed and
 * menu buttons, the bank and shop shortcuts, and the panels that slide over the wave block. Awake
 * registers the controller in GameService so other scripts reach it, for example the
 * wave-attackers items reposition its table through it. Start adjusts the layout for the loaded
 * world, subscribes the counter handlers, and calls each one once so the labels show current
 * values before the first event fires. Play, speed and StopPlay share the time-manager scale and
 * keep the two button sprites matching it.
 */
using UnityEngine;
using System.Linq;

class ScreenUIController: MonoBehaviour
{
	public Camera uiCamera;
	public CounterLabel moneyLabel;
	public CounterLabel starsLabel;
	public ScreenHeart heart;
	public tk2dTextMesh wavesCounterLabel;
	public ZombieHeroesPanel heroesPanel;
	public MovablePanel purchasePanel;
	public MovablePanel heroesMovablePanel;
	public BonusController bonusController;
	public FriendsPanelController friendsPanel;
	public Transform topPanel;
	public tk2dSprite speedSprite;
	public tk2dSprite playSprite;
	public tk2dSprite menuSprite;
    public WaveAttackersBlock waveAttackersBlock;
    public tk2dTiledSprite lowDarkSprite;
    public tk2dTiledSprite upDarkSprite;	
	public GameObject tournBlock;
	public Transform waveBlock;
	public GameObject prevWaveButton;
	public GameObject prevButtonOkBlock;
	
	void Awake()
	{
		// Registered in Awake rather than Start so the reference exists before other scripts'
		// Start methods run.
		GameService.instance.screenUIController = this;
		UpdateDarkBoundaries();
	}
	
	void Start()
	{
		if (GameService.instance.mainWorkflow.loadedWorld == WorldTypes.Tournament)
		{
			tournBlock.SetActive(true);
			// Tournament levels show an extra block, so the wave block is moved 100 units right to
			// make room.
			waveBlock.Translate(100, 0, 0);
		}
		if (GameService.instance.mainWorkflow.loadedWorld == WorldTypes.Normal)
		{
			if (ProfileService.instance.currentLevelData.infinityWave)
			{
				prevWaveButton.SetActive(false);
			}
		}

		EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged, LevelMoneyCountChangedHandler);
		// Each handler is called straight after subscribing so the label reflects the current
		// value instead of waiting for the first change event.
		LevelMoneyCountChangedHandler();
		EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, StarsCountChangedHandler);
		StarsCountChangedHandler();
		EventDispatcher.instance.Subscribe(EventTypes.NextWaveStarted, NextWaveStartedHandler);
		NextWaveStartedHandler();
		// The dark strips are recomputed on every resize, because their length depends on the
		// screen aspect ratio.
		EventDispatcher.instance.Subscribe(EventTypes.ScreenResized, UpdateDarkBoundaries);
		
		bonusController.Init();
	}
	
	void UpdateDarkBoundaries()
	{
        // Converts pixels to camera units: the orthographic camera spans twice its size
        // vertically, so with size 320 and a 640-pixel screen one pixel is one unit.
        float sizeCoef = (2*uiCamera.orthographicSize/Screen.height);
        // Continuing that example, a 1136-pixel-wide screen gives 1136 units, minus the fixed 436,
        // for a strip length of 700.
        float width = Screen.width * sizeCoef - 436;
        
        Vector2 dimensions = lowDarkSprite.dimensions;
		// The computed length goes into the y component, and the same dimensions are applied to
		// both strips.
		dimensions.y = width;
		lowDarkSprite.dimensions = dimensions;
		upDarkSprite.dimensions = dimensions;
	}

	public void MoneyButtonClick()
	{
	    if (ProfileService.instance.currentLevelData!=null) 
	    {
	        // && binds tighter than ||, so the bank stays closed when the level is finished and
	        // not endless, or whenever no lives are left.
	        if (ProfileService.instance.currentLevelData.finished && !ProfileService.instance.currentLevelData.infinityWave || ProfileService.instance.currentLevelData.lives<=0) 
	        {
	            return;
	        }
	    }
		WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.Bank, new Vector3(0, 2000, -9));
		(windowPanelController.mainWindowScript as ZombieBank).InitAsSilverPage();
	}

	public void LivesButtonClick()
	{
	    // Unlike the money and stars buttons, buying lives is also blocked in network and bot
	    // games, not only on finished or lost levels.
	    if (NetworkManager.NetworkGame || NetworkManager.BotGame || (ProfileService.instance.currentLevelData != null && (ProfileService.instance.currentLevelData.finished && !ProfileService.instance.currentLevelData.infinityWave || ProfileService.instance.currentLevelData.lives<=0)))
        {
            return;
        }
		WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.Bank, new Vector3(0, 2000, -9));
		(windowPanelController.mainWindowScript as ZombieBank).InitAsLivesPage();
	}

	public void StarsButtonClick()
	{
	    if (ProfileService.instance.currentLevelData != null) 
	    {
	        if (ProfileService.instance.currentLevelData.finished && !ProfileService.instance.currentLevelData.infinityWave || ProfileService.instance.currentLevelData.lives<=0) 
	        {
	            return;
	        }
	    }
		WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.Bank, new Vector3(0, 2000, -9));
		(windowPanelController.mainWindowScript as ZombieBank).InitAsBuyStars();
	}
	public void MenuButtonClick() 
	{
		var windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.PauseMenu, new Vector3(0, 2000, -1));
		(windowPanelController.mainWindowScript as PauseMenuController).Init();
	}

	public void SpeedButtonClick()
	{
	    if (NetworkManager.NetworkGame)
        {
            return;
        }
		// The speed toggles between 1 and 5. Speeding up also resumes a paused game and switches
		// the play button to the sprite PlayButtonClick uses when resuming.
		if (GameService.instance.timeManager.timeScale == 1)
		{
			GameService.instance.timeManager.timeScale = 5;
			speedSprite.SetSprite("HUD_part78");
			GameService.instance.ForcePlay();
			playSprite.SetSprite("HUD_part42");
		}
		else
		{
			GameService.instance.timeManager.timeScale = 1;
			speedSprite.SetSprite("HUD_part48");
		}
	}
	public void PlayButtonClick()
	{
		if (GameService.instance.mode == GameModes.Play)
		{
			GameService.instance.Pause();
			playSprite.SetSprite("HUD_part77");
			// Pausing always drops the speed back to 1 and resets the speed sprite, so the game
			// never resumes fast.
			GameService.instance.timeManager.timeScale = 1;
			speedSprite.SetSprite("HUD_part48");
		}
		else
		if (GameService.instance.mode == GameModes.Pause)
		{
			GameService.instance.ForcePlay();
			playSprite.SetSprite("HUD_part42");
		}
	}
	
	/// <summary>
	/// Same as the pause branch of PlayButtonClick, but it never resumes; callers use it to force a
	/// pause.
	/// </summary>
	public void StopPlay()
	{
		if (GameService.instance.mode == GameModes.Play)
		{
			GameService.instance.Pause();
			playSprite.SetSprite("HUD_part77");
			GameService.instance.timeManager.timeScale = 1;
			speedSprite.SetSprite("HUD_part48");
		}
	}
	
	public void HideTopPanel()
	{
		// Toggling once brings a scale of 5 back to 1 before the panel disappears; in a network
		// game SpeedButtonClick returns at once and the scale is left unchanged.
		if (GameService.instance.timeManager.timeScale != 1)
			SpeedButtonClick();
		topPanel.gameObject.SetActive(false);
	}
	
	public void ShowTopPanel()
	{
		topPanel.gameObject.SetActive(true);
	}
	
	public void HidePrevWaveButton()
	{
		prevWaveButton.SetActive(false);
	}

	void LevelMoneyCountChangedHandler()
	{
		moneyLabel.Count(ProfileService.instance.currentLevelData.money);
	}
	void StarsCountChangedHandler()
	{
		starsLabel.Count(ProfileService.instance.commonData.stars);
	}
	void NextWaveStartedHandler()
	{
		NewWaveManager waveManager = GameService.instance.levelManager.waveManager;
		if (GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament
			|| ProfileService.instance.currentLevelData.infinityWave)
		{
			// Tournament and endless levels show only the current wave number. Other levels show
			// it against the mission's total, for example 3/10.
			wavesCounterLabel.text = waveManager.displayedWave + "";
		}
		else
		{
			wavesCounterLabel.text = waveManager.displayedWave + "/" 
				+ (ProfileService.instance.currentLevelData.infinityWave 
						? waveManager.waves.Count 
						: GameService.instance.levelManager.missionDescriptor.waves.Count) + "";
		}
		
		// A fresh wave label is instantiated on every call, including the initial call from Start.
		GameObject nextWaveLabel = Instantiate(Resources.Load("ui.next.wave.label")) as GameObject;
		nextWaveLabel.GetComponent<NextWaveIndexLabel>().Init(waveManager.displayedWave);
	}

	public void ShowFriendsPanel()
	{
		// The wave attackers block, the wave block and the bonus bar slide out so the friends
		// panel can take their place; HideFriendsPanel reverses this.
		waveAttackersBlock.GetComponent<MovablePanel>().Hide();
		waveBlock.GetComponent<MovablePanel>().Hide();
		bonusController.GetComponent<MovablePanel>().Hide();
		// The panel is activated before UpdateView so the refresh runs on an active object.
		friendsPanel.gameObject.SetActive(true);
		friendsPanel.UpdateView();
		friendsPanel.GetComponent<MovablePanel>().Show();
	}
	
	public void HideFriendsPanel()
	{
		waveAttackersBlock.GetComponent<MovablePanel>().Show();
		waveBlock.GetComponent<MovablePanel>().Show();
		bonusController.GetComponent<MovablePanel>().Show();
		friendsPanel.GetComponent<MovablePanel>().Hide();
	}
	
	public void ShowHeroesPanel(bool afterFinish = false)
	{
		waveAttackersBlock.GetComponent<MovablePanel>().Hide();
		waveBlock.GetComponent<MovablePanel>().Hide();
		bonusController.GetComponent<MovablePanel>().Hide();
		heroesPanel.gameObject.SetActive(true);
		// afterFinish selects InitAfterFinish, the setup used when the panel opens after the level
		// ends.
		if (!afterFinish)
			heroesPanel.Init();
		else
			heroesPanel.InitAfterFinish();
		heroesPanel.GetComponent<MovablePanel>().Show();
	}
	
	public void HideHeroesPanel()
	{
		waveAttackersBlock.GetComponent<MovablePanel>().Show();
		waveBlock.GetComponent<MovablePanel>().Show();
		bonusController.GetComponent<MovablePanel>().Show();
		heroesPanel.GetComponent<MovablePanel>().Hide();
	}

	public void ShopButtonClick()
	{
		var zombieShopControllerPrefab = WindowManager.instance.OpenWindow(WindowTypes.UpgradesShop);
		(zombieShopControllerPrefab.mainWindowScript as ZombieShop).Init();
	}

	public void PrevWaveButtonClick()
	{
		prevButtonOkBlock.SetActive(true);
	}
	public void OkPrevWaveButtonClick()
	{
		// Going back one wave costs one crystal, which is deducted before the save is looked up.
		int crystallsCount = 1;

		if (ProfileService.instance.commonData.crystalls >= crystallsCount)
		{
			ProfileService.instance.commonData.crystalls -= crystallsCount;
			// Looks for the save taken before the previous wave: while wave 4 is displayed, it
			// looks for displayedWaveIndex 3.
			BeetweenWavesSave beetweenWavesSave = ProfileService.instance.beetweenWavesSaves.FirstOrDefault(a => a.displayedWaveIndex == GameService.instance.levelManager.waveManager.displayedWave - 1);
			
			if (beetweenWavesSave != null)
			{
				ProfileService.instance.beetweenWavesData.Init(beetweenWavesSave);
				GameService.instance.mainWorkflow.LoadWave(beetweenWavesSave);
			}
			else
			{
				// Without a matching save the crystal is still spent, and the whole level
				// restarts.
				GameService.instance.mainWorkflow.RestartLevel();
			}
		}
		else
		{
			// With too few crystals nothing is deducted, and the bank opens on its crystals page.
			WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.Bank);
			(windowPanelController.mainWindowScript as ZombieBank).InitAsCrystallsPage();
		}
		
		// The confirmation block closes in every case.
		prevButtonOkBlock.SetActive(false);
	}
	public void CancelPrevWaveButtonClick()
	{
		prevButtonOkBlock.SetActive(false);
	}
}
