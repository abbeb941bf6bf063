// Stand-in for the Facebook SDK's HideUnityDelegate: told whether the game is shown again when a Facebook dialog closes (false while one covers it).
namespace Facebook
{
	public delegate void HideUnityDelegate(bool isGameShown);
}
