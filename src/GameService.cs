using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's hub, made on first use and kept for the whole run. The managers of a scene register
/// themselves here from their Awake; the data collections are read from Resources the first time
/// they are asked for; the game mode says whether the level runs.
/// </summary>
class GameService
{
	/// <summary>
	/// Level money per star: a price in level money paid in stars costs price / gold_silverCoef
	/// (a 70 tower costs 7 stars).
	/// </summary>
	public static int gold_silverCoef = 10;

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
	public MainWorkflow mainWorkflow;
	public NewLevelManager levelManager;
	public TimeManager timeManager;
	public EffectManager effectManager;
	public ScreenUIController screenUIController;
	public WorldScaling worldScaling;
	public BonusController bonusController;
	public OftenTemporaryObjectsManager oftenTemporaryObjectsManager;

	/// <summary>
	/// Keeps the count of the fading corpses on the level (a plain object, made with the hub).
	/// </summary>
	public DissolvingsManager dissolvingsManager = new DissolvingsManager();

	/// <summary>
	/// Each team's bastion on the level, as the bastions register themselves (Bastion.SetTeam).
	/// </summary>
	public Dictionary<Teams, Bastion> bastions = new Dictionary<Teams, Bastion>();

	/// <summary>
	/// The player's bastion: the one of the player's team.
	/// </summary>
	public Bastion bastion
	{
		get
		{
			Bastion result;
			bastions.TryGetValue(NetworkManager.Team, out result);
			return result;
		}
	}

	/// <summary>
	/// The store's products, as IWIAPManager answered them at start (null until it has).
	/// </summary>
	public List<IWIAPProduct> purchases;

	public IWIAPProduct GetProductById(string id)
	{
		if (purchases == null)
		{
			return null;
		}
		return purchases.FirstOrDefault(a => a.productId == id);
	}

	private WorldsDescriptorCollection _worldDescriptorCollection;
	private ShopDescriptionCollection _shopDescriptorCollection;
	private EnemyUnitDescriptorCollection _enemyUnitDescriptorCollection;
	private LevelPrizesCollection _levelPrizesCollection;
	private NetworkingData _networkingData;
	private CommanderData _commanderData;
	private AchievementCollection _achievementCollection;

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

	public AchievementCollection achievementCollection
	{
		get
		{
			if (_achievementCollection == null)
			{
				_achievementCollection = new AchievementCollection();
			}
			return _achievementCollection;
		}
	}

	private GameModes _mode = GameModes.Play;

	/// <summary>
	/// The modes each Pause or WindowPause left, the latest on top; Play goes back to it.
	/// </summary>
	private Stack<GameModes> modesBeforePause = new Stack<GameModes>();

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
		modesBeforePause.Push(mode);
		mode = pauseMode;
	}

	/// <summary>
	/// Goes back to the mode the last pause left, however pauses nest: a window or tip closed over a
	/// game the player (or the level's start) had paused leaves it paused.
	/// </summary>
	public void Play()
	{
		mode = modesBeforePause.Count > 0 ? modesBeforePause.Pop() : GameModes.Play;
	}

	/// <summary>
	/// The player's play (or speed) button: runs the level whatever paused it.
	/// </summary>
	public void ForcePlay()
	{
		modesBeforePause.Clear();
		mode = GameModes.Play;
	}
}
