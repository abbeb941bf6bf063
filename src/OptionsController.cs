using UnityEngine;

/// <summary>
/// The options window: music, sounds and effects on or off. The volumes live in the profile's Options, and
/// SoundManager follows them through the UpdateVolume event; the bars show them.
/// </summary>
class OptionsController : MainWindowScript
{
	public tk2dUIProgressBar musicBar;
	public tk2dUIProgressBar soundBar;

	/// <summary>
	/// Opened from the main menu.
	/// </summary>
	public override void Init()
	{
		musicBar.Value = ProfileService.instance.options.musicVolume;
		soundBar.Value = ProfileService.instance.options.soundVolume;
	}

	/// <summary>
	/// Opened from a level's menu: the same settings, over the paused level.
	/// </summary>
	public void InitFromLevel()
	{
		Init();
	}

	public void MusicButtonClick()
	{
		ProfileService.instance.options.musicVolume = ProfileService.instance.options.musicVolume > 0f ? 0f : 1f;
		Init();
	}

	public void SoundButtonClick()
	{
		ProfileService.instance.options.soundVolume = ProfileService.instance.options.soundVolume > 0f ? 0f : 1f;
		Init();
	}

	public void EffectsButtonClick()
	{
		ProfileService.instance.options.enableEffects = !ProfileService.instance.options.enableEffects;
	}

	/// <summary>
	/// The close button and the back key: the settings are saved with the profile, then the window
	/// closes.
	/// </summary>
	public void TryClose()
	{
		SaveLoader.Save();
		windowController.Close();
	}
}
