// Stand-in for UnityEngine.SocialPlatforms' IUserProfile: a user of a social platform (the game reads nothing of it but through ILocalUser).
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
	}
}
