/// <summary>
/// A friend's best result on a level: the waves held (level is one-based).
/// </summary>
public class FriendsFacebookResultsElement
{
	public string userId;
	public int level;
	public int wavesCount;
}
