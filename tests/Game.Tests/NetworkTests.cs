using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using Deadzone.Managers;
using UnityEngine;
using Xunit;

// PvP and co-op games: the network map, matchmaking against a player met in a room or the bot, the level, and
// the bot's choice of layout.
[Collection("Game")]
public class NetworkTests : GameRun
{
	public override void Dispose()
	{
		if (NetworkManager.Instance != null)
		{
			NetworkManager.Instance.Disconnect();
		}
		RoomServer.Reset();
		base.Dispose();
	}

	// The main menu's PvP button with 1000 stars (the tips seen): the network map.
	static void OpenPvPMap()
	{
		StartTests.StartGame();
		foreach (BaseTutorial tutorial in ProfileService.instance.tutorialData.tutorials)
		{
			tutorial.CloseTip();
		}
		ProfileService.instance.commonData.stars = 1000;
		Send("ui.main.menu(Clone)", "PvPButtonClick");
		PlayerLoop.RunFrames(5);
	}

	// The first level's card on the network map.
	static void ChooseFirstPvPLevel()
	{
		OpenPvPMap();
		Send("ui.network.map.level.element(Clone)", "OnLevelSelect");
	}

	[Fact]
	public void WithNoOpponentTheBetIsTakenAndTheBotPlaysTheOtherSide()
	{
		ChooseFirstPvPLevel();
		int bet = NetworkManager.Instance.Level.bet;
		PlayerLoop.RunFrames(100);

		Assert.True(NetworkManager.BotGame);
		Assert.False(NetworkManager.NetworkGame);
		Assert.Equal(1000 - bet, ProfileService.instance.commonData.stars);
		Assert.Equal("Emily", NetworkManager.Instance.Opponent.friend.nickName);

		PlayerLoop.RunFrames(300);
		Assert.NotNull(GameService.instance.levelManager);
		Assert.IsType<CleverNetworkBot>(NetworkManager.Instance.Bot);
		Assert.Equal("Emily", UINetworkController.instance.opponentName.text);
		// The bot builds its planned towers on its own places.
		Assert.Contains(GameService.instance.levelManager.towerPlaces, a => a.team == NetworkManager.OpponentTeam && a.tower != null);
		Assert.DoesNotContain(GameService.instance.levelManager.towerPlaces, a => a.team == NetworkManager.Team && a.tower != null);

		// Played on, wave after wave, the bot plans, builds and upgrades without a fault until one side falls.
		Send("ScreenUIController", "PlayButtonClick");
		Send("ScreenUIController", "SpeedButtonClick");
		for (int i = 0; i < 40 && !ProfileService.instance.currentLevelData.finished && ProfileService.instance.currentLevelData.lives > 0; i++)
		{
			PlayerLoop.RunFrames(300);
			PlayerLoop.Click(9000f, 9000f);
		}
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void OneTapOnACardOfTheMapOpenedAgainActsOnce()
	{
		OpenPvPMap();
		Send("ui.network.map(Clone)", "FromMapToMainMenu");
		Send("ui.main.menu(Clone)", "PvPButtonClick");
		PlayerLoop.RunFrames(5);
		ProfileService.instance.commonData.stars = 0;
		IWFlurryWrapper.Calls.Clear();

		// Too few stars for the bet: the bank opens to buy them, once.
		Find<NetworkLevelCard>("ui.network.map.level.element(Clone)").mouseEventReceiver.ClickReceive(Vector3.zero);
		PlayerLoop.RunFrames(5);

		Assert.Single(IWFlurryWrapper.Calls, "show_bank tab=stars");
	}

	// The bot's first tower on a loaded bot level.
	static BaseTower BotTower()
	{
		ChooseFirstPvPLevel();
		PlayerLoop.RunFrames(400);
		return GameService.instance.levelManager.towerPlaces.First(a => a.team == NetworkManager.OpponentTeam && a.tower != null).tower;
	}

	[Fact]
	public void TheBotsUpgradeToTheLastLevelIsPaidOnce()
	{
		BaseTower tower = BotTower();
		while (tower.descriptor.next[0].next.Count > 0)
		{
			tower.descriptor = tower.descriptor.next[0];
		}
		tower.experience = tower.descriptor.experience;
		tower.health = tower.descriptor.health;
		CleverNetworkBot bot = NetworkManager.Instance.Bot;
		int price = tower.descriptor.next[0].gamePrice;

		bot.Money = 1000;
		PlayerLoop.RunFrames(150);

		Assert.Empty(tower.descriptor.next);
		Assert.Equal(1000 - price, bot.Money);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ADamagedTowerSoldByTheBotIsNotRepairedAfterwards()
	{
		BaseTower tower = BotTower();
		tower.health = tower.descriptor.health / 2;
		CleverNetworkBot bot = NetworkManager.Instance.Bot;
		int money = bot.Money + (int)(tower.descriptor.fullGamePrice * UpgradeDescriptor.sellCoef) - (int)Math.Ceiling(tower.descriptor.fullGamePrice * UpgradeDescriptor.repairCoef / 2);

		typeof(CleverNetworkBot).GetMethod("SellTower", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(bot, new object[] { tower, null });
		PlayerLoop.RunFrames(150);

		Assert.Equal(money, bot.Money);
	}

	// The other player waits in the room of the first level; the player chooses that level.
	static RoomClient MeetInTheFirstPvPLevel()
	{
		OpenPvPMap();
		NetworkLevelDescriptor level = NetworkManager.Instance.PvPLevels[0];
		RoomClient other = RoomServer.Join(NetworkGameTypes.PvP + "." + level.level + "." + level.bet,
			new Dictionary<string, string> { { "name", "Ann" }, { "id", "ann" }, { "level", "7" } });
		Send("ui.network.map.level.element(Clone)", "OnLevelSelect");
		return other;
	}

	[Fact]
	public void TwoClientsMeetInTheRoomAndExchangeTheGamesEvents()
	{
		RoomClient other = MeetInTheFirstPvPLevel();
		NetworkLevelDescriptor level = NetworkManager.Instance.Level;
		PlayerLoop.RunFrames(10);

		Assert.True(NetworkManager.NetworkGame);
		Assert.False(NetworkManager.BotGame);
		Assert.False(NetworkManager.IsMaster);
		Assert.Equal("Ann", NetworkManager.Instance.Opponent.friend.nickName);
		Assert.Equal(7, NetworkManager.Instance.Opponent.friend.level);
		Assert.Equal(1000 - level.bet, ProfileService.instance.commonData.stars);

		PlayerLoop.RunFrames(200);
		Assert.NotNull(GameService.instance.levelManager);
		Assert.Null(NetworkManager.Instance.Bot);

		// The other player builds on his first place and loses lives; this side shows both.
		TowerTargetPlace hisFirst = GameService.instance.levelManager.towerPlaces.First(a => a.team == NetworkManager.Team);
		other.Send("tower placed " + hisFirst.id + " BulletsTower");
		other.Send("lives 3");
		PlayerLoop.RunFrames(2);
		Assert.Equal(3, NetworkManager.Instance.OpponentLives);
		TowerTargetPlace mirror = GameService.instance.levelManager.towerPlaces.First(a => a.team == NetworkManager.OpponentTeam);
		Assert.IsType<RiflemanTower>(mirror.tower);

		// What this side does reaches him.
		NetworkManager.Instance.OnBastionBreakthrough(19);
		string message;
		Assert.True(other.TryReceive(out message));
		Assert.Equal("lives 19", message);
	}

	[Fact]
	public void TheOpponentsBastionFallingWinsTwiceTheBetAndARematchPlaysTheLevelAgain()
	{
		RoomClient other = MeetInTheFirstPvPLevel();
		PlayerLoop.RunFrames(210);
		int stars = ProfileService.instance.commonData.stars;

		other.Send("bastion fell");
		PlayerLoop.RunFrames(2);
		Assert.True(ProfileService.instance.currentLevelData.finished);
		// The heroes panel shows; its Finish button ends the match.
		PlayerLoop.Send(GameService.instance.screenUIController.heroesPanel.gameObject, "FinishButtonClick", null);
		PlayerLoop.RunFrames(2);

		Assert.Equal(stars + 2 * NetworkManager.Instance.Level.bet, ProfileService.instance.commonData.stars);
		Assert.Equal("Victory!", PlayerLoop.FindActive("titleLabel").GetComponent<tk2dTextMesh>().text);

		// Both ask for a rematch: the same level starts again.
		other.Send("rematch");
		PlayerLoop.RunFrames(2);
		Send("ui.matchmaker(Clone)", "OnRematchButtonClick");
		PlayerLoop.RunFrames(200);
		Assert.False(ProfileService.instance.currentLevelData.finished);
		Assert.NotNull(GameService.instance.levelManager);
		string message;
		while (other.TryReceive(out message) && message != "rematch")
		{
		}
		Assert.Equal("rematch", message);
	}

	// The bot's planning over a loaded bot level: three empty places.
	static List<BotSimulator.SimpleTower> BotLevelPlaces()
	{
		ChooseFirstPvPLevel();
		PlayerLoop.RunFrames(200);
		BotSimulator.results.Clear();
		return GameService.instance.levelManager.towerPlaces.Where(a => a.team == NetworkManager.OpponentTeam).Take(3)
			.Select(a => new BotSimulator.SimpleTower(null, a.cachedTransform.position)).ToList();
	}

	[Fact]
	public void TheLayoutSearchTriesEveryAffordableLayoutOnce()
	{
		List<BotSimulator.SimpleTower> places = BotLevelPlaces();

		BotSimulator.Simulate(0, 150, 0, places, 0, GameService.instance.levelManager.missionDescriptor);

		List<string> layouts = BotSimulator.results.Select(r => string.Join(";", r.towers.Select(t => t.descriptor == null ? "-" : t.descriptor.type.ToString()))).ToList();
		Assert.Equal(layouts.Count, layouts.Distinct().Count());
		Assert.Contains("-;-;-", layouts);
		Assert.All(BotSimulator.results, r => Assert.True(r.towers.Where(t => t.descriptor != null).Sum(t => t.descriptor.gamePrice) <= 150));
		// Bullets towers (70) fit twice in 150.
		Assert.Contains("BulletsTower;BulletsTower;-", layouts);
	}

	[Fact]
	public void AnOwnedBulletsTowerIsNeverSoldInAnyLayout()
	{
		List<BotSimulator.SimpleTower> places = BotLevelPlaces();
		UpgradeDescriptor bullets = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_1);
		places[0].Init(bullets);

		BotSimulator.SellAnyAndSimulate(0, 150, 0, places, places[0].sellPrice, GameService.instance.levelManager.missionDescriptor);

		Assert.NotEmpty(BotSimulator.results);
		Assert.All(BotSimulator.results, r => Assert.Same(bullets, r.towers[0].descriptor));
	}
}
