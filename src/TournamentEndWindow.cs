using System.Collections.Generic;
using Facebook;
/// <summary>
/// Results screen for places other than first. It uses a fixed set of four scene rows.
/// </summary>
internal class TournamentEndWindow : MainWindowScript
{
	public List<TournamentEndLine> lines = new List<TournamentEndLine>();

	public TournamentEndWindow()
	{
	}

	public void Init(TournamentInfo tournament)
	{
		List<IWFacebookUserEntity> topPlayers = tournament.topPlayers;
		bool flag = false;
		int num = 0;
		// More than four top players would index past the fixed rows.
		foreach (IWFacebookUserEntity iWFacebookUserEntity in topPlayers)
		{
			this.lines[num].name.text = iWFacebookUserEntity.nickName;
			this.lines[num].score.text = iWFacebookUserEntity.score.ToString();
			this.SetAvatar(iWFacebookUserEntity.id, num);
			Dictionary<TournamentLeague, TournamentLeagueDescriptor> tournamentData = GameService.instance.networkingData.tournamentData;
			string id = iWFacebookUserEntity.id;
			IWFacebookUserEntity currentUser = FBWrapper.Instance.CurrentUser;
			// num is 0-based, so case 1 is second place and case 2 third; first place is handled
			// by TournWinWindow and lower places get no stars.
			if (id == currentUser.id)
			{
				switch (num)
				{
					case 1:
						ProfileService.instance.commonData.stars += tournamentData[tournament.league].secondPositionPrise;
						EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>
						{
							{ "summ", tournamentData[tournament.league].secondPositionPrise.ToString() },
							{ "target", "tournament_second_position" }
						});
						EventDispatcher.instance.FireEvent(EventTypes.TournResult, new int[] { (int)tournament.league, 2 });
						break;
					case 2:
						ProfileService.instance.commonData.stars += tournamentData[tournament.league].thirdPositionPrise;
						EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>
						{
							{ "summ", tournamentData[tournament.league].thirdPositionPrise.ToString() },
							{ "target", "tournament_third_position" }
						});
						EventDispatcher.instance.FireEvent(EventTypes.TournResult, new int[] { (int)tournament.league, 3 });
						break;
				}
				// Set for any place of the current user, including ones without a prize.
				flag = true;
			}
			num++;
		}
		// With fewer than three players, the unused rows up to index 3 are hidden. Three players
		// keep all four rows active unless the flag below hides row 3.
		if (num < 3)
		{
			for (; num < 4; num++)
			{
				this.lines[num].gameObject.SetActive(false);
			}
		}
		if (flag)
		{
			// Row 3 is hidden when the current user is already in the list.
			this.lines[3].gameObject.SetActive(false);
		}
	}

	private void SetAvatar(string userId, int current)
	{
		FBWrapper.Instance.GetAvatarById(userId, delegate(UnityEngine.Texture2D tex)
		{
			if (tex != null)
			{
				this.lines[current].SetIcon(tex);
			}
		});
	}
}
