// Stand-in for UnityEngine.SocialPlatforms' Local: Unity's social platform when no other is active; its local user signs in at once, and progress is only logged.
using System;

namespace UnityEngine.SocialPlatforms
{
	internal class Local : ISocialPlatform
	{
		private readonly LocalUser user = new LocalUser();

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social (local): achievement " + achievementID + " at " + progress + "%");
			callback(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Social (local): achievements screen");
		}

		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}
	}
}
