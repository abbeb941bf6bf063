using System;

/// <summary>
/// A platform game service (sign-in and achievements): GoogleGameService, AppGameService or
/// DefaultGameService.
/// </summary>
public interface IGameServiceWrapper {
	void Init();

	bool IsSignedIn();

	void SignOut();

	/// <summary>
	/// Raised with the result of a sign-in, and with false after a sign-out.
	/// </summary>
	event Action<bool> onSignEvent;

	void UnlockAchievement(AchievementDescriptor descriptor);

	void UpdateAchievementProgress(AchievementDescriptor descriptor, int counter, int count, int incrementSteps = 1);

	void ShowAchievements();
}
