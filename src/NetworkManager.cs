using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Deadzone.Managers;

/// <summary>
/// The network games, PvP and co-op: which one is being played (the static flags), its level and
/// bet, the opponent (or partner) and their lives and avatar, and the units the player sends.
/// The player is Team1 and the other side Team2. InitNetworkGame starts the matchmaking; no game
/// server answers here (Photon's part stays out), so after matchmakingTime the bot takes the other
/// side: the game becomes a bot game, the opponent is the friend bot, and the level loads. On the
/// level NewLevelManager calls OnLevelLoaded, which starts the bot: CleverNetworkBot against the
/// player in PvP, NetworkCoopBot beside the player in co-op. Made once at start by Initialize and
/// kept across scenes.
/// </summary>
internal class NetworkManager : MonoBehaviour
{
	public static NetworkManager Instance;

	/// <summary>
	/// A network game was chosen (InitNetworkGame) and not yet left (Disconnect).
	/// </summary>
	public static bool MultiplayerMode;
	public static bool IsPvP;
	public static bool IsCoop;

	/// <summary>
	/// Playing against a remote player through the game server; never the case here, where no
	/// server answers.
	/// </summary>
	public static bool NetworkGame;

	/// <summary>
	/// Playing against (or beside) the bot.
	/// </summary>
	public static bool BotGame;

	/// <summary>
	/// This side decides the shared things (the deaths of the co-op units): the only side of a bot
	/// game.
	/// </summary>
	public static bool IsMaster = true;

	public static Teams Team = Teams.Team1;
	public static Teams OpponentTeam = Teams.Team2;

	/// <summary>
	/// Seconds of looking for an opponent before the bot takes the other side, and then of showing
	/// the bets before the level loads.
	/// </summary>
	public float matchmakingTime = 3f;
	public float startLevelDelay = 3f;

	public NetworkLevelDescriptor Level;
	public TowerCommander Opponent;
	public int OpponentLives;
	public Texture PlayerAvatar;
	public Texture OpponentAvatar;

	/// <summary>
	/// The bot of a bot game (a CleverNetworkBot in PvP, a NetworkCoopBot in co-op), made on the
	/// level: its Team, Money and Health are what the level reads and changes.
	/// </summary>
	public dynamic Bot;

	public NetworkWavesManager networkWavesManager = new NetworkWavesManager();

	/// <summary>
	/// The units of the match alive on the level.
	/// </summary>
	public List<EnemyUnit> battleUnits = new List<EnemyUnit>();

	private System.Random random = new System.Random();

	public static void Initialize()
	{
		if (Instance != null)
		{
			return;
		}
		GameObject go = new GameObject("NetworkManager");
		DontDestroyOnLoad(go);
		Instance = go.AddComponent<NetworkManager>();
	}

	public List<NetworkPvPLevelDescriptor> PvPLevels
	{
		get { return GameService.instance.networkingData.pvpLevels; }
	}

	public List<NetworkCoopLevelDescriptor> CoopLevels
	{
		get { return GameService.instance.networkingData.coopLevels; }
	}

	public NetworkLevelDescriptor GetPvPLevelDescriptor(LevelTypes level)
	{
		return PvPLevels.FirstOrDefault(a => a.level == level);
	}

	public NetworkCoopLevelDescriptor GetCooperationLevelDescriptor(LevelTypes level)
	{
		return CoopLevels.FirstOrDefault(a => a.level == level);
	}

	/// <summary>
	/// The player's level as opponents see it: one more than the levels completed.
	/// </summary>
	public int GetPlayerLevel()
	{
		return ProfileService.instance.commonData.completedLevels + 1;
	}

	/// <summary>
	/// The random source of the things both sides of a match must choose alike (the infinite wave
	/// blocks): seeded anew for each match.
	/// </summary>
	public System.Random GetRandom()
	{
		return random;
	}

	/// <summary>
	/// The player chose a network level: the match is set up and the matchmaking starts.
	/// </summary>
	public void InitNetworkGame(NetworkGameTypes gameType, NetworkLevelDescriptor level)
	{
		StopAllCoroutines();
		Level = level;
		IsPvP = gameType == NetworkGameTypes.PvP;
		IsCoop = gameType == NetworkGameTypes.Cooperation;
		MultiplayerMode = true;
		NetworkGame = false;
		BotGame = false;
		IsMaster = true;
		Opponent = null;
		OpponentAvatar = null;
		Bot = null;
		battleUnits.Clear();
		networkWavesManager = new NetworkWavesManager();
		random = new System.Random((int)level.level * 1000 + level.bet);
		StartCoroutine(MatchmakingCoroutine());
	}

