/// <summary>
/// Supplies (bonuses) the player buys, upgrades and uses in a level. Any stands for every bonus in
/// an achievement that counts the use of any of them; it has no descriptor.
/// </summary>
public enum BonusTypes
{
	Freezing,
	Repair,
	FireStorm,
	Epidemic,
	ProtectiveBarrage,
	Ressurection,
	Squashing,
	Any
}
