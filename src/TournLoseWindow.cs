/*
 * Tournament lose window. Init submits the score to the tournament server and shows it; once the
 * submission answers, it loads the tournament's top players into a scrollable list of rows cloned
 * from the first one. Avatars fill in asynchronously per row. Buttons restart the level, return to
 * the main menu, or share the result through a text dialog, logging in first if needed while a
 * blocking plane is shown.
 */
using System.Collections.Generic;
using Facebook;
internal class TournLoseWindow : MainWindowScript
{
	public tk2dUIScrollableArea scrollablePlayerList;

	public tk2dTextMesh scoreField;

	public int resumePrice;

	/// <summary>
	/// Row views; entry 0 is the template that every extra row is cloned from and positioned
	/// against.
	/// </summary>
	public List<TournamentEndLine> playerlist = new List<TournamentEndLine>();

	public string twitterMessage;

	private List<IWFacebookUserEntity> playersList =
		new List<IWFacebookUserEntity>();

	public UnityEngine.GameObject planeBefore;

	public TournLoseWindow()
	{
	}

	public void Init(long score)
	{
		TournamentServerManager.Instance.UpdateScore(score, delegate(bool res) {
			// Loading the list waits for the update callback, whatever its result.
			LoadTournamentInfo();
		});
		this.scoreField.text = score.ToString();
	}

	private void LoadTournamentInfo()
	{
		TournamentServerManager.Instance.GetTournamentInfo(delegate(TournamentInfo tournament) {
			if (tournament != null && tournament.topPlayers != null)
			{
				this.playersList = tournament.topPlayers;
				int row = 0;
				using (List<IWFacebookUserEntity>.Enumerator enumerator = tournament.topPlayers.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IWFacebookUserEntity player = enumerator.Current;
						// Rows beyond those already present are created by cloning row 0.
						if (this.playerlist.Count <= row)
						{
							UnityEngine.GameObject rowObject = UnityEngine.Object.Instantiate(this.playerlist[0].gameObject) as UnityEngine.GameObject;
							this.playerlist.Add(rowObject.GetComponent<TournamentEndLine>());
						}
						this.playerlist[row].Init(row + 1);
						// Rows step down 140 units each, so row 2 sits 280 below row 0.
						this.playerlist[row].transform.position = this.playerlist[0].transform.position + new UnityEngine.Vector3(0f, -140 * row, 0f);
						this.playerlist[row].transform.parent = this.playerlist[0].transform.parent;
						this.playerlist[row].name.text = player.nickName;
						this.playerlist[row].score.text = player.score.ToString();
						this.playerlist[row].gameObject.SetActive(true);
						// The row index is captured so that the late avatar lands in the right
						// row.
						this.SetAvatar(player.id, row);
						row++;
					}
				}
				// Content length matches the 140-unit spacing; for example, 5 players give 700.
				this.scrollablePlayerList.ContentLength = row * 140;
			}
		});
	}

	private void SetAvatar(string userId, int current)
	{
		FBWrapper.Instance.GetAvatarById(userId, delegate(UnityEngine.Texture2D tex)
		{
			if (tex != null)
			{
				this.playerlist[current].SetIcon(tex);
			}
		});
	}

	public void RestartButtonClick()
	{
		GameService.instance.mainWorkflow.RestartLevel();
	}

	public void TryClose()
	{
		// TryClose does nothing while the login plane is up, so the window cannot close during
		// login.
		if (!this.planeBefore.activeSelf)
		{
			this.NextButtonClick();
		}
	}

	public void NextButtonClick()
	{
		GameService.instance.mainWorkflow.FromLevelToMainMenu();
	}

	public void FacebookButtonClick()
	{
		ConnectChecker.CheckAndDo(delegate(bool connected)
		{
			if (!FBWrapper.Instance.IsLoggedIn)
			{
				// The plane stays up until the login callback runs, on success or failure.
				this.planeBefore.SetActive(true);
				FBWrapper.Instance.Login(this.GetType().Name, delegate(bool status)
				{
					if (status)
					{
						// The message fills the localized template with the 1-based level number,
						// the world name, the level score minus the starting money, and the stored
						// best score.
						WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new UnityEngine.Vector3(0f, 2000f, -10f));
						(windowPanelController.mainWindowScript as InputDialog).Init(InputDialog.InputType.Facebook, string.Format(LanguageDispatcher.instance.GetString(this.twitterMessage), (int)(ProfileService.instance.currentLevelData.levelType + 1), ProfileService.instance.currentLevelData.worldType.ToString(), ProfileService.instance.currentLevelData.score - GameService.instance.levelManager.missionDescriptor.moneyStart, ProfileService.instance.tournInfo.bestScore), this.SendFacebookMessage);
					}
					this.planeBefore.SetActive(false);
				});
				return;
			}
			WindowPanelController dialogController = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new UnityEngine.Vector3(0f, 2000f, -10f));
			(dialogController.mainWindowScript as InputDialog).Init(InputDialog.InputType.Facebook, string.Format(LanguageDispatcher.instance.GetString(this.twitterMessage), (int)(ProfileService.instance.currentLevelData.levelType + 1), ProfileService.instance.currentLevelData.worldType.ToString(), ProfileService.instance.currentLevelData.score - GameService.instance.levelManager.missionDescriptor.moneyStart, ProfileService.instance.tournInfo.bestScore), this.SendFacebookMessage);
		});
	}

	private void SendFacebookMessage(string s)
	{
		// No completion callback is passed, so the post result is not acted on here.
		FBWrapper.Instance.PostMessageWithDefaultImageAndLink(s, null);
	}
}
