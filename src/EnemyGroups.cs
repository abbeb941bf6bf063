/// <summary>
/// Kinds of attackers announced for the next wave; the values index a three-slot array.
/// </summary>
public enum EnemyGroups
{
	Infantry,
	Machine,
	Aero
}
