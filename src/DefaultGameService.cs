/*
 * Supplies a fallback IGameServiceWrapper that writes unlocks and achievement-screen requests to
 * the Unity log and otherwise does nothing. It is never signed in, ignores progress updates and
 * never raises onSignEvent. Its lazily created GameObject has the same name as the one in
 * AppGameService, but the two classes keep separate static instances.
 */
using System;
using UnityEngine;

public class DefaultGameService : MonoBehaviour, IGameServiceWrapper
{
    protected static IGameServiceWrapper _instance = null;

    public static IGameServiceWrapper Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject go = new GameObject("GameServiceWrapper");
                _instance = go.AddComponent<DefaultGameService>();
            }

            return _instance;
        }
    }

    #region Components

    private  void Awake()
    {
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
        Debug.Log("UnlockAchievement by id:"+achievemntId);
    }

    public void UnlockAchievement(AchievementDescriptor descriptor)
    {
        // Reduces the descriptor to its googleServiceID, so the logged id is that field's value.
        UnlockAchievement(descriptor.googleServiceID);
    }

    public void UpdateAchievementProgress(string achievemntId, int counter, int count, int incrementSteps = 1)
    {
    }

    public void UpdateAchievementProgress(AchievementDescriptor descriptor, int counter, int count, int incrementSteps = 1)
    {
    }

    public void ShowAchievements()
    {
        Debug.Log("Show achievements");
    }

    #endregion

}
