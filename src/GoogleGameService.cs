/*
 * Connects the achievement interface to Google Play Games through Unity's Social API. Init must
 * run before anything else: it activates the platform and, when no user is signed in, starts
 * authentication and reports the outcome through onSignEvent. Unlocks and progress updates are
 * silently dropped while the local user is not authenticated, and SignOut raises onSignEvent with
 * false.
 */
using System;
using UnityEngine;
using GooglePlayGames;

public class GoogleGameService : MonoBehaviour, IGameServiceWrapper
{
    protected static IGameServiceWrapper _instance = null;
    public static IGameServiceWrapper Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject go = new GameObject("GoogleGameService");
                // The collider starts disabled, and Init switches it on only while an
                // authentication request is pending.
                BoxCollider boxColider = go.AddComponent<BoxCollider>();
                boxColider.size = new Vector3(2000f, 2000f, 2f);
                boxColider.enabled = false;
                go.transform.position = new Vector3(0f, 2000f, -10f);
                _instance = go.AddComponent<GoogleGameService>();
            }

            return _instance;
        }
    }

    #region Components

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        // If the user is already authenticated, no request is made and onSignEvent does not fire.
        if (!Social.Active.localUser.authenticated)
        {
            gameObject.GetComponent<BoxCollider>().enabled = true;
            Social.localUser.Authenticate((bool success) => {
                if (onSignEvent != null)
                {
                    onSignEvent(success);
                }
                gameObject.GetComponent<BoxCollider>().enabled = false;
            });
        }
    }

    public bool IsSignedIn()
    {
        return Social.Active.localUser.authenticated;
    }

    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        if(onSignEvent != null)
        {
            onSignEvent(false);
        }
    }

    public event Action<bool> onSignEvent;

    public void UnlockAchievement(string achievemntId)
    {
        if(false == Social.localUser.authenticated)
        {
            return;
        }

        // Reporting 100 percent progress unlocks the achievement, and the result of the call is
        // ignored.
        Social.ReportProgress(achievemntId, 100.0f, (bool success) => {
        });
    }

    public void UnlockAchievement(AchievementDescriptor descriptor)
    {
        UnlockAchievement(descriptor.googleServiceID);
    }

    public void UpdateAchievementProgress(string achievemntId, int counter, int count, int incrementSteps = 1)
    {
        if(false == Social.localUser.authenticated)
        {
            return;
        }

        // Progress is measured against count in steps of 1/1000. For example, count 500 with
        // incrementSteps 1 gives totalSteps 0 and steps 2, so two steps are sent on every call.
        // Count 5000 gives totalSteps 5 and steps 0, so the else branch sends one step only when
        // counter is a multiple of 5.
        int scale = 1000;
        int totalSteps = count / scale;
        int steps = (int)((incrementSteps / (float)count) * scale);
        if(totalSteps <= steps)
        {
            ((PlayGamesPlatform)Social.Active).IncrementAchievement(achievemntId, steps, (bool success) =>
            {
            });
        }
        else
        {
            if (counter % totalSteps == 0)
            {
                steps = 1;
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(achievemntId, steps, (bool success) =>
                {
                });
            }
        }

    }

    public void UpdateAchievementProgress(AchievementDescriptor descriptor, int counter, int count, int incrementSteps = 1)
    {
        UpdateAchievementProgress(descriptor.googleServiceID, counter, count, incrementSteps);
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }
    #endregion
}
