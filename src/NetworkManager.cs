using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;

namespace Deadzone.Managers;

/// <summary>
/// The network games, PvP and co-op: which one is being played (the static flags), its level and
/// bet, the opponent (or partner) and their lives and avatar, and the units the player sends.
/// The player is Team1 and the other side Team2 (on each player's own level). InitNetworkGame
/// starts the matchmaking: the player joins the game server's room of the game type, level and bet
/// (RoomServer, in memory in this process). A player met there within matchmakingTime is the
/// opponent: the game becomes a network game, and the two send each other what happens (towers,
/// units, lives, the bastion's fall, rematch). Else the bot takes the other side: the game becomes
/// a bot game, the opponent is the friend bot, and the level loads. On the level NewLevelManager
/// calls OnLevelLoaded, which starts the bot: CleverNetworkBot against the player in PvP,
/// NetworkCoopBot beside the player in co-op. Made once at start by Initialize and kept across
/// scenes.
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
	/// Playing against (or beside) a player met in the game server's room.
	/// </summary>
	public static bool NetworkGame;

	/// <summary>
	/// Playing against (or beside) the bot.
	/// </summary>
	public static bool BotGame;

	/// <summary>
	/// This side decides the shared things (the deaths of the co-op units): the only side of a bot
	/// game, the one who opened the room of a network game.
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

	/// <summary>
	/// The connection to the game server's room of the match (null in a bot game).
	/// </summary>
	private RoomClient room;
	private bool rematchSent;
	private bool rematchReceived;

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
		LeaveRoom();
		IWFacebookUserEntity user = FBWrapper.Instance.CurrentUser;
		Dictionary<string, string> properties = new Dictionary<string, string>();
		properties["name"] = string.IsNullOrEmpty(user.id) ? "Player" : user.nickName;
		properties["id"] = string.IsNullOrEmpty(user.id) ? "player" : user.id;
		properties["level"] = GetPlayerLevel().ToString();
		room = RoomServer.Join(gameType + "." + level.level + "." + level.bet, properties);
		StartCoroutine(MatchmakingCoroutine());
	}

	/// <summary>
	/// Waits matchmakingTime for a player in the room: met, he is the opponent; else the room is
	/// left and the bot takes the other side. Then, after the bets are shown, the level loads.
	/// </summary>
	private IEnumerator MatchmakingCoroutine()
	{
		// At least a frame: the matchmaking panel opens after InitNetworkGame and then listens.
		float waited = 0f;
		do
		{
			yield return null;
			waited += Time.deltaTime;
		}
		while (room.Peer == null && waited < matchmakingTime);
		if (room.Peer != null)
		{
			NetworkGame = true;
			IsMaster = room.IsMaster;
			Dictionary<string, string> properties = room.Peer.Properties;
			IWFacebookUserEntity friend = new IWFacebookUserEntity(properties["name"], properties["id"], null, false);
			friend.level = int.Parse(properties["level"]);
			Opponent = new TowerCommander(friend);
		}
		else
		{
			LeaveRoom();
			BotGame = true;
			Opponent = new TowerCommander(FBWrapper.Instance.FriendBot);
		}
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
				Bot = bot;
				bot.Initialize(OpponentTeam, levelData.money, levelData.lives);
			}
			else
			{
				NetworkCoopBot bot = botObject.AddComponent<NetworkCoopBot>();
				Bot = bot;
				bot.Initialize(OpponentTeam, levelData.money, levelData.lives);
			}
		}
	}

	/// <summary>
	/// The match is over (won, lost or left): the bot stops and no more units are sent. The match's
	/// flags, level and opponent stay for the result panel until Disconnect.
	/// </summary>
	public void EndGame()
	{
		rematchSent = false;
		rematchReceived = false;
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
		LeaveRoom();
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
		SendToOpponent("unit " + descriptor.type);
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
		if (room == null)
		{
			return;
		}
		string message;
		while (room != null && room.TryReceive(out message))
		{
			Receive(message);
		}
		if (room != null && room.PeerLeft)
		{
			LeaveRoom();
			EventDispatcher.instance.FireEvent(EventTypes.NetworkOpponentDisconected);
		}
	}

	private void LeaveRoom()
	{
		if (room != null)
		{
			room.Leave();
			room = null;
		}
	}

	/// <summary>
	/// What the opponent's side sent: his towers are built and sold on his places of this level,
	/// his lives shown (his bastion's fall is this side's win), the units he bought sent along his path, and a rematch asked of both sides
	/// starts the match again.
	/// </summary>
	private void Receive(string message)
	{
		Debug.Log("NetworkManager: received '" + message + "'");
		string[] words = message.Split(' ');
		NewLevelManager levelManager = GameService.instance.levelManager;
		switch (words[0])
		{
			case "lives":
				SetOpponentLives(int.Parse(words[1]));
				break;
			case "bastion":
				SetOpponentLives(0);
				break;
			case "tower":
				if (levelManager == null || words[1] == "commander")
				{
					break;
				}
				TowerTargetPlace place = OpponentPlace(int.Parse(words[2]));
				if (words[1] == "placed")
				{
					GameObject tower = Instantiate(Resources.Load("Z_" + words[3])) as GameObject;
					tower.transform.position = place.cachedTransform.position + new Vector3(0, 0, -0.01f);
					tower.GetComponent<BaseTower>().Set(place, false);
				}
				else if (place.tower != null)
				{
					place.tower.Remove();
				}
				break;
			case "unit":
				if (words[1] == "died")
				{
					// His side decided the death of one of this side's units of that name.
					string name = message.Substring("unit died ".Length);
					EnemyUnit unit = battleUnits.Where(a => a.name == name).OrderBy(a => a.health > 0).FirstOrDefault();
					if (unit != null)
					{
						unit.isDeadOnServer = true;
					}
				}
				else if (levelManager != null)
				{
					networkWavesManager.SendOpponentUnit((EnemyType)System.Enum.Parse(typeof(EnemyType), words[1]));
				}
				break;
			case "rematch":
				rematchReceived = true;
				EventDispatcher.instance.FireEvent(EventTypes.NetworkOpponentRequestsRematch);
				Rematch();
				break;
		}
	}

	/// <summary>
	/// The opponent's lives; in PvP his last one lost finishes the level, as the bot's does.
	/// </summary>
	private void SetOpponentLives(int lives)
	{
		bool lost = OpponentLives > 0 && lives <= 0;
		OpponentLives = lives;
		if (lost && IsPvP && GameService.instance.levelManager != null)
		{
			GameService.instance.mainWorkflow.FinishLevel();
		}
	}

	/// <summary>
	/// The opponent's place matching his place id: the one at the same index among the places of
	/// the other team.
	/// </summary>
	private TowerTargetPlace OpponentPlace(int placeId)
	{
		List<TowerTargetPlace> places = GameService.instance.levelManager.towerPlaces;
		int index = places.Where(a => a.team == Team).ToList().FindIndex(a => a.id == placeId);
		return places.Where(a => a.team == OpponentTeam).ElementAt(index);
	}

	/// <summary>
	/// Both sides asked for a rematch: the same match starts again once the bets are shown.
	/// </summary>
	private void Rematch()
	{
		if (!rematchSent || !rematchReceived)
		{
			return;
		}
		rematchSent = false;
		rematchReceived = false;
		EventDispatcher.instance.FireEvent(EventTypes.NetworkRematchAccepted);
		StartCoroutine(RematchCoroutine());
	}

	private IEnumerator RematchCoroutine()
	{
		yield return new WaitForSeconds(startLevelDelay);
		GameService.instance.mainWorkflow.ToNetworkLevel(Level);
	}

	// What follows tells the other side of a network game what happened on this one, through the
	// room. In a bot game the bot reads the level itself, so nothing is sent.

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
		rematchSent = true;
		SendToOpponent("rematch");
		Rematch();
	}

	private void SendToOpponent(string message)
	{
		if (NetworkGame && room != null)
		{
			Debug.Log("NetworkManager: sent '" + message + "'");
			room.Send(message);
		}
	}
}
