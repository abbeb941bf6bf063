/// <summary>
/// The game's run state (GameService.mode): Play, the level runs (clocks, units, bullets, bonus
/// timers); Pause, the player paused it; WindowPause, a window is open over it.
/// </summary>
public enum GameModes
{
	Play,
	Pause,
	WindowPause
}
