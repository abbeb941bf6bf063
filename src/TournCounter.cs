/*
 * During tournament levels, shows the player's score and a progress bar measured against the score
 * of the player at position 1, fetched from the tournament server. Four game events each trigger a
 * refresh. The first time the score passes that target, the bar is filled and the avatar is
 * swapped to the player's own.
 */
using UnityEngine;


internal class TournCounter : BaseBehaviour
{
    public tk2dTextMesh tournCounter;

    /// <summary>
    /// Target used until the server reply arrives.
    /// </summary>
    private long maxResult = 1000L;

    private long curResult = 0L;

    public GameObject avatar;


    private bool moreThanMax;

    private IWFacebookUserEntity meUser;


    public tk2dUIProgressBar progressBar;


    void Start()
    {
        EventDispatcher.instance.Subscribe(EventTypes.LivesCountChanged, LivesCountChangedHandler);
        EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged, LevelMoneyCountChangedHandler);
        EventDispatcher.instance.Subscribe(EventTypes.KilledCountChanged, KilledCountChangedHandler);
        EventDispatcher.instance.Subscribe(EventTypes.BuiltCountChanged, BuiltCountChangedHandler);
        meUser = FBWrapper.Instance.CurrentUser;

        TournamentServerManager.Instance.GetPlayerAtPosition(1, delegate(IWFacebookUserEntity player)
        {
            // A null id means there is no entry at position 1, so the player's own score becomes
            // the target.
            if (player.id == null)
            {
                player = meUser;
            }

            maxResult = player.score;
            // Passing the 1000 placeholder does not count against the real leader.
            moreThanMax = false;
            StartCoroutine(SpriteUtils.LoadAvatar(player.avatarURL, avatar, 1f, player));

            UpdateScore();
        });

        
        
    }


    void UpdateScore()
    {
        if(GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament)
        {
            // The shown score excludes the mission's starting money.
            curResult = ProfileService.instance.currentLevelData.score - GameService.instance.levelManager.missionDescriptor.moneyStart;
            
            tournCounter.text = curResult.ToString();

            // moreThanMax latches, so the own avatar loads only once. Later updates take the else
            // branch, where the ratio is above 1.
            if(curResult > maxResult && !moreThanMax)
            {
                progressBar.Value = 1f;
                moreThanMax = true;
                StartCoroutine(SpriteUtils.LoadAvatar("me", avatar, 1f, meUser));
            }
            else
            {
                // Example: a score of 250 against a target of 1000 gives 0.25.
                progressBar.Value = (float)curResult / (float)maxResult;
            }
        }

        
    }

    private void LivesCountChangedHandler()
    {
        UpdateScore();
    }

    private void LevelMoneyCountChangedHandler()
    {
        
        UpdateScore();
    }

    private void KilledCountChangedHandler()
    {
        UpdateScore();
    }
    
    private void BuiltCountChangedHandler()
    {
        UpdateScore();
    }
}
