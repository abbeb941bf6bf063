using System;

/// <summary>
/// When to ask the player to rate the game: after every levelsToShow won levels, until the player
/// rates it or declines (stop). Saved with the profile.
/// </summary>
[Serializable]
public class RateMeData
{
	public const int levelsToShow = 3;

	public int completedLevels;
	public bool timeToShow;
	public bool stop;

	public void CompleteLevel()
	{
		completedLevels++;
		if (completedLevels >= levelsToShow)
		{
			timeToShow = true;
		}
	}

	/// <summary>
	/// The prompt was shown, or the player asked to be reminded: the count starts again.
	/// </summary>
	public void Reset()
	{
		completedLevels = 0;
		timeToShow = false;
	}

	/// <summary>
	/// The player rated the game or declined: never ask again.
	/// </summary>
	public void Stop()
	{
		stop = true;
		timeToShow = false;
	}
}
