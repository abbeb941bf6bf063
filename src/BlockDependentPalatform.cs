/// <summary>
/// Platform a StandaloneBlock depends on.
/// </summary>
public enum BlockDependentPalatform
{
	Standalone,
	WebPlayer,
	Android,
	IOS
}
