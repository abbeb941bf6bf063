using System.Collections.Generic;

/// <summary>
/// The Facebook friends' results in the infinite mode: one element per friend and level.
/// </summary>
public class FriendsFacebookResults
{
	public List<FriendsFacebookResultsElement> list = new List<FriendsFacebookResultsElement>();
}
