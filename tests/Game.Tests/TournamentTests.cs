using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Tournaments against the tournament server stand-in (stubs/TournamentServer, tournament.json): the player
// (Alex) was second of three in the finished bronze tournament 1; the silver tournament 2 runs now on level 1, led by
// Maria with 2500.
[Collection("Game")]
public class TournamentTests : GameRun
{
	public TournamentTests()
	{
		TournamentServer.Start();
		TournamentServer.Reset();
		IWFlurryWrapper.Calls.Clear();
	}

	public override void Dispose()
	{
		FB.Logout();
		TournamentServer.Reset();
		base.Dispose();
	}

	// From the main menu: the tournament window, signed in to Facebook there.
	static TournamentWindow OpenTournament()
	{
		Send("ui.main.menu(Clone)", "TournamentButtonClick");
		PlayerLoop.RunFrames(2);
		Send("ui.tournament(Clone)", "EnterButtonClick");
		PlayerLoop.RunFrames(20);
		return PlayerLoop.FindActive("ui.tournament(Clone)").GetComponent<TournamentWindow>();
	}

	static Hashtable Tournament(int id)
	{
		return ((ArrayList)TournamentServer.Data["tournaments"]).Cast<Hashtable>().First(t => Convert.ToInt32(t["id"]) == id);
	}

	static Hashtable Entry(int tournament, string name)
	{
		string id = name == "Alex" ? "100000000000001" : name == "Maria" ? "100000000000002" : "100000000000003";
		return ((ArrayList)((ArrayList)Tournament(tournament)["groups"])[0]).Cast<Hashtable>().First(e => id.Equals(e["facebook_id"]));
	}

	[Fact]
	public void TheTournamentIsPlayedFromTheWindowToTheLoss()
	{
		StartTests.StartGame();

		TournamentWindow window = OpenTournament();

		// The last tournament's result: second in bronze, its prize (XML/networking) credited.
		TournamentEndWindow results = PlayerLoop.FindActive("ui.tourn.completed(Clone)").GetComponent<TournamentEndWindow>();
		Assert.Equal(new[] { "Maria", "Alex", "John" }, results.lines.Take(3).Select(l => l.name.text));
		Assert.Contains("receive_stars summ=250, target=tournament_second_position", IWFlurryWrapper.Calls);
		// Registered in the current tournament's group: its top players, league and time left.
		Assert.Equal(new[] { "Maria", "John", "Alex" }, window.playerlist.Select(l => l.name.text));
		Assert.Equal("SILVER LEAGUE", window.league.text);
		Assert.Equal("02", window.daysField.text);

		Send("ui.tournament(Clone)", "BattleButtonClick");
		PlayerLoop.RunFrames(150);
		Assert.Equal(WorldTypes.Tournament, GameService.instance.mainWorkflow.loadedWorld);
		Assert.Equal("0", PlayerLoop.FindActive("TournBlock").GetComponent<TournCounter>().tournCounter.text);

		// The live score (without the starting money) against the leader's 2500.
		ProfileService.instance.currentLevelData.money += 700;
		PlayerLoop.RunFrames(1);
		TournCounter counter = PlayerLoop.FindActive("TournBlock").GetComponent<TournCounter>();
		Assert.Equal("700", counter.tournCounter.text);
		Assert.Equal(0.28f, counter.progressBar.Value, 3);

		ProfileService.instance.currentLevelData.lives = 0;
		PlayerLoop.RunFrames(10);

		TournLoseWindow lose = PlayerLoop.FindActive("ui.tourn.game.over(Clone)").GetComponent<TournLoseWindow>();
		Assert.Equal("700", lose.scoreField.text);
		Assert.Equal(700L, Convert.ToInt64(Entry(2, "Alex")["score"]));
		Assert.Equal(new[] { "Maria", "John", "Alex" }, lose.playerlist.Select(l => l.name.text));
	}

	[Fact]
	public void AFinishedTournamentsPrizeIsCreditedOnce()
	{
		Entry(1, "Alex")["score"] = 9000;
		StartTests.StartGame();

		OpenTournament();
		Assert.NotNull(PlayerLoop.FindActive("ui.tourn.win(Clone)"));
		Assert.Contains("receive_stars summ=500, target=tournament_win_window", IWFlurryWrapper.Calls);
		int stars = ProfileService.instance.commonData.stars;

		Send("ui.tournament(Clone)", "FromTournToMainMenu");
		PlayerLoop.RunFrames(20);
		OpenTournament();
		Assert.Equal(stars, ProfileService.instance.commonData.stars);
	}

	[Fact]
	public void AnAnswerWithAStaleTimestampIsRejected()
	{
		TournamentServer.TimestampShift = TimeSpan.FromMinutes(-11);
		StartTests.StartGame();
		int stars = ProfileService.instance.commonData.stars;

		TournamentWindow window = OpenTournament();

		Assert.Null(PlayerLoop.FindActive("ui.tourn.completed(Clone)"));
		Assert.Equal(stars, ProfileService.instance.commonData.stars);
		Assert.Equal("SILVER LEAGUE", window.league.text);
	}

	[Fact]
	public void AnAnswerFromAServerClockAMinuteAheadIsAccepted()
	{
		TournamentServer.TimestampShift = TimeSpan.FromMinutes(1);
		StartTests.StartGame();

		OpenTournament();

		Assert.NotNull(PlayerLoop.FindActive("ui.tourn.completed(Clone)"));
	}

	[Fact]
	public void AnInvalidTournamentAfterRegistrationLeavesTheBattleDisabled()
	{
		// The current tournament comes back without a valid id.
		Tournament(2)["id"] = 0;
		StartTests.StartGame();

		TournamentWindow window = OpenTournament();

		Assert.False(window.battleButton.collider.enabled);
	}

	[Fact]
	public void AnErrorStatusLeavesTheWindowCountingToTheNextTournament()
	{
		// No tournament runs now: registration answers an error; the next one starts in a day.
		Tournament(2)["start_hours"] = 24.0;
		StartTests.StartGame();

		TournamentWindow window = OpenTournament();

		Assert.True(window.noTournamentBlock.activeSelf);
		Assert.False(window.enteredBlock.activeSelf);
		Assert.Equal("SILVER LEAGUE", window.league.text);
		Assert.Equal("00", window.daysField.text);
		Assert.Equal("23", window.hoursField.text);
	}
}
