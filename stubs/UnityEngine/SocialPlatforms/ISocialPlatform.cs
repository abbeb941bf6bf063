// Stand-in for UnityEngine.SocialPlatforms' ISocialPlatform: a social platform (Social.Active): its local user, achievement progress and achievements screen.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportProgress(string achievementID, double progress, Action<bool> callback);

		void ShowAchievementsUI();
	}
}
