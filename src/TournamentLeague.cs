/// <summary>
/// Tournament leagues, named in upper case as the server and XML/networking spell them.
/// </summary>
public enum TournamentLeague
{
	BRONZE,
	SILVER,
	GOLD
}
