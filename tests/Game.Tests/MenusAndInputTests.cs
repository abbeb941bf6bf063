/*
 * Most tests restart the game with StartTests.StartGame, then drive it as a player would: Send
 * calls a handler on a named object, PlayerLoop presses keys, clicks, drags and runs frames, and
 * the asserts read the live objects and the profile. Scene changes and timers only move forward
 * while frames run, so a RunFrames follows each load before anything checks the result. The sound
 * tests count the clip names recorded on SoundManager's non-looping source. The last three tests
 * build their objects by hand and never start the game.
 */
using System;
using System.IO;
using System.Linq;
using Deadzone.Managers;
using UnityEngine;
using Xunit;

// The main menu, the back key, the options, sounds, the language, input routing and the cheat panel.
[Collection("Game")]
public class MenusAndInputTests : GameRun
{
	// The sounds' source on SoundManager (the other one, looping, plays the music).
	static AudioSource SoundSource()
	{
		// Single throws unless SoundManager carries exactly one non-looping AudioSource, so this
		// helper also checks that there is only one sound source.
		return PlayerLoop.Components(GameService.instance.soundManager.gameObject).OfType<AudioSource>().Single(a => !a.loop);
	}

	static AudioSource MusicSource()
	{
		// Single likewise requires exactly one looping source, the music one.
		return PlayerLoop.Components(GameService.instance.soundManager.gameObject).OfType<AudioSource>().Single(a => a.loop);
	}

	// The first level as the player starts it: the map's level card, the start window's Play, then the loading
	// screen loads "Level".
	static void StartLevel()
	{
		// ToLevel opens Level_1's start window directly, and the two frames let it appear before
		// its Play button is sent.
		GameService.instance.mainWorkflow.ToLevel(WorldTypes.SimpleMode, LevelTypes.Level_1);
		PlayerLoop.RunFrames(2);
		Send("ui.start.level(Clone)", "PlayButtonClick");
		// Sixty frames give the loading screen time to bring up the "Level" scene before the
		// caller reads it.
		PlayerLoop.RunFrames(60);
		// A window the level opened (the first level's tutorial) is closed by the back key first.
		WindowPanelController open = WindowManager.instance.GetLastOpenedWindow();
		// With no window open the key is not pressed, because in a level Escape with nothing open
		// brings up the pause menu instead.
		if (open != null)
		{
			PlayerLoop.PressKey(KeyCode.Escape);
			Assert.False(open.IsOpened);
		}
	}

	[Fact]
	public void MainMenuButtonsOpenTheAchievementsTheOptionsAndTheMap()
	{
		StartTests.StartGame();

		Send("ui.main.menu(Clone)", "AchievButtonClick");
		AchievementWindowItem item = Find<AchievementWindowItem>("ui.achievement.item.Repair3Towers");
		Assert.Equal("Mechanic", item.title.text);
		Assert.Equal("Repair 3 towers.", item.description.text);
		Assert.Equal("0/3", item.progressLabel.text);
		Assert.Equal(ProfileService.instance.achievementsData.achievements.Count, Find<AchievementWindow>("ui.achievements(Clone)").items.Count);
		Send("ui.main.menu(Clone)", "SettingsButtonClick");
		Assert.NotNull(PlayerLoop.FindActive("ui.options(Clone)"));
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(30);

		Assert.NotNull(PlayerLoop.FindActive("ui.zombie.map(Clone)"));
		Assert.Null(PlayerLoop.FindActive("ui.main.menu(Clone)"));
	}

	[Fact]
	public void MoreGamesSavesTheProfileAndLoadReadsItBack()
	{
		StartTests.StartGame();
		ProfileService.instance.commonData.stars = 50;

		Send("ui.main.menu(Clone)", "MoreGamesButtonClick");
		// A change that is not saved (the stars property would save at once).
		ProfileService.instance.commonData._stars = 999;
		// Load replaces the in-memory data with the saved profile, so the 999 in the backing field
		// is lost and stars reads 50 again, the value MoreGames saved.
		Send("ui.main.menu(Clone)", "LoadButtonClick");

		Assert.Equal(50, ProfileService.instance.commonData.stars);
	}

