using UnityEngine;
using Com.SelmeTor.Game.Tower_Defense_Sniper_Strike;

/// <summary>
/// Configures the rating prompt for Google Play and connects its buttons to the profile's rate-me
/// state.
/// </summary>
class UniRateWrapper
{
    public static void Init()
    {
        UniRate.Instance.marketType = UniRateMarketType.GooglePlay;

        // Prompts appear only through ShowWindow, not at launch.
        UniRate.Instance.promptAtLaunch = false;
        // How long must the user have had the app installed before they are prompted (in days)
        UniRate.Instance.daysUntilPrompt = 0;
        // How many times must a user use the app before they are prompted
        UniRate.Instance.usesUntilPrompt = 1;
        // How many significant events must a user experience before they are prompted
        UniRate.Instance.eventsUntilPrompt = 1;

        // How long to wait before reminding the User that they havn't rated, or wished to be reminded (in days)
        UniRate.Instance.remindPeriod = 1.0f;

        Subscribe();
    }

    public static void CheckTimeToShow()
    {
        // Shows only when the profile marks it due and the player has not yet rated or declined.
        if( ProfileService.instance.rateMeData.timeToShow == true &&
            ProfileService.instance.rateMeData.stop == false )
        {
            ShowWindow();
        }
    }

    public static void ShowWindow()
    {
        Debug.Log("Show RateMeWindow");
        // Logging a significant event with prompt set to true lets UniRate show the dialog, since
        // eventsUntilPrompt is 1.
        UniRate.Instance.LogEvent(true);
        // Resets the due state so the prompt is not shown again at once.
        ProfileService.instance.rateMeData.Reset();
    }

    private static void Subscribe()
    {
        UniRate.Instance.OnUserAttemptToRate += YesButtonClick;
        UniRate.Instance.OnUserDeclinedToRate += CancelButtonClick;
        UniRate.Instance.OnUserWantReminderToRate += RemindButtonClick;
    }

    private static void Unsubscribe()
    {
        UniRate.Instance.OnUserAttemptToRate -= YesButtonClick;
        UniRate.Instance.OnUserDeclinedToRate -= CancelButtonClick;
        UniRate.Instance.OnUserWantReminderToRate -= RemindButtonClick;
    }

    private static void YesButtonClick()
    {
        Debug.Log("RateMyApp: Yes");
        // Rating and declining both stop future prompts; only Remind resets the timer.
        ProfileService.instance.rateMeData.Stop();
    }

    private static void CancelButtonClick()
    {
        Debug.Log("RateMyApp: Cancel");
        ProfileService.instance.rateMeData.Stop();
    }
    private static void RemindButtonClick()
    {
        Debug.Log("RateMyApp: Remind");
        ProfileService.instance.rateMeData.Reset();
    }
}
