/*
 * Runs the level victory window. Init picks the medal sprite for the difficulty and starts
 * CommonCoroutine, which runs in strict order. First GetBonusScore shows one dialog per earned
 * bonus. Then StarsAppearing fills the award labels and animates the medal stars. Finally
 * InitStats reads the award back from the label for the earned medal, credits stars (or crystals
 * on Hard), unlocks the next level and saves the profile. The social buttons add socialAward on a
 * successful post, and the remaining buttons close the window and navigate away.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


internal class VictoryWindow : MainWindowScript
{
    /// <summary>
    /// Serves both as the first-win social award and as the divisor for repeat-play labels in
    /// StarsAppearing.
    /// </summary>
    private const int socialAwardValue = 10;


    public tk2dSprite[] resultSprites = new tk2dSprite[3];
    public tk2dTextMesh[] awardLabels = new tk2dTextMesh[3];
    public tk2dTextMesh award;
    public tk2dTextMesh facebookAward;
    public tk2dTextMesh twitterAward;
    public tk2dButton facebookButton;
    public tk2dButton twitterButton;
    public tk2dButton nextButton;
    public string twitterMessage;
    public GameObject planeBefore;
    public GameObject buttonsCollider;
    public BestScoreItem bestScoreItem;
    /// <summary>
    /// Set by GetBonusScore before InitStats reads it.
    /// </summary>
    private int additBonusScore;
    /// <summary>
    /// Left at 0 unless InitStats grants a first-win award.
    /// </summary>
    private int socialAward;

    private int awardCount;
    private int crystCount;

    public GameObject crystBlock;
    public tk2dTextMesh crystAward;

    public GameObject awardTitle;

    public tk2dFontData crystFont;

    private static Action<bool> aai;

    public override void Init()
    {
        var cld = ProfileService.instance.currentLevelData;
        var spriteName = string.Empty;
        switch (cld.complexityType)
        {
            // The default branch covers every difficulty other than Middle and Hard.
            default:
                spriteName = "window_Win_part02";
                break;
            case ComplexityLevelTypes.Middle:
                spriteName = "window_Win_part05";
                break;
            case ComplexityLevelTypes.Hard:
                spriteName = "window_Win_part09";
                awardTitle.SetActive(false);
                break;
        }
        var awards = GameService.instance.levelPrizesCollection.GetPrizes(cld.complexityType);
        StartCoroutine(CommonCoroutine(awards, spriteName));

        // Progress is reported with a 1-based level number, and the callback result is ignored.
        TournamentServerManager.Instance.RegisterGameProgress((int)cld.levelType+1, res =>
        {
        });

        // Switched off again at the end of InitStats.
        buttonsCollider.SetActive(true);
        bestScoreItem.Init(cld.levelType, 0);
    }
	
	private static float silverValue = 0.5f;
	/// <summary>
	/// Returns 0 for gold, 1 for silver and 2 for bronze from lives / livesWithBonuses. Example: 20
	/// of 20 is gold, 12 of 20 (0.6) is silver and 9 of 20 is bronze. Each gold call fires
	/// GoldLevel, and a victory calls this twice.
	/// </summary>
	public static int GetMedalColor()
	{
		int res = 2;
		var cld = ProfileService.instance.currentLevelData;
		float livesValue = (float) cld.lives / ProfileService.instance.currentLevelData.curLevelSlotBonuses.livesWithBonuses;
		if (livesValue >= 1.0f)
		{
			res = 0;
			EventDispatcher.instance.FireEvent(EventTypes.GoldLevel);
		}
		else if (livesValue >= silverValue)
		{
			res = 1;
		}
		
		return res;
	}

    public void InitStats()
    {
        int medalState = GetMedalColor();

        var cld = ProfileService.instance.currentLevelData;
        var lastLevelData = ProfileService.instance.worlds[cld.worldType].levels.AsEnumerable().First(a => a.levelType == cld.levelType);
        var lastResult = lastLevelData.results.First(a => a.type == cld.complexityType);
        if (lastResult.incentiveAwardsCounter == 0)
        {
            // Gold (0) reads label 2 and bronze (2) reads label 0. "© 30" or "~ 30" becomes " 30",
            // which parses as 30. The label text is the award source, so its format must stay
            // parseable.
            cld.award = int.Parse(awardLabels[2 - medalState].text.Replace('©', ' ').Replace("~", string.Empty));
            lastResult.incentiveAwardsCounter++;
            // Only the first win on a difficulty sets a social award. Repeat wins leave
            // socialAward at 0.
            socialAward = socialAwardValue;
        }
        else
        {
            // Once the counter passes incentiveAwardsCount, the level award and the social award
            // both drop to 0.
            if (lastResult.incentiveAwardsCounter > ComplexityResult.incentiveAwardsCount)
            {
                cld.award = 0;
                socialAward = 0;
            }
            else
            {
                cld.award = int.Parse(awardLabels[2 - medalState].text.Replace('©', ' ').Replace("~", string.Empty));
            }
            lastResult.incentiveAwardsCounter++;
        }

        // Stored as 3 for gold, 2 for silver and 1 for bronze.
        cld.levelResult = (LevelResult)(3 - medalState);
        lastLevelData.Init(cld);
        // On Hard the level award becomes crystals and the stars get only the bonus. Otherwise the
        // stars get award + bonus, for example 30 + 150 = 180.
        if (ProfileService.instance.currentLevelData.complexityType == ComplexityLevelTypes.Hard)
        {
            awardCount = additBonusScore;
            crystCount = cld.award;
        }
        else
        {
            awardCount = cld.award + additBonusScore;
        }
        
        ProfileService.instance.commonData.stars += awardCount;
        ProfileService.instance.commonData.crystalls += crystCount;
        award.gameObject.SetActive(true);
        if (ProfileService.instance.currentLevelData.complexityType == ComplexityLevelTypes.Hard)
        {
            crystBlock.SetActive(true);
            crystAward.text = '~' + crystCount.ToString();
            award.text = '©' + " " + awardCount.ToString();
        }
        else
        {
            award.text = '©' + " " + awardCount.ToString();
        }
        facebookAward.text = "+ " + '©' + " " + socialAward.ToString();
        twitterAward.text = "+ " + '©' + " " + socialAward.ToString();

        buttonsCollider.SetActive(false);
        EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object> { { "summ", awardCount.ToString() }, { "target", "victory_window" } });
        EventsService.Instance.LogEvent(FlurryLogs.FinishMission, new Dictionary<string, object> { { "mission", cld.levelType.ToString() }, { "world_type", cld.worldType.ToString() } });

        // The next level is unlocked only when its index exists in this world.
        if ((int)cld.levelType + 1 < ProfileService.instance.worlds[cld.worldType].levels.Count)
        {
            ProfileService.instance.worlds[cld.worldType].levels.AsEnumerable().First(a => (int)a.levelType == 1 + (int)cld.levelType).opened = true;
        }

        EventDispatcher.instance.FireEvent(EventTypes.CompleteLevel);

        // The result also goes to the played world's level at this index (the one lastLevelData
        // holds), never to another world's.
        ProfileService.instance.worlds[cld.worldType].levels[(int)cld.levelType].Init(cld);

        // Saves after every profile change above.
        SaveLoader.Save();
    }

    /// <summary>
    /// Same checks and values as the GetBonusScore coroutine but with no dialogs.
    /// </summary>
    public static int GetBonusScoreStatic()
    {
        var bonusScore = 0;
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.withAllLives && ProfileService.instance.currentLevelData.lives >= 100)
        {
            bonusScore += 100;
        }
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.less3Min)
        {
            if (DateTime.Now.Ticks - ProfileService.instance.currentLevelData.startTime <= new TimeSpan(0, 3, 0).Ticks)
            {
                bonusScore += 100;
            }
        }
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.withoutHeroes
            && ProfileService.instance.currentLevelData.levelHeroes.Count == ProfileService.instance.commonData.heroTowers.Count)
        {
            bonusScore += 100;
        }
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.winBonus)
        {
            bonusScore += 50;
        }

        return bonusScore;
    }

    private IEnumerator CommonCoroutine(int[] awards, string spriteName)
    {
        yield return StartCoroutine(GetBonusScore());

        yield return StartCoroutine(StarsAppearing(awards, spriteName));

        InitStats();
    }

    /// <summary>
    /// Labels depend on the stored previous result, which InitStats has not yet replaced. Example
    /// with awards {30, 60, 90}: None shows 30/60/90. Bronze shows 3/30/60, paying repeat value for
    /// the held tier and the difference for new tiers. Silver shows 3/6/30, and Gold shows 3/6/9.
    /// Past the incentive limit, held tiers show 0.
    /// </summary>
    private IEnumerator StarsAppearing(int[] awards, string spriteName)
    {
        var cld = ProfileService.instance.currentLevelData;
        var lastLevelData = ProfileService.instance.worlds[cld.worldType].levels.AsEnumerable().First(a => a.levelType == cld.levelType);
        var lastResult = lastLevelData.results.First(a => a.type == cld.complexityType);
        var isHardMode = cld.complexityType == ComplexityLevelTypes.Hard;
        switch (lastResult.result)
        {
            case LevelResult.None:
                // The loop is bounded by resultSprites.Length, so the sprite, label and awards
                // arrays must all hold at least three entries.
                for (var i = 0; i < resultSprites.Length; ++i)
                {
                    awardLabels[i].text = '©' + " " + awards[i];
                }
                break;
            case LevelResult.Bronze:
                if (lastResult.incentiveAwardsCounter > ComplexityResult.incentiveAwardsCount)
                {
                    awardLabels[0].text = '©' + " 0";
                }
                else
                {
                    awardLabels[0].text = '©' + " " + awards[0] / socialAwardValue;
                }
                awardLabels[1].text = '©' + " " + (awards[1] - awards[0]);
                awardLabels[2].text = '©' + " " + (awards[2] - awards[0]);
                break;
            case LevelResult.Silver:
                if (lastResult.incentiveAwardsCounter > ComplexityResult.incentiveAwardsCount)
                {
                    awardLabels[0].text = '©' + " 0";
                    awardLabels[1].text = '©' + " 0";
                }
                else
                {
                    awardLabels[0].text = '©' + " " + awards[0] / socialAwardValue;
                    awardLabels[1].text = '©' + " " + awards[1] / socialAwardValue;
                }
                awardLabels[2].text = '©' + " " + (awards[2] - awards[1]);
                break;
            case LevelResult.Gold:
                if (lastResult.incentiveAwardsCounter > ComplexityResult.incentiveAwardsCount)
                {
                    awardLabels[0].text = '©' + " 0";
                    awardLabels[1].text = '©' + " 0";
                    awardLabels[2].text = '©' + " 0";
                }
                else
                {
                    awardLabels[0].text = '©' + " " + awards[0] / socialAwardValue;
                    awardLabels[1].text = '©' + " " + awards[1] / socialAwardValue;
                    awardLabels[2].text = '©' + " " + awards[2] / socialAwardValue;
                }
                break;
        }

        if (isHardMode)
        {
            awardLabels[0].font = crystFont;
            awardLabels[1].font = crystFont;
            awardLabels[2].font = crystFont;

            // On Hard the same numbers are redrawn with the crystal glyph. InitStats strips both
            // glyphs before parsing.
            awardLabels[0].text = awardLabels[0].text.Replace('©', '~');
            awardLabels[1].text = awardLabels[1].text.Replace('©', '~');
            awardLabels[2].text = awardLabels[2].text.Replace('©', '~');
        }
        
        yield return new WaitForSeconds(0.5f);
        // Gold shows 3 stars and bronze shows 1. Unearned star sprites are hidden.
        var starCount = 3 - GetMedalColor();
        for (var i = 0; i < resultSprites.Length; i++)
        {
            if (i < starCount)
            {
                resultSprites[i].SetSprite(spriteName);
                float scaleVal = 10.0f;
                float scaleValDef = 10.0f;
                float colorVal = 0.0f;
                resultSprites[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

                float time = 0.1f;
                float counter = time;
                while (true)
                {
                    counter -= Time.deltaTime;
                    // Over 0.1 s the scale falls from 10 to 1 and the alpha rises from 0 to 1. At
                    // a 0.02 s frame, that is 1.8 of scale and 0.2 of alpha per frame.
                    scaleVal -= (Time.deltaTime / time) * (scaleValDef - 1.0f);
                    colorVal += (Time.deltaTime / time);
                    if (counter > 0)
                    {
                        resultSprites[i].gameObject.transform.localScale = new Vector3(scaleVal, scaleVal, 1.0f);
                        resultSprites[i].color = new Color(1.0f, 1.0f, 1.0f, colorVal);
                    }
                    else
                    {
                        resultSprites[i].gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        resultSprites[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        yield return null;

                        // Briefly shrinks the whole window for 0.04 s to give a bump as each star
                        // lands.
                        cachedTransform.localScale += new Vector3(-0.05f, -0.05f, 1.0f);
                        yield return new WaitForSeconds(0.04f);
                        cachedTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                        GameService.instance.soundManager.PlaySound(SoundNames.VictoryMedalPlaced);
                        break;
                    }
                    yield return null;
                }
            }
            else
            {
                resultSprites[i].gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Each met condition adds points and opens a one-button dialog, and the next check waits until
    /// that dialog closes. The maximum is 100 + 100 + 100 + 50 = 350, stored in additBonusScore for
    /// InitStats.
    /// </summary>
    public IEnumerator GetBonusScore()
    {
        var bonusScore = 0;
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.withAllLives && ProfileService.instance.currentLevelData.lives >= 100)
        {
            bonusScore += 100;
            var wpc = WindowManager.instance.OpenWindow(WindowTypes.Dialog, cachedTransform.position + new Vector3(0.0f, 0.0f, -1.0f));
            ((Dialog)wpc.mainWindowScript).InitAsOneButton(null, null, DialogTextTypes.b_al);
            while (wpc.IsOpened)
            {
                yield return null;
            }
        }
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.less3Min)
        {
            // startTime is in ticks, so three minutes equals 1.8e9 ticks.
            if (DateTime.Now.Ticks - ProfileService.instance.currentLevelData.startTime <= new TimeSpan(0, 3, 0).Ticks)
            {
                bonusScore += 100;
                var wpc = WindowManager.instance.OpenWindow(WindowTypes.Dialog, cachedTransform.position + new Vector3(0.0f, 0.0f, -1.0f));
                ((Dialog)wpc.mainWindowScript).InitAsOneButton(null, null, DialogTextTypes.b_l3m);
                while (wpc.IsOpened)
                {
                    yield return null;
                }
            }
        }
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.withoutHeroes
            && ProfileService.instance.currentLevelData.levelHeroes.Count == ProfileService.instance.commonData.heroTowers.Count)
        {
            bonusScore += 100;
            var wpc = WindowManager.instance.OpenWindow(WindowTypes.Dialog, cachedTransform.position + new Vector3(0.0f, 0.0f, -1.0f));
            ((Dialog)wpc.mainWindowScript).InitAsOneButton(null, null, DialogTextTypes.b_nh);
            while (wpc.IsOpened)
            {
                yield return null;
            }
        }
        if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.winBonus)
        {
            bonusScore += 50;
            var wpc = WindowManager.instance.OpenWindow(WindowTypes.Dialog, cachedTransform.position + new Vector3(0.0f, 0.0f, -1.0f));
            ((Dialog)wpc.mainWindowScript).InitAsOneButton(null, null, DialogTextTypes.b_w50);
            while (wpc.IsOpened)
            {
                yield return null;
            }
        }

        additBonusScore = bonusScore;
    }

    public void RestartButtonClick()
    {
        // Each of the three navigation buttons clears the between-waves save before leaving.
        ProfileService.instance.beetweenWavesData.Clear();
        EventsService.Instance.LogEvent("tap_restart_on_endgame");
        windowController.Close();
        GameService.instance.mainWorkflow.RestartLevel();
    }

    public void MainMenuButtonClick()
    {
        ProfileService.instance.beetweenWavesData.Clear();
        EventsService.Instance.LogEvent("tap_mainmenu_in_nextmission_win");
        windowController.Close();
        GameService.instance.mainWorkflow.FromLevelToMainMenu();
    }

    public void LevelMapButtonClick()
    {
        ProfileService.instance.beetweenWavesData.Clear();
        EventsService.Instance.LogEvent("tap_missions_in_nextmission_win");
        windowController.Close();
        GameService.instance.mainWorkflow.FromLevelToMap();
    }

    public void TwitterButtonClick()
    {
        EventsService.Instance.LogEvent(FlurryLogs.TapPostTwitterResultMission);
        var cld = ProfileService.instance.currentLevelData;
        var levelNumber = (int)cld.levelType + 1;
        var message =  string.Format(LanguageDispatcher.instance.GetString("twitter_share"), levelNumber.ToString());
        Debug.Log(message);
        // The post runs only after the connection check passes. On success the award is added and
        // the button is hidden, so each social button can pay out once per window.
        ConnectChecker.CheckAndDo(ok =>
        {
            if (ok)
            {
                IWTwitterApiManager.Instance.PostUpdate(message, res =>
                {
                    if (res)
                    {
                        Debug.Log("Message successfully posted");
                        AddSocialAward();
                        twitterButton.gameObject.SetActive(false);
                    }
                });
            }
        });
    }

    public void FacebookButtonClick()
    {
        // The post is sent with an empty message text.
        string messageInner = string.Empty;
        ConnectChecker.CheckAndDo(ok =>
        {
            if (ok)
            {
                SendFacebookMessage(messageInner);
            }
        });
    }
	
	private void SendFacebookMessage(string s)
	{
		FBWrapper.Instance.PostMessageWithDefaultImageAndLink(s, res =>
		{
			if (res)
			{
				AddSocialAward();
				facebookButton.gameObject.SetActive(false);
			}
		});
	}

    public void TryClose()
    {
        // Ignored while planeBefore is active.
        if (!planeBefore.activeSelf)
        {
            NextButtonClick();
        }
    }

    public void NextButtonClick()
    {
        windowController.Close();

        // The heroes panel is shown when the SaveTower tutorial check passes or from the second
        // level on. Otherwise finishing goes straight through the heroes panel's finish action.
        if (ProfileService.instance.tutorialData.CheckTutorial(TutorialType.SaveTower) || (int)ProfileService.instance.currentLevelData.levelType >= 1)
        {
            GameService.instance.screenUIController.ShowHeroesPanel(afterFinish: true);
        }
        else
        {
            GameService.instance.screenUIController.heroesPanel.FinishButtonClick();
        }

        ProfileService.instance.rateMeData.CompleteLevel();
    }

    public void ContinueButtonClick()
    {
        windowController.Close();
        // Keeps the level running in an endless wave instead of leaving it.
        ProfileService.instance.currentLevelData.infinityWave = true;
        GameService.instance.levelManager.waveManager.StartInfinityWave();
        GameService.instance.screenUIController.ShowTopPanel();
        GameService.instance.screenUIController.HidePrevWaveButton();
        GameService.instance.screenUIController.heart.starsBlock.SetActive(false);
        EventsService.Instance.LogEvent(FlurryLogs.EnterInfiniteMode);
		ProfileService.instance.rateMeData.CompleteLevel();
    }

    public void ShowScoresButtonClick()
    {
        var wpc = WindowManager.instance.OpenWindow(WindowTypes.HighscoresWindow);
        ((HighscoresWindow)wpc.mainWindowScript).Init(ProfileService.instance.currentLevelData.levelType);
    }

    private void AddSocialAward()
    {
        // Updates both the profile stars and the shown total. The label always uses the star
        // glyph.
        ProfileService.instance.commonData.stars += socialAward;
        awardCount += socialAward;
        award.text = '©' + " " + awardCount.ToString();
    }
}
