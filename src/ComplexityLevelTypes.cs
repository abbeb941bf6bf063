/// <summary>
/// Level difficulty; saved as its int value, so the order matters.
/// </summary>
public enum ComplexityLevelTypes
{
	Easy,
	Middle,
	Hard
}
