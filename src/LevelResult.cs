/// <summary>
/// Medal won on a level; the numbers rank the medals and index the prizes (Bronze is the first).
/// </summary>
public enum LevelResult
{
	None = 0,
	NotPlayed = 0,
	Bronze = 1,
	Silver = 2,
	Gold = 3
}
