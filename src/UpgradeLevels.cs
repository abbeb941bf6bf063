/// <summary>
/// Levels of an upgrade tree, numbered from 1 as the shop's level bar counts them (five pips; next
/// Level_3 shows 2). The save files keep the numbers.
/// </summary>
public enum UpgradeLevels
{
	Level_1 = 1,
	Level_2,
	Level_3,
	Level_4,
	Level_5
}
