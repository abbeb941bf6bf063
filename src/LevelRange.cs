/// <summary>
/// Span of player levels matched against each other.
/// </summary>
public class LevelRange
{
	public int min;
	public int max;

	public LevelRange(int min, int max)
	{
		this.min = min;
		this.max = max;
	}

	public override string ToString()
	{
		return min + " - " + max;
	}
}
