/// <summary>
/// The network game's kind; its name begins the matchmaking room's key.
/// </summary>
public enum NetworkGameTypes
{
	PvP,
	Cooperation
}
