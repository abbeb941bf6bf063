/// <summary>
/// The game's hub, made on first use and kept for the whole run. The managers of a scene register
/// themselves here from their Awake; the data collections are read from Resources the first time
/// they are asked for; the game mode says whether the level runs.
/// </summary>
class GameService
{
	private static GameService _instance;

	public static GameService instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameService();
			}
			return _instance;
		}
	}

	public SoundManager soundManager;

	private WorldsDescriptorCollection _worldDescriptorCollection;
	private ShopDescriptionCollection _shopDescriptorCollection;
	private EnemyUnitDescriptorCollection _enemyUnitDescriptorCollection;
	private LevelPrizesCollection _levelPrizesCollection;
	private NetworkingData _networkingData;
	private CommanderData _commanderData;

	public WorldsDescriptorCollection worldDescriptorCollection
	{
		get
		{
			if (_worldDescriptorCollection == null)
			{
				_worldDescriptorCollection = new WorldsDescriptorCollection();
			}
			return _worldDescriptorCollection;
		}
	}

	public ShopDescriptionCollection shopDescriptorCollection
	{
		get
		{
			if (_shopDescriptorCollection == null)
			{
				_shopDescriptorCollection = new ShopDescriptionCollection();
			}
			return _shopDescriptorCollection;
		}
	}

	public EnemyUnitDescriptorCollection enemyUnitDescriptorCollection
	{
		get
		{
			if (_enemyUnitDescriptorCollection == null)
			{
				_enemyUnitDescriptorCollection = new EnemyUnitDescriptorCollection();
			}
			return _enemyUnitDescriptorCollection;
		}
	}

	public LevelPrizesCollection levelPrizesCollection
	{
		get
		{
			if (_levelPrizesCollection == null)
			{
				_levelPrizesCollection = new LevelPrizesCollection();
			}
			return _levelPrizesCollection;
		}
	}

	public NetworkingData networkingData
	{
		get
		{
			if (_networkingData == null)
			{
				_networkingData = NetworkingXMLReader.Read();
			}
			return _networkingData;
		}
	}

	public CommanderData commanderData
	{
		get
		{
			if (_commanderData == null)
			{
				_commanderData = CommanderXMLReader.Read();
			}
			return _commanderData;
		}
	}

	private GameModes _mode = GameModes.Play;

	/// <summary>
	/// The mode a Pause or WindowPause left, which Play goes back to.
	/// </summary>
	private GameModes modeBeforePause = GameModes.Play;

	/// <summary>
	/// Play: the level runs (the time manager ticks, units and bullets move); Pause: paused by the
	/// player or the game; WindowPause: a window is open over it. Each change fires GameModeChanged.
	/// Time.timeScale is left alone, so the menus and the shop's timers keep running.
	/// </summary>
	public GameModes mode
	{
		get { return _mode; }
		private set
		{
			if (_mode != value)
			{
				_mode = value;
				EventDispatcher.instance.FireEvent(EventTypes.GameModeChanged);
			}
		}
	}

	public void Pause()
	{
		PauseAs(GameModes.Pause);
	}

	/// <summary>
	/// A window opened: the level stops under it.
	/// </summary>
	public void WindowPause()
	{
		PauseAs(GameModes.WindowPause);
	}

	private void PauseAs(GameModes pauseMode)
	{
		if (mode != pauseMode)
		{
			modeBeforePause = mode;
			mode = pauseMode;
		}
	}

	/// <summary>
	/// Goes back to the mode the last pause left: a window closed over a game the player had paused
	/// leaves it paused.
	/// </summary>
	public void Play()
	{
		mode = modeBeforePause;
		modeBeforePause = GameModes.Play;
	}

	/// <summary>
	/// The player's play (or speed) button: runs the level whatever paused it.
	/// </summary>
	public void ForcePlay()
	{
		modeBeforePause = GameModes.Play;
		mode = GameModes.Play;
	}
}
