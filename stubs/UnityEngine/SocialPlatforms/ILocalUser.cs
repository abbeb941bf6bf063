// Stand-in for UnityEngine.SocialPlatforms' ILocalUser: the player on a social platform; Authenticate signs in and tells the callback whether it worked.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}
}
