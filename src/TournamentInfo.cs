using System.Collections.Generic;

/// <summary>
/// A tournament as the tournament server describes it: its id (0 when the server gave none), its
/// league and level, the best players with their scores, and the seconds until it starts and ends.
/// </summary>
public class TournamentInfo
{
	public int id;
	public TournamentLeague league;
	public LevelTypes level;
	public List<IWFacebookUserEntity> topPlayers;
	public int secondsToStart;
	public int secondsToFinish;
}
