/// <summary>
/// Direction a ScrollPanel lays out its pages.
/// </summary>
public enum ScrollDirection
{
	Horizontal,
	Vertical
}
