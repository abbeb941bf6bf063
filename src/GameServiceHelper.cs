using UnityEngine;

/// <summary>
/// Static entry point that always routes unlocks to the Google implementation; progress updates are
/// ignored.
/// </summary>
public class GameServiceHelper
{
    public static void UnlockAchievement(AchievementDescriptor descriptor)
    {
        GoogleGameService.Instance.UnlockAchievement(descriptor);
    }

    public static void UpdateAchievementProgress(AchievementDescriptor descriptor, int counter, int count,
        int incrementSteps = 1)
    {
    }
}
