using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lazily created singleton that opens the game's windows by type. A window is made once from its
/// prefab (prefabNames) and kept: closing only hides it, and the next OpenWindow of that type opens
/// the same object again. A scene can hand over a window of its own with InitWindow. Open windows are
/// kept in the order they were opened, so the last one can be answered (the back key closes it).
/// </summary>
class WindowManager
{
	private static WindowManager _instance;

	// Windows are found by their object's name (a prefab instance's name without "(Clone)"), so
	// these names are also the keys of CloseWindow.
	public Dictionary<WindowTypes, string> prefabNames = new Dictionary<WindowTypes, string>
	{
		{ WindowTypes.Dialog, "ui.dialog" },
		{ WindowTypes.InputDialog, "ui.input.dialog" },
		{ WindowTypes.Options, "ui.options" },
		{ WindowTypes.PauseMenu, "ui.pause.menu" },
		{ WindowTypes.RateMe, "ui.rate.me" },
		{ WindowTypes.ReceiveGift, "ui.receive.gift" },
		{ WindowTypes.StartLevel, "ui.start.level" },
		{ WindowTypes.VictoryWindow, "ui.victory" },
		{ WindowTypes.GameOverWindow, "ui.game.over" },
		{ WindowTypes.TowerMenu, "ui.tower.menu" },
		{ WindowTypes.TowerSlotMenu, "ui.tower.slot.menu" },
		{ WindowTypes.UpgradesShop, "ui.upgrades.shop" },
		{ WindowTypes.Bank, "ui.bank" },
		{ WindowTypes.BuyStars, "ui.buy.stars" },
		{ WindowTypes.BuyCrystalls, "ui.buy.crystalls" },
		{ WindowTypes.GetFreeStars, "ui.get.free.stars" },
		{ WindowTypes.BonusPackWindow, "ui.bonus.pack" },
		{ WindowTypes.BeginnerPackWindow, "ui.beginner.pack" },
		{ WindowTypes.NewPossibilities, "ui.new.possibilities" },
		{ WindowTypes.SlotMachine, "ui.slot.machine" },
		{ WindowTypes.Achievements, "ui.achievements" },
		{ WindowTypes.GetAchievement, "ui.get.achievement" },
		{ WindowTypes.HighscoresWindow, "ui.highscores" },
		{ WindowTypes.Matchmaker, "ui.matchmaker" },
		{ WindowTypes.TournamentWindow, "ui.tournament" },
		{ WindowTypes.TournCompleted, "ui.tourn.completed" },
		{ WindowTypes.TournGameOver, "ui.tourn.game.over" },
		{ WindowTypes.TournWin, "ui.tourn.win" },
		{ WindowTypes.Tutorial, "ui.tutorial" }
	};

	// A window opened without a position goes on the UI layer (y = 2000, where MainWorkflow puts the
	// menus), in front of them.
	private static readonly Vector3 defaultPosition = new Vector3(0f, 2000f, -5f);

	private Dictionary<WindowTypes, WindowPanelController> windows = new Dictionary<WindowTypes, WindowPanelController>();
	private List<WindowPanelController> openedWindows = new List<WindowPanelController>();

	public static WindowManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WindowManager();
			}
			return _instance;
		}
	}

	public WindowPanelController OpenWindow(WindowTypes type)
	{
		return OpenWindow(type, defaultPosition);
	}

	/// <summary>
	/// Makes the window on first use, puts it at the world position and opens it; the window becomes
	/// the last opened one. Fires OpenWindow with the type once it is open.
	/// </summary>
	public WindowPanelController OpenWindow(WindowTypes type, Vector3 position)
	{
		WindowPanelController controller = GetWindowController(type);
		if (controller == null)
		{
			GameObject window = Object.Instantiate(Resources.Load(prefabNames[type])) as GameObject;
			controller = window.GetComponent<WindowPanelController>();
			windows[type] = controller;
		}
		controller.cachedTransform.position = position;
		controller.Open();
		openedWindows.Remove(controller);
		openedWindows.Add(controller);
		EventDispatcher.instance.FireEvent(EventTypes.OpenWindow, type);
		return controller;
	}

	/// <summary>
	/// The window of this type, open or closed; null if it has not been made yet.
	/// </summary>
	public WindowPanelController GetWindowController(WindowTypes type)
	{
		WindowPanelController controller;
		if (windows.TryGetValue(type, out controller) && controller != null)
		{
			return controller;
		}
		return null;
	}

	/// <summary>
	/// A window that is part of the scene registers itself as the window of its type; its object's
	/// name becomes the type's window name.
	/// </summary>
	public void InitWindow(WindowTypes type, WindowPanelController controller)
	{
		windows[type] = controller;
		prefabNames[type] = controller.name;
	}

	/// <summary>
	/// Called by a window that has closed: it is no longer among the open windows (a window that
	/// opened again while closing stays).
	/// </summary>
	public void CloseWindow(string name)
	{
		openedWindows.RemoveAll(a => a == null || (a.name.Replace("(Clone)", string.Empty) == name && !a.IsOpened));
	}

	/// <summary>
	/// The most recently opened window that is still open, or null.
	/// </summary>
	public WindowPanelController GetLastOpenedWindow()
	{
		for (int i = openedWindows.Count - 1; i >= 0; i--)
		{
			if (openedWindows[i] != null && openedWindows[i].IsOpened)
			{
				return openedWindows[i];
			}
		}
		return null;
	}

	/// <summary>
	/// After a scene load: forgets the windows of the unloaded scene (their objects are destroyed);
	/// windows the new scene has already registered stay.
	/// </summary>
	public void Clear()
	{
		List<WindowTypes> gone = new List<WindowTypes>();
		foreach (KeyValuePair<WindowTypes, WindowPanelController> pair in windows)
		{
			if (pair.Value == null)
			{
				gone.Add(pair.Key);
			}
		}
		foreach (WindowTypes type in gone)
		{
			windows.Remove(type);
		}
		openedWindows.RemoveAll(a => a == null);
	}
}
