/// <summary>
/// Ways to earn free currency: logging in to Facebook, inviting a friend, watching a video.
/// </summary>
public enum FreeCurrencyTypes
{
	FacebookLogin,
	Invite,
	Video
}