	/// <summary>
	/// No game server answers, so the bot takes the other side: the opponent is found, and after
	/// the bets are shown the level loads.
	/// </summary>
	private IEnumerator MatchmakingCoroutine()
	{
		yield return new WaitForSeconds(matchmakingTime);
		BotGame = true;
		Opponent = new TowerCommander(FBWrapper.Instance.FriendBot);
		EventDispatcher.instance.FireEvent(EventTypes.NetworkOpponentDetailsUpdated);
		EventDispatcher.instance.FireEvent(EventTypes.NetworkOpponentFound);
		yield return new WaitForSeconds(startLevelDelay);
		GameService.instance.mainWorkflow.ToNetworkLevel(Level);
	}

	/// <summary>
	/// Every level calls it once built; in a bot game the bot starts with the level's money and
	/// lives.
	/// </summary>
	public void OnLevelLoaded()
	{
		if (!MultiplayerMode)
		{
			return;
		}
		CurrentLevelData levelData = ProfileService.instance.currentLevelData;
		OpponentLives = levelData.lives;
		if (BotGame)
		{
			GameObject botObject = new GameObject("NetworkBot");
			if (IsPvP)
			{
				CleverNetworkBot bot = botObject.AddComponent<CleverNetworkBot>();
				bot.Initialize(OpponentTeam, levelData.money, levelData.lives);
				Bot = bot;
			}
			else
			{
				NetworkCoopBot bot = botObject.AddComponent<NetworkCoopBot>();
				bot.Initialize(OpponentTeam, levelData.money, levelData.lives);
				Bot = bot;
			}
		}
	}

	/// <summary>
	/// The match is over (won, lost or left): the bot stops and no more units are sent. The match's
	/// flags, level and opponent stay for the result panel until Disconnect.
	/// </summary>
	public void EndGame()
	{
		if (Bot != null)
		{
			Destroy(((Component)Bot).gameObject);
		}
		networkWavesManager.Clear();
	}

	/// <summary>
	/// The player leaves the network game (or its matchmaking).
	/// </summary>
	public void Disconnect()
	{
		StopAllCoroutines();
		EndGame();
		MultiplayerMode = false;
		NetworkGame = false;
		BotGame = false;
		IsPvP = false;
		IsCoop = false;
		IsMaster = true;
		Opponent = null;
		OpponentAvatar = null;
		Bot = null;
		battleUnits.Clear();
	}

	/// <summary>
	/// A unit bought for the opponent's side (PvP): it joins the queue of its type.
	/// </summary>
	public void EnqueueUnit(EnemyUnitDescriptor descriptor)
	{
		networkWavesManager.Enqueue(descriptor.type);
	}

	public void AddBattleUnit(EnemyUnit unit)
	{
		battleUnits.Add(unit);
	}

	public void RemoveBattleUnit(EnemyUnit unit)
	{
		battleUnits.Remove(unit);
	}

	void Update()
	{
		if (MultiplayerMode && GameService.instance.mode == GameModes.Play && GameService.instance.levelManager != null)
		{
			networkWavesManager.Tick(Time.deltaTime * GameService.instance.timeManager.timeScale);
		}
	}

	// What follows tells the other side of a network game what happened on this one. In a bot game
	// the bot reads the level itself, and no game server is there to carry a message, so nothing
	// is sent.

	public void OnTowerPlaced(int placeId, UpgradeTypes type)
	{
		SendToOpponent("tower placed " + placeId + " " + type);
	}

	public void OnTowerSelling(int placeId)
	{
		SendToOpponent("tower sold " + placeId);
	}

	public void SetTowerCommander(BaseTower tower)
	{
		SendToOpponent("tower commander " + tower.thisPlace.id + " " + tower.commander.friend.id);
	}

	public void OnBastionBreakthrough(int lives)
	{
		SendToOpponent("lives " + lives);
	}

	public void OnBastionFall()
	{
		SendToOpponent("bastion fell");
	}

	public void OnOpponentUnitDeath(EnemyUnit unit)
	{
		SendToOpponent("unit died " + unit.name);
	}

	public void SendRematchRequest()
	{
		SendToOpponent("rematch");
	}

	private void SendToOpponent(string message)
	{
		if (NetworkGame)
		{
			Debug.Log("NetworkManager: no game server to send '" + message + "' to");
		}
	}
}
