/*
 * Tournament results window. Init fills the fixed result lines with the top players and their
 * avatars. If the current user is among them at second or third place, it credits that league's
 * prize, logs it and fires the result event. Unused lines are hidden afterwards.
 */
using System.Collections.Generic;
using Facebook;
internal class TournamentEndWindow : MainWindowScript
{
	public List<TournamentEndLine> lines = new List<TournamentEndLine>();

	public TournamentEndWindow()
	{
	}

	public void Init(TournamentInfo tournament)
	{
		List<IWFacebookUserEntity> topPlayers = tournament.topPlayers;
		bool currentUserListed = false;
		int row = 0;
		foreach (IWFacebookUserEntity player in topPlayers)
		{
			this.lines[row].name.text = player.nickName;
			this.lines[row].score.text = player.score.ToString();
			// The row is captured so that the avatar texture reaches the right line when it
			// arrives.
			this.SetAvatar(player.id, row);
			Dictionary<TournamentLeague, TournamentLeagueDescriptor> tournamentData = GameService.instance.networkingData.tournamentData;
			// row is 0-based, so case 1 is second place and case 2 third; first place is handled
			// by TournWinWindow and lower places get no stars.
			if (player.id == FBWrapper.Instance.CurrentUser.id)
			{
				switch (row)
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
				currentUserListed = true;
			}
			row++;
		}
		if (row < 3)
		{
			for (; row < 4; row++)
			{
				this.lines[row].gameObject.SetActive(false);
			}
		}
		if (currentUserListed)
		{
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
