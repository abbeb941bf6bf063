// Stand-in for 2D Toolkit's tk2dSystem: the platform whose sprite collections are used (kept, nothing else).
public class tk2dSystem
{
	public static string CurrentPlatform { get; set; }
}