	[Fact]
	public void BackKeyClosesTheLastWindowThenAsksToQuitAndYesQuits()
	{
		StartTests.StartGame();
		Send("ui.main.menu(Clone)", "AchievButtonClick");

		// The first Escape closes only the achievements window; the second, with no window open on
		// the main menu, asks to quit.
		PlayerLoop.PressKey(KeyCode.Escape);
		Assert.Null(PlayerLoop.FindActive("ui.achievements(Clone)"));
		PlayerLoop.PressKey(KeyCode.Escape);
		Dialog dialog = Find<Dialog>("ui.dialog(Clone)");
		Assert.Equal("Do you really want to quit?", dialog.textMesh.text);
		// The profile was saved before the question.
		Assert.True(File.Exists(SaveLoader.GetFilePath()));
		// Cancel closes the dialog and leaves QuitRequested false; only OkClick, after another
		// Escape reopens the question, sets it.
		Send("ui.dialog(Clone)", "CancelClick");
		Assert.Null(PlayerLoop.FindActive("ui.dialog(Clone)"));
		Assert.False(PlayerLoop.QuitRequested);
		PlayerLoop.PressKey(KeyCode.Escape);
		Send("ui.dialog(Clone)", "OkClick");

		Assert.True(PlayerLoop.QuitRequested);
	}

	[Fact]
	public void BackKeyOnTheMapReturnsToTheMainMenu()
	{
		StartTests.StartGame();
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(30);

		// On the map, Escape with nothing open goes back to the main menu instead of raising the
		// quit question, so no window is left open.
		PlayerLoop.PressKey(KeyCode.Escape);

		Assert.Null(PlayerLoop.FindActive("ui.zombie.map(Clone)"));
		Assert.NotNull(PlayerLoop.FindActive("ui.main.menu(Clone)"));
		Assert.Null(WindowManager.instance.GetLastOpenedWindow());
	}

	[Fact]
	public void OptionsChangeTheVolumesAndAreKeptAcrossARestart()
	{
		StartTests.StartGame();
		Send("ui.main.menu(Clone)", "SettingsButtonClick");

		// The music button takes the music volume and its bar to 0, and the effects button turns
		// enableEffects off; the sound volume keeps its 0.7.
		Send("ui.options(Clone)", "MusicButtonClick");
		Send("ui.options(Clone)", "EffectsButtonClick");
		Assert.Equal(0f, MusicSource().volume);
		Assert.Equal(0f, Find<OptionsController>("ui.options(Clone)").musicBar.Value);
		// The back key closes the options through their own close, which saves them.
		PlayerLoop.PressKey(KeyCode.Escape);
		Assert.Null(PlayerLoop.FindActive("ui.options(Clone)"));
		// Starting again reads the profile back from disk, so these values are the ones saved when
		// the options closed.
		StartTests.StartGame();

		Assert.Equal(0f, ProfileService.instance.options.musicVolume);
		Assert.Equal(0.7f, ProfileService.instance.options.soundVolume);
		Assert.False(ProfileService.instance.options.enableEffects);
		Assert.Equal(0f, MusicSource().volume);
		Assert.Equal(0.7f, SoundSource().volume);
	}

	[Fact]
	public void SoundsButtonTurnsTheSoundsOffAndOnAgain()
	{
		StartTests.StartGame();
		Send("ui.main.menu(Clone)", "SettingsButtonClick");

		// The sound button toggles between 0 and 1: the second click sets 1, not the earlier 0.7,
		// and leaves the music alone.
		Send("ui.options(Clone)", "SoundButtonClick");
		Assert.Equal(0f, SoundSource().volume);
		Send("ui.options(Clone)", "SoundButtonClick");

		Assert.Equal(1f, SoundSource().volume);
		Assert.Equal(0.7f, MusicSource().volume);
	}

