/// <summary>
/// Social network a player id comes from.
/// </summary>
public enum SocialPlatform
{
	Facebook
}
