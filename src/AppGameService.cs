/*
 * Provides an IGameServiceWrapper implementation that does nothing. Sign-in always reports false,
 * achievement and sign-out calls return without effect, and onSignEvent is never raised. The
 * Instance property builds the single component on demand.
 */
using System;
using UnityEngine;

public class AppGameService : MonoBehaviour, IGameServiceWrapper
{
    protected static IGameServiceWrapper _instance = null;

    public static IGameServiceWrapper Instance
    {
        get
        {
            // The first access creates a new GameObject and attaches this component, and later
            // accesses return that same object.
            if (_instance == null)
            {
                GameObject go = new GameObject("GameServiceWrapper");
                _instance = go.AddComponent<AppGameService>();
            }

            return _instance;
        }
    }

    #region Components

    private void Awake()
    {
        // Keeps the component alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
    }

    public bool IsSignedIn()
    {
        return false;
    }

    public void SignOut()
    {
    }

    public event Action<bool> onSignEvent;

    public void UnlockAchievement(string achievemntId)
    {
    }

    public void UnlockAchievement(AchievementDescriptor descriptor)
    {
    }

    public void UpdateAchievementProgress(string achievemntId, int counter, int count, int incrementSteps = 1)
    {
    }

    public void UpdateAchievementProgress(AchievementDescriptor descriptor, int counter, int count, int incrementSteps = 1)
    {
    }

    public void ShowAchievements()
    {
    }

    #endregion

}