	[Fact]
	public void ASoundPlaysOneOfItsVariantsNoMoreThanItsMaxCountAtOnce()
	{
		StartTests.StartGame();

		// Five requests, but max_count lets only three play, each as the base clip or one of its
		// variants.
		for (int i = 0; i < 5; i++)
		{
			GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadSmall);
		}

		// max_count="3", with the variants zombie_sound_0_1 and zombie_sound_0_2.
		Assert.Equal(3, SoundSource().Played.Count);
		Assert.All(SoundSource().Played, a => Assert.Contains(a, new[] { "zombie_sound_0", "zombie_sound_0_1", "zombie_sound_0_2" }));
	}

	[Fact]
	public void ASoundPlaysAgainOnlyAfterItsClipAndTimeout()
	{
		StartTests.StartGame();
		// zombie_step_1: max_count="1" timeout="0.5"; a blank clip lasts one second.
		GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps1);

		// The first play holds its place for 1.5 s (a one-second clip plus the 0.5 s timeout); the
		// test relies on 40 frames falling short of that and 50 frames passing it.
		PlayerLoop.RunFrames(40);
		GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps1);
		Assert.Single(SoundSource().Played);
		PlayerLoop.RunFrames(10);
		GameService.instance.soundManager.PlaySound(SoundNames.ZombieFootSteps1);

		Assert.Equal(2, SoundSource().Played.Count);
	}

	[Fact]
	public void OverlappingPlaysOfASoundHoldItsPlacesForTheirWholeClipAndTimeout()
	{
		StartTests.StartGame();
		// zombie_sound_0: max_count="3" timeout="0.2"; a blank clip lasts one second, so each play holds a place 1.2 s.
		for (int i = 0; i < 3; i++)
		{
			GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadSmall);
		}
		// A fire tower's shot (fire_tower_b_fast, else fire_tower_b): max_count="4" timeout="0.1", 1.1 s a play.
		for (int i = 0; i < 4; i++)
		{
			GameService.instance.soundManager.PlaySoundOr("fire_tower_b_fast", "fire_tower_b");
		}

		// Twenty frames are still inside the 1.2 s and 1.1 s holds, so both extra plays are
		// refused and the counts stay at 3 and 4.
		PlayerLoop.RunFrames(20);
		GameService.instance.soundManager.PlaySound(SoundNames.ZombieDeadSmall);
		GameService.instance.soundManager.PlaySoundOr("fire_tower_b_fast", "fire_tower_b");

		Assert.Equal(3, SoundSource().Played.Count(a => a.StartsWith("zombie_sound_0")));
		// All four shots were recorded as fire_tower_b, so PlaySoundOr played its second name
		// here.
		Assert.Equal(4, SoundSource().Played.Count(a => a == "fire_tower_b"));
	}

	[Fact]
	public void AnUnknownSoundPlaysNothing()
	{
		StartTests.StartGame();

		// An unknown name neither plays nor throws; the test goes on to its assert.
		GameService.instance.soundManager.PlaySound("no_such_sound");

		Assert.Empty(SoundSource().Played);
	}

	[Fact]
	public void WithRussianTheScreensShowTheRussianTexts()
	{
		// The language is set before StartGame, so the menus are built in Russian from the start.
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Russian");
		StartTests.StartGame();
		Assert.Equal("Защита башен", Find<tk2dTextMesh>("name").text);
		Assert.Equal("play_ru", Find<tk2dSprite>("play").CurrentSprite.name);
		Assert.Equal("Защита башен", Find<tk2dTextMesh>("name").text);
		Assert.Equal("play_ru", Find<tk2dSprite>("play").CurrentSprite.name);

		Send("ui.main.menu(Clone)", "AchievButtonClick");
		Assert.Equal("Механик", Find<AchievementWindowItem>("ui.achievement.item.Repair3Towers").title.text);
		// As in the English test, the first Escape closes the achievements and the second asks to
		// quit, here in Russian.
		PlayerLoop.PressKey(KeyCode.Escape);
		PlayerLoop.PressKey(KeyCode.Escape);

		Assert.Equal("Вы действительно хотите выйти?", Find<Dialog>("ui.dialog(Clone)").textMesh.text);
	}

	[Fact]
	public void AnUnknownTextKeyShowsTheKey()
	{
		StartTests.StartGame();

		// A missing key comes back as the key itself, not as null or an empty string.
		Assert.Equal("no_such_key", LanguageDispatcher.instance.GetString("no_such_key"));
	}

	[Fact]
	public void CheatPanelIsHiddenInABuildWithoutCheats()
	{
		StartTests.StartGame();

		// Without GAME_CHEATS the parameters have cheats off and no CheatBlock is active.
		Assert.False(GameService.instance.mainWorkflow.parameters.withCheats);
		Assert.Null(PlayerLoop.FindActive("CheatBlock"));
	}

	[Fact]
	public void MapCheatsAddStarsAndCrystalsAndOpenAllLevels()
	{
		Environment.SetEnvironmentVariable("GAME_CHEATS", "1");
		// The finally clears GAME_CHEATS even if StartGame throws, so later tests in the "Game"
		// collection start without cheats.
		try
		{
			StartTests.StartGame();
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_CHEATS", null);
		}
		Assert.NotNull(PlayerLoop.FindActive("CheatBlock"));
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(30);
		int stars = ProfileService.instance.commonData.stars;
		int crystalls = ProfileService.instance.commonData.crystalls;

		Send("ui.zombie.map(Clone)", "AddGoldButtonClick");
		Send("ui.zombie.map(Clone)", "AddCrystallsButtonClick");
		Send("ui.zombie.map(Clone)", "OpenAllButtonClick");

		// Each cheat button adds 10000 to its currency.
		Assert.Equal(stars + 10000, ProfileService.instance.commonData.stars);
		Assert.Equal(crystalls + 10000, ProfileService.instance.commonData.crystalls);
		Assert.All(ProfileService.instance.worlds[WorldTypes.SimpleMode].levels, a => Assert.True(a.opened));
	}

	[Fact]
	public void InALevelTheMusicStopsAndTheBackKeyOpensThePauseMenu()
	{
		StartTests.StartGame();
		StartLevel();
		// The music source stops inside a level; back in StartScene it plays again.
		Assert.False(MusicSource().isPlaying);

		PlayerLoop.PressKey(KeyCode.Escape);
		Assert.NotNull(PlayerLoop.FindActive("ui.pause.menu(Clone)"));
		Send("ui.pause.menu(Clone)", "ContinueButtonClick");
		Assert.Null(PlayerLoop.FindActive("ui.pause.menu(Clone)"));
		// A second Escape reopens the pause menu, this time for its Main Menu button.
		PlayerLoop.PressKey(KeyCode.Escape);
		Send("ui.pause.menu(Clone)", "MainMenuButtonClick");
		PlayerLoop.RunFrames(30);

		Assert.Equal("StartScene", Application.loadedLevelName);
		Assert.NotNull(PlayerLoop.FindActive("ui.main.menu(Clone)"));
		Assert.True(MusicSource().isPlaying);
	}

	[Fact]
	public void PauseMenuWaveButtonsLoadTheLatestBetweenWavesSaves()
	{
		StartTests.StartGame();
		StartLevel();
		// Four saves with nextWaveIndex 1 to 4 and displayedWaveIndex one higher; the pause menu
		// turns them into three wave buttons.
		for (int wave = 1; wave <= 4; wave++)
		{
			// What the level keeps when a wave is beaten (BeetweenWavesSave.Init).
			BeetweenWavesSave save = new BeetweenWavesSave();
			save.currentLevelData = ProfileService.instance.currentLevelData;
			save.nextWaveIndex = wave;
			save.displayedWaveIndex = wave + 1;
			// An empty tower list means the loaded save restores no towers.
			save.towers = new System.Collections.Generic.List<SavedTower>();
			ProfileService.instance.beetweenWavesSaves.Add(save);
		}

		PlayerLoop.PressKey(KeyCode.Escape);
		PauseMenuController menu = Find<PauseMenuController>("ui.pause.menu(Clone)");
		Assert.Equal(new[] { "W2", "W3", "W4" }, menu.waveButtons.Select(a => a.title.text));
		// Button 1, the middle of the three, loads the save whose nextWaveIndex is 3, and the
		// level scene is loaded again.
		Send("ui.wave.button.1", "Click");
		PlayerLoop.RunFrames(30);

		Assert.Equal(3, ProfileService.instance.beetweenWavesData.nextWaveIndex);
		Assert.Equal("Level", Application.loadedLevelName);
	}

	[Fact]
	public void DraggingTheLevelViewStopsAtItsBordersAndADoubleClickOrAPinchZooms()
	{
		StartTests.StartGame();
		StartLevel();
		WorldScaling view = GameService.instance.worldScaling;

		// The level's scroll plane is at x = 5000: the view follows the drag against the pointer.
		PlayerLoop.Drag(5000f, 0f, 5300f, 100f);
		// A drag of (+300, +100) moves the camera by (-300, -100) while z stays at -10.
		Assert.Equal(new Vector3(-300f, -100f, -10f), view.scaleCamera.transform.position);
		// The 2048-wide level shows 1024 at scale 1, so the view stops at x = -512.
		PlayerLoop.Drag(5000f, 0f, 5300f, 0f);
		Assert.Equal(-512f, view.scaleCamera.transform.position.x);
		// A double click halves the scale from 1 to 0.5, and orthographicSize follows it, 384 ×
		// 0.5 = 192.
		PlayerLoop.Click(5000f, 0f);
		PlayerLoop.Click(5000f, 0f);
		Assert.Equal(0.5f, view.curScale);
		Assert.Equal(192f, view.scaleCamera.orthographicSize);
		PlayerLoop.RunFrames(15);
		PlayerLoop.Click(5000f, 0f);
		PlayerLoop.Click(5000f, 0f);

		// A second double click goes back to scale 1 and size 384.
		Assert.Equal(1f, view.curScale);
		Assert.Equal(384f, view.scaleCamera.orthographicSize);
		// Two fingers spread to 1.6 times their distance zoom in by as much.
		PlayerLoop.Pinch(5000f, 0f, 1.6f);
		// 1 / 1.6 = 0.625, compared to three decimals.
		Assert.Equal(0.625f, view.curScale, 3);
	}

	[Fact]
	public void LevelCheatsStartTheNextWaveAndRestartIt()
	{
		StartTests.StartGame();
		// Cheats switched on after start but before the level loads are enough for the level to
		// show its CheatBlock.
		GameService.instance.mainWorkflow.parameters.withCheats = true;
		StartLevel();
		Assert.NotNull(PlayerLoop.FindActive("CheatBlock"));
		NewWaveManager waves = GameService.instance.levelManager.waveManager;
		int wave = waves.displayedWave;

		Send("NewWaveManager", "StartNextWaveCheat");
		Assert.Equal(wave + 1, waves.displayedWave);
		// Restarting the wave keeps the displayed wave at wave + 1.
		Send("NewWaveManager", "RestartWaveCheat");

		Assert.Equal(wave + 1, waves.displayedWave);
	}

	[Fact]
	public void AClickOnATowerPlaceReachesItsReceiverAndOpensTheBuildMenu()
	{
		StartTests.StartGame();
		StartLevel();
		// The first tower place of the local NetworkManager.Team is chosen.
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces.First(a => a.team == NetworkManager.Team);

		PlayerLoop.Click(place.cachedTransform.position.x, place.cachedTransform.position.y);
		// One frame lets the click reach the place's receiver and open the build menu.
		PlayerLoop.RunFrames(1);

		Assert.True(WindowManager.instance.GetWindowController(WindowTypes.TowerSlotMenu).IsOpened);
	}

	[Fact]
	public void ASlicedTiledSpriteTilesItsMiddleRowsUpToItsTopBorder()
	{
		GameObject frame = new GameObject("frame");
		frame.AddComponent<MeshFilter>();
		SlicedTiledSprite sprite = frame.AddComponent<SlicedTiledSprite>();
		// The collection is added empty, so the definition is filled in by hand below.
		sprite.SetSprite(frame.AddComponent<tk2dSpriteCollectionData>(), "tiled_frame_10");
		// A 10 x 10 sprite with borders of 2: inner tiles of 6.
		tk2dSpriteDefinition def = sprite.CurrentSprite;
		def.untrimmedBoundsData[1] = new Vector3(10f, 10f, 0f);
		def.positions = new[] { new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(0f, 10f, 0f), new Vector3(10f, 10f, 0f) };
		def.uvs = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		// Borders of 0.2 of the 10-unit sprite are 2 units each.
		sprite.borderLeft = sprite.borderRight = sprite.borderTop = sprite.borderBottom = 0.2f;
		// Each call rebuilds the mesh 9 wide at the given height and returns the distinct y values
		// of the vertices the triangles use, rounded and sorted.
		Func<float, float[]> rows = height =>
		{
			sprite.dimensions = new Vector2(9f, height);
			sprite.Build();
			Mesh mesh = frame.GetComponent<MeshFilter>().mesh;
			return mesh.triangles.Select(i => (float)Math.Round(mesh.vertices[i].y, 3)).Distinct().OrderBy(y => y).ToArray();
		};

		// One inner tile, cut where the top border starts; then two.
		Assert.Equal(new[] { 0f, 2f, 7f, 9f }, rows(9f));
		// Height 14: borders at 0–2 and 12–14 leave 10 units, one full tile from 2 to 8 and a
		// second cut at 12.
		Assert.Equal(new[] { 0f, 2f, 8f, 12f, 14f }, rows(14f));
	}

	[Fact]
	public void AMiddleRowIsCentredWithChildrenSizedByTheirBoundsCalculators()
	{
		Table table = new GameObject("table").AddComponent<Table>();
		table.direction = Table.Direction.HorizMiddle;
		for (int i = 0; i < 2; i++)
		{
			BoundsCalculater bounds = new GameObject("item" + i).AddComponent<BoundsCalculater>();
			// useDefaultWaidth makes each child report defaultWidth instead of measuring
			// renderers.
			bounds.useDefaultWaidth = true;
			bounds.defaultWidth = 10f;
			table.allChildren.Add(bounds.transform);
		}

		// Reposition places the children side by side, centred on the table's origin.
		table.Reposition();

		// Two children of half width 10: -20 to 20.
		Assert.Equal(new[] { -10f, 10f }, table.allChildren.Select(c => c.localPosition.x));
	}

	[Fact]
	public void ATapOnATextFieldWhereNoTouchKeyboardOpensFocusesItAndKeepsItsText()
	{
		// The keyboard flag stands for a platform where no touch keyboard opens, the case this
		// test covers.
		TouchScreenKeyboard.NoKeyboardForTests = true;
		Camera camera = new GameObject("camera").AddComponent<Camera>();
		// The camera at z = -10 looks along +z, so a click at (0, 0) hits the 200 × 40 collider at
		// the origin.
		camera.transform.position = new Vector3(0f, 0f, -10f);
		GameObject field = new GameObject("field");
		field.AddComponent<BoxCollider>().size = new Vector3(200f, 40f, 1f);
		UITextEdit edit = field.AddComponent<UITextEdit>();
		edit.viewCamera = camera;
		edit.inputText = new GameObject("text").AddComponent<tk2dTextMesh>();
		edit.inputText.text = "Hello";

		PlayerLoop.Click(0f, 0f);
		// Two frames let the tap reach the field's handler.
		PlayerLoop.RunFrames(2);

		// No exception was raised while the tap was handled, the field is focused, and its text is
		// unchanged.
		Assert.Empty(PlayerLoop.Exceptions);
		Assert.True(edit.isFocused);
		Assert.Equal("Hello", edit.GetText());
	}
}
