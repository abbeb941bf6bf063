/// <summary>
/// Publishes each achievement as a Facebook "get" action on its page under host, discarding the
/// result.
/// </summary>
public static class FBAchievementsService
{
    public const string host = "http://awards.example/facebookawards/";
    
    public static void PublishAchievement(AchievementTypes achievement)
    {
        FBWrapper.Instance.PublishAction("get", "achievement", host + achievement.GetCode() + ".html", (bool _) => { });
    }
}
