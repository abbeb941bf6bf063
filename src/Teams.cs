/// <summary>
/// Sides of a level, numbered as teamIndex and team_index in the level files: Team1 is the player,
/// Team2 the opponent or partner, Team3 the attackers of a single-player level.
/// </summary>
public enum Teams
{
	Default = 0,
	Team1 = 1,
	Team2 = 2,
	Team3 = 3
}
