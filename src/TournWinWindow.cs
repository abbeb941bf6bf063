/*
 * Tournament win window. Init reports first place, shows the player's score, adds the league's
 * first-place star prize to the profile, logs it and saves. The share button logs in if needed and
 * opens a text dialog pre-filled with the score, and a successful post adds 5 more stars.
 */
using System.Collections.Generic;
using Facebook;

internal class TournWinWindow : MainWindowScript
{
	public tk2dTextMesh scoreLabel;

	public tk2dTextMesh awardLabel;

	public tk2dSprite placeSprite;

	public string twitterMessage;

	public TournWinWindow()
	{
	}

	public void Init(TournamentInfo tournament, IWFacebookUserEntity me)
	{
		EventDispatcher.instance.FireEvent(EventTypes.TournResult, new int[] { (int)tournament.league, 1 });
		Dictionary<TournamentLeague, TournamentLeagueDescriptor> tournamentData = GameService.instance.networkingData.tournamentData;
		this.scoreLabel.text = me.score.ToString();
		int prize = tournamentData[tournament.league].firstPositionPrise;
		// Stars are credited when the window is initialized rather than on a button press, so each
		// Init call grants the prize again.
		ProfileService.instance.commonData.stars += prize;
		EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>
		{
			{ "summ", prize.ToString() },
			{ "target", "tournament_win_window" }
		});
		SaveLoader.Save();
	}

	public void FacebookButtonClick()
	{
		ConnectChecker.CheckAndDo(delegate(bool connected)
		{
			if (!FBWrapper.Instance.IsLoggedIn)
			{
				// If login fails, no dialog opens.
				FBWrapper.Instance.Login(this.GetType().Name, delegate(bool status)
				{
					if (status)
					{
						// The message template takes the score label's text as its only argument.
						WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new UnityEngine.Vector3(0f, 2000f, -10f));
						(windowPanelController.mainWindowScript as InputDialog).Init(InputDialog.InputType.Facebook, string.Format(LanguageDispatcher.instance.GetString(this.twitterMessage), this.scoreLabel.text), this.SendFacebookMessage);
					}
				});
				return;
			}
			WindowPanelController dialogController = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new UnityEngine.Vector3(0f, 2000f, -10f));
			(dialogController.mainWindowScript as InputDialog).Init(InputDialog.InputType.Facebook, string.Format(LanguageDispatcher.instance.GetString(this.twitterMessage), this.scoreLabel.text), this.SendFacebookMessage);
		});
	}

	private void SendFacebookMessage(string s)
	{
		FBWrapper.Instance.PostMessageWithDefaultImageAndLink(s, delegate(bool status) {
			// The 5-star bonus is granted only when the post reports success.
			if (status)
			{
				ProfileService.instance.commonData.stars += 5;
				EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>
				{
					{ "summ", "5" },
					{ "target", "send_facebook_from_tournament_win_window" }
				});
			}
		});
	}
}
