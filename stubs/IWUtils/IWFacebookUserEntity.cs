// Stand-in for the maker's IWUtils library's IWFacebookUserEntity: a Facebook user (a friend, a player) as the game keeps it.
using System;

[Serializable]
public class IWFacebookUserEntity
{
	public string id;
	public string nickName;
}
