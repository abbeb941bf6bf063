using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's pause menu (the game waits under it): go on, restart, leave for the main menu, or go
/// back to one of the level's between-waves saves through its wave buttons (the three latest). Each
/// but going on closes the menu with the level still paused, so it does not run on while it loads.
/// </summary>
class PauseMenuController : MainWindowScript
{
	public List<WaveButton> waveButtons;

	// A menu whose prefab brings fewer wave buttons gets the rest from the button prefab.
	const int waveButtonsCount = 3;
	const string waveButtonPrefab = "ui.wave.button";

	protected override void Awake()
	{
		base.Awake();
		for (int i = waveButtons.Count; i < waveButtonsCount; i++)
		{
			GameObject go = Instantiate(Resources.Load(waveButtonPrefab)) as GameObject;
			go.name = waveButtonPrefab + "." + i;
			go.transform.parent = cachedTransform;
			WaveButton button = go.GetComponent<WaveButton>();
			button.controller = this;
			waveButtons.Add(button);
		}
	}

	/// <summary>
	/// The wave buttons show the latest saves, oldest first; buttons without a save hide.
	/// </summary>
	public override void Init()
	{
		List<BeetweenWavesSave> saves = ProfileService.instance.beetweenWavesSaves;
		int first = saves.Count - waveButtons.Count;
		for (int i = 0; i < waveButtons.Count; i++)
		{
			int index = first + i;
			waveButtons[i].Init(index >= 0 && index < saves.Count ? saves[index] : null);
		}
	}

	public void LoadWave(BeetweenWavesSave save)
	{
		GameService.instance.Pause();
		windowController.Close();
		GameService.instance.mainWorkflow.LoadWave(save);
	}

	public void ContinueButtonClick()
	{
		windowController.Close();
	}

	public void RestartButtonClick()
	{
		GameService.instance.Pause();
		windowController.Close();
		GameService.instance.mainWorkflow.RestartLevel();
	}

	public void MainMenuButtonClick()
	{
		GameService.instance.Pause();
		windowController.Close();
		GameService.instance.mainWorkflow.FromLevelToMainMenu();
	}
}
