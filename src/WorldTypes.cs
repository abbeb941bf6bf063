/// <summary>
/// Worlds of the game. The first value is the default world, whose level files tournaments play.
/// </summary>
public enum WorldTypes
{
	Normal,
	Tournament,
	SimpleMode,
	PvP,
	Map,
	None
}
