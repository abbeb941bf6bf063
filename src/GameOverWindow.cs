/*
 * Sizes the dark strips to the screen, then fills in the defeat window. In infinite-wave mode it
 * works out the waves survived past the mission and adds that many stars. It also logs the result,
 * updates the score and best-score display, saves, and offers Facebook and Twitter sharing. Each
 * successful share adds a further award. Otherwise it lists the prizes for the level's complexity
 * and hides sharing. The button handlers either restart the level, leave to the menu or map, or
 * open the shop or highscore windows.
 */
using System.Collections.Generic;

internal class GameOverWindow : MainWindowScript
{
    /// <summary>
    /// Added both to the profile stars and to awardCount after each successful post.
    /// </summary>
    private const int socialAward = 10;

    public tk2dTiledSprite lowDarkSprite;
    public tk2dTiledSprite upDarkSprite;
    public tk2dTextMesh[] awardLabels;

    public UnityEngine.GameObject loseBlock;
    public UnityEngine.GameObject loseInfBlock;

    public tk2dTextMesh wavesLabel;
    public tk2dTextMesh awardLabel;
    public BestScoreItem bestScoreItem;
    public UnityEngine.GameObject shareBlock;

    public tk2dTextMesh facebookAward;
    public tk2dTextMesh twitterAward;

    public tk2dButton facebookButton;
    public tk2dButton twitterButton;

    /// <summary>
    /// Holds the waves past the mission plus any social awards, and awardLabel is rebuilt from it.
    /// </summary>
    private int awardCount;

    void Awake()
    {
        // The orthographic size is half the view height in world units, so this gives units per
        // pixel. For example, size 384 at 768 px is 1, and a width of 1024 px then gives 582 after
        // subtracting 442.
        var unitsPerPixel = 2 * GameService.instance.screenUIController.uiCamera.orthographicSize / UnityEngine.Screen.height;
        var width = UnityEngine.Screen.width * unitsPerPixel - 442;

        var dimensions = lowDarkSprite.dimensions;
        dimensions.y = width;
        lowDarkSprite.dimensions = dimensions;
        upDarkSprite.dimensions = dimensions;
    }

    public override void Init()
    {
        if (ProfileService.instance.currentLevelData.infinityWave)
        {
            loseBlock.SetActive(false);
            loseInfBlock.SetActive(true);
            // For example, displayed wave 15 on a 10-wave mission gives 15 − 10 − 1 = 4.
            awardCount = GameService.instance.levelManager.waveManager.displayedWave - GameService.instance.levelManager.missionDescriptor.waves.Count - 1;
            wavesLabel.text = awardCount.ToString();
            awardLabel.text = '©' + " " + awardCount.ToString();
            ProfileService.instance.commonData.stars += awardCount;
            EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>() { { "summ", awardCount.ToString() }, { "target", "complete_mission" } });
            EventsService.Instance.LogEvent(FlurryLogs.FinishInfiniteMode, new Dictionary<string, object>() { { "result_wave", awardCount.ToString() } });
            // The first argument is levelType plus one, the same value TwitterButtonClick formats
            // as the level number.
            FBWrapper.Instance.CheckAndUpdateScore((int)ProfileService.instance.currentLevelData.levelType + 1, (int)ProfileService.instance.currentLevelData.levelType, awardCount);
            bestScoreItem.Init(ProfileService.instance.currentLevelData.levelType, awardCount);
            shareBlock.SetActive(true);
            facebookAward.text = "+ " + '©' + " " + socialAward.ToString();
            twitterAward.text = "+ " + '©' + " " + socialAward.ToString();
            // Saves the profile after the stars are added in this branch.
            SaveLoader.Save();
        }
        else
        {
            var prizes = GameService.instance.levelPrizesCollection.GetPrizes(ProfileService.instance.currentLevelData.complexityType);
            for (int i = 0; i < awardLabels.Length; i++)
            {
                // The order is reversed: with three labels, label 0 shows prizes[2] and label 2
                // shows prizes[0]. More than three labels would index below zero.
                awardLabels[i].text = prizes[2 - i].ToString();
            }
            shareBlock.SetActive(false);
        }
    }

    public void RestartButtonClick()
    {
        EventsService.Instance.LogEvent("tap_restart_on_endgame");
        GameService.instance.mainWorkflow.RestartLevel();
    }

    public void MainMenuButtonClick()
    {
        EventsService.Instance.LogEvent("tap_mainmenu_in_nextmission_defeat");
        GameService.instance.mainWorkflow.FromLevelToMainMenu();
    }

    public void LevelMapButtonClick()
    {
        EventsService.Instance.LogEvent("tap_missions_in_nextmission_defeat");
        GameService.instance.screenUIController.ShowHeroesPanel(true);
        // Shows the heroes panel before closing this window.
        windowController.Close();
    }

    public void OpenShopButtonClick()
    {
        var wPanel = WindowManager.instance.OpenWindow(WindowTypes.UpgradesShop, cachedTransform.position + new UnityEngine.Vector3(0, 0, -1));
        (wPanel.mainWindowScript as ZombieShop).Init();
    }

    public void ShowScoresButtonClick()
    {
        var wPanel = WindowManager.instance.OpenWindow(WindowTypes.HighscoresWindow);
        (wPanel.mainWindowScript as HighscoresWindow).Init(ProfileService.instance.currentLevelData.levelType);
    }

    public void FacebookButtonClick()
    {
        var message = string.Empty;
        // Posting happens only if the connection check reports success.
        ConnectChecker.CheckAndDo((ok) =>
        {
            if (ok) SendFacebookMessage(message);
        });
    }

    private void SendFacebookMessage(string s)
    {
        FBWrapper.Instance.PostMessageWithDefaultImageAndLink(s, (res) =>
        {
            // The award and the button hiding happen only on a successful post, so a failed
            // attempt can be retried.
            if (res)
            {
                AddSocialAward();
                facebookButton.gameObject.SetActive(false);
            }
        });
    }

    public void TwitterButtonClick()
    {
        EventsService.Instance.LogEvent(FlurryLogs.TapPostTwitterResultMission);
        var cd = ProfileService.instance.currentLevelData;
        var lvlNumber = (int)cd.levelType + 1;
        // Uses the waves text as displayed, so the tweet matches the window.
        var message = string.Format(LanguageDispatcher.instance.GetString("twitter_share_inf"), lvlNumber.ToString(), wavesLabel.text);
        UnityEngine.Debug.Log(message);
        ConnectChecker.CheckAndDo((ok) =>
        {
            if (ok)
            {
                IWTwitterApiManager.Instance.PostUpdate(message, (res) =>
                {
                    if (res)
                    {
                        UnityEngine.Debug.Log("Message successfully posted");
                        AddSocialAward();
                        // Hiding the button allows one Twitter award per window.
                        twitterButton.gameObject.SetActive(false);
                    }
                });
            }
        });

    }

    private void AddSocialAward()
    {
        ProfileService.instance.commonData.stars += socialAward;
        awardCount += socialAward;
        // For example, 4 waves plus a 10-star share gives a label of 14.
        awardLabel.text = '©' + " " + awardCount.ToString();
    }
}
