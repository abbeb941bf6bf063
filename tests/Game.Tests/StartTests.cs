using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start as the host runs it: StartScene's root objects (host/Scenes.cs), then the player loop.
[Collection("Game")]
public class StartTests : GameRun
{
	// A fresh start of the program: no objects, no profile, no registered managers; the host builds StartScene
	// (Awake), then one second of frames runs Start and the loading screen's coroutine.
	internal static void StartGame()
	{
		Forget();
		// As the host does: the tournament server stand-in on 127.0.0.1, where the game sends its requests.
		TournamentServer.Start();
		PlayerLoop.SceneBuilder = Scenes.Build;
		PlayerLoop.LoadFirstScene("StartScene");
		PlayerLoop.RunFrames(30);
	}

	// What a run of the program leaves: its objects, its profile and the managers registered in Awake.
	internal static void Forget()
	{
		PlayerLoop.Reset();
		EventDispatcher.instance.ClearAll(true);
		ProfileService.instance = null;
		ProfileService.created = false;
		GameService.instance.mainWorkflow = null;
		GameService.instance.soundManager = null;
		GameService.instance.effectManager = null;
		CamerasManager.instance = null;
		LoadingScreen.instance = null;
		typeof(LanguageDispatcher).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		typeof(GoogleGameService).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void StartShowsTheLoadingScreenThenTheMainMenuWithMusicAndANewProfile()
	{
		StartGame();

		Assert.True(ProfileService.created);
		// The new profile has the host's single-player world with its twenty levels.
		Assert.Equal(20, ProfileService.instance.worlds[WorldTypes.SimpleMode].levels.Count);
		Assert.False(LoadingScreen.instance.gameObject.activeSelf);
		GameObject menu = PlayerLoop.FindActive("ui.main.menu(Clone)");
		Assert.NotNull(menu);
		Assert.Single(PlayerLoop.Components(menu).OfType<MainMenu>());
		AudioSource music = PlayerLoop.Components(GameService.instance.soundManager.gameObject).OfType<AudioSource>().Single(a => a.loop);
		Assert.Equal("music_menu", music.clip.name);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void StartLoadsTheSavedProfile()
	{
		StartGame();
		ProfileService.instance.commonData.stars = 1234;

		StartGame();

		Assert.True(ProfileService.created);
		Assert.Equal(1234, ProfileService.instance.commonData.stars);
		Assert.NotNull(PlayerLoop.FindActive("ui.main.menu(Clone)"));
	}

	[Fact]
	public void BackFromALevelTheMainMenuOpensOnceAndTheProfileIsNotLoadedAgain()
	{
		StartGame();
		GameService.instance.mainWorkflow.ToLevel(WorldTypes.SimpleMode, LevelTypes.Level_1);
		PlayerLoop.RunFrames(2);
		Send("ui.start.level(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
		ProfileService instance = ProfileService.instance;

		// StartScene again: its second MainWorkflow is not the game's.
		GameService.instance.mainWorkflow.FromLevelToMainMenu();
		PlayerLoop.RunFrames(90);

		Assert.Single(PlayerLoop.RootObjects(), o => o.name == "ui.main.menu(Clone)" && o.activeInHierarchy);
		Assert.Same(instance, ProfileService.instance);
	}
}
