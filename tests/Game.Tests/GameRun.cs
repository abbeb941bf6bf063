using System;
using System.IO;
using System.Linq;
using UnityEngine;

// A test class whose tests start the game: each test gets an empty data folder of its own, as on a first launch,
// and what the run left (objects, profile, registered managers) is forgotten afterwards.
public abstract class GameRun : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameRun()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
	}

	public virtual void Dispose()
	{
		IWIAPManager.PaidForTests = false;
		TouchScreenKeyboard.NoKeyboardForTests = false;
		StartTests.Forget();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
		if (Directory.Exists(dataDir))
		{
			Directory.Delete(dataDir, true);
		}
	}

	// The message a button click sends, to the active object of that name.
	protected static void Send(string name, string method)
	{
		PlayerLoop.Send(PlayerLoop.FindActive(name), method, null);
	}

	// The one component of type T on the active object of that name.
	protected static T Find<T>(string name) where T : Component
	{
		return PlayerLoop.Components(PlayerLoop.FindActive(name)).OfType<T>().Single();
	}

	// The start, with the tutorial's tips already seen (but the slot machine's, which would make the start window open
	// the slot machine instead of the level).
	protected static void StartWithTipsSeen()
	{
		StartTests.StartGame();
		foreach (BaseTutorial tutorial in ProfileService.instance.tutorialData.tutorials.Where(t => t.type != TutorialType.SlotMachine))
		{
			tutorial.CloseTip();
		}
	}

	// The map's first level card, then Play in its start window (after the difficulty button given, if one is); the
	// level opens paused.
	protected static void OpenFirstLevel(string difficultyButton = null)
	{
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(30);
		Send("levelElementPrefab(Clone)", "Click");
		PlayerLoop.RunFrames(10);
		if (difficultyButton != null)
		{
			Send("ui.start.level(Clone)", difficultyButton);
		}
		Send("ui.start.level(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
	}
}
