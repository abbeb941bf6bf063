using UnityEngine;

/// <summary>
/// Static entry point that always routes unlocks and progress updates to the Google implementation.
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
        GoogleGameService.Instance.UpdateAchievementProgress(descriptor, counter, count, incrementSteps);
    }
}
