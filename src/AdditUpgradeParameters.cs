/// <summary>
/// Extra tower parameters bought in the tower menu; None: no parameter chosen.
/// </summary>
public enum AdditUpgradeParameters
{
	None,
	Attack,
	AttackSpeed,
	Range
}
