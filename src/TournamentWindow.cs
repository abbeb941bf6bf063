/*
 * Main tournament window, switching between a login tab, an entered tab and a no-tournament tab,
 * with one timer block reparented into whichever tab is shown. Once the player is logged in,
 * CheckTournResults first shows the last tournament's result window if there is one.
 * LoadTournamentInfo then registers the player in a group: on success it fills a scrollable
 * standings list and enables the battle button, and otherwise it shows the time until the nearest
 * tournament starts. A coroutine counts down to the stored end time each frame, and isLoggining
 * blocks TryClose while a login is pending.
 */
using System.Collections.Generic;
using Facebook;
internal class TournamentWindow : MainWindowScript
{
	public UnityEngine.GameObject loginBlock;

	public tk2dSprite battleButton;

	public tk2dTextMesh battleLabel;

	public tk2dSprite mapSprite;

	public tk2dUIScrollableArea scrollablePlayerList;

	public UnityEngine.GameObject enteredBlock;

	public UnityEngine.Transform enteredBlockTimerContainer;

	public tk2dTextMesh league;

	public UnityEngine.GameObject noTournamentBlock;

	public UnityEngine.Transform noTournamentBlockTimerContainer;

	public tk2dTextMesh daysField;

	public tk2dTextMesh hoursField;

	public tk2dTextMesh minutesField;

	public tk2dTextMesh secondsField;

	private System.DateTime tournamentEndTime;

	public UnityEngine.GameObject timerBlock;

	public LevelTypes level;

	/// <summary>
	/// True from the Enter click until the login callback runs; TryClose checks it.
	/// </summary>
	private bool isLoggining;

	public List<TournamentEndLine> playerlist = new List<TournamentEndLine>();

	public TournamentWindow()
	{
	}

	public override void Init()
	{
		this.ShowLoginTab();
		// Battle starts disabled, and only ParseTournamentData turns its collider on.
		this.battleButton.collider.enabled = false;
		if (FBWrapper.Instance.IsLoggedIn)
		{
			// When already logged in, results are checked before the tournament info is loaded.
			this.CheckTournResults(this.LoadTournamentInfo);
			this.isLoggining = false;
			this.loginBlock.SetActive(false);
		}
	}

	public void FromTournToMainMenu()
	{
		windowController.Close();
	}

	public void ShopButtonClick()
	{
		WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(
			WindowTypes.UpgradesShop,
			cachedTransform.position + new UnityEngine.Vector3(0f, 0f, -1f));
		(windowPanelController.mainWindowScript as ZombieShop).Init();
	}

	public void EnterButtonClick()
	{
		ConnectChecker.CheckAndDo(delegate(bool connected) {
			// Set before the login call so that closing is blocked while the login is pending, and
			// cleared in its callback whatever the outcome.
			this.isLoggining = true;
			FBWrapper.Instance.Login(this.GetType().Name, delegate(bool status) {
				if (status)
				{
					this.CheckTournResults(this.LoadTournamentInfo);
				}
				this.isLoggining = false;
			});
		});
	}

	private void LoadTournamentInfo()
	{
		TournamentServerManager.Instance.RegisterPlayerInGroup(delegate(bool status) {
			if (status)
			{
				TournamentServerManager.Instance.GetTournamentInfo(this.ParseTournamentData);
			}
			else
			{
				TournamentServerManager.Instance.GetNearestTournament(delegate(TournamentInfo tournament) {
					if (tournament != null && tournament.id > 0)
					{
						// Here the countdown targets the start of the nearest tournament; for
						// example, a secondsToStart of 3600 puts the end time one hour from now.
						this.tournamentEndTime = System.DateTime.UtcNow + new System.TimeSpan(0, 0, tournament.secondsToStart);
						this.ShowNoTournamentTab();
						this.league.text = tournament.league + " LEAGUE";
						this.StartCoroutine(this.TimeToEndCoroutine());
					}
					else
					{
						// With no upcoming tournament, the tab is shown without league text and
						// the timer is not started.
						this.ShowNoTournamentTab();
						this.league.gameObject.SetActive(false);
					}
				});
			}
		});
	}

	private void ParseTournamentData(TournamentInfo tournament)
	{
		if (tournament != null && tournament.id > 0 && tournament.topPlayers != null)
		{
			// Top players are saved to the profile before the list is built.
			ProfileService.instance.tournInfo.friends = tournament.topPlayers;
			SaveLoader.Save();
			int row = 0;
			// An empty standings list shows the current user alone in first place.
			if (tournament.topPlayers.Count == 0)
			{
				tournament.topPlayers.Add(FBWrapper.Instance.CurrentUser);
			}

			foreach (IWFacebookUserEntity player in tournament.topPlayers)
			{
				if (this.playerlist.Count <= row)
				{
					// Extra rows are cloned from row 0 and placed 140 units apart below it.
					UnityEngine.GameObject rowObject = UnityEngine.Object.Instantiate(this.playerlist[0].gameObject) as UnityEngine.GameObject;
					this.playerlist.Add(rowObject.GetComponent<TournamentEndLine>());
				}
				this.playerlist[row].Init(row + 1);
				this.playerlist[row].transform.position = this.playerlist[0].transform.position + new UnityEngine.Vector3(0f, -140 * row, 0f);
				this.playerlist[row].transform.parent = this.playerlist[0].transform.parent;
				this.playerlist[row].name.text = player.nickName;
				this.playerlist[row].score.text = player.score.ToString();
				this.SetAvatar(player.id, row);
				row++;
			}
			// Content length is 140 per row minus 40; for example, 3 rows give 380.
			this.scrollablePlayerList.ContentLength = row * 140 - 40;
			level = tournament.level;
			league.text = tournament.league + " LEAGUE";
			// Here the countdown targets the tournament's finish.
			tournamentEndTime =
				System.DateTime.UtcNow + new System.TimeSpan(0, 0, tournament.secondsToFinish);
			// Missing or invalid data leaves battle disabled.
			ShowEnteredTab();
			battleLabel.color = new UnityEngine.Color(1f,  1f,  1f,  1f);
			battleButton.collider.enabled = true;
			StartCoroutine(TimeToEndCoroutine());
		}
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

	private void BattleButtonClick()
	{
		ConnectChecker.CheckAndDo(delegate(bool connected) {
			GameService.instance.mainWorkflow.ToTournamentLevel(level);
		});
	}

	private System.Collections.IEnumerator TimeToEndCoroutine()
	{
		System.TimeSpan delta = tournamentEndTime - System.DateTime.UtcNow;
		while (delta.TotalSeconds > 0.0)
		{
			// Each field is zero-padded to two digits, so 5 hours shows "05", while 100 or more
			// days show all digits.
			daysField.text = ((delta.Days >= 10) ? string.Empty : "0")
				+ delta.Days;
			hoursField.text = ((delta.Hours >= 10) ? string.Empty : "0")
				+ delta.Hours;
			minutesField.text = ((delta.Minutes >= 10) ? string.Empty : "0")
				+ delta.Minutes;
			secondsField.text = ((delta.Seconds >= 10) ? string.Empty : "0")
				+ delta.Seconds;
			// Fields update once per frame until the time runs out, and the last shown values then
			// stay.
			yield return null;
			delta = tournamentEndTime - System.DateTime.UtcNow;
		}
	}

	public void TryClose()
	{
		if (!isLoggining)
		{
			windowController.Close();
		}
	}

	private void CheckTournResults(System.Action callback)
	{
		TournamentServerManager.Instance.GetLastTournamentPosition(delegate(int position)
		{
			// A position of 0 or below shows no result window and continues straight away; unlike
			// the other branches, it returns before the profile flags are reset.
			if (position <= 0)
			{
				callback();
				return;
			}
			else if (position == 1)
			{
				// First place opens the win window, and the callback runs after that window is
				// initialized.
				TournamentServerManager.Instance.GetTournamentInfo(delegate(TournamentInfo tournament)
				{
					WindowPanelController winwindow = WindowManager.instance.OpenWindow(
						WindowTypes.TournWin);
					(winwindow.mainWindowScript as TournWinWindow).Init(tournament, FBWrapper.Instance.CurrentUser);
					callback();
				}, true);
			}
			else if (position > 0)
			{
				// Any other positive place opens the results window only when standings come back,
				// but the callback always runs.
				TournamentServerManager.Instance.GetTournamentInfo(delegate(TournamentInfo tournament)
				{
					if (tournament != null && tournament.topPlayers != null)
					{
						WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(
							WindowTypes.TournCompleted);
						(windowPanelController.mainWindowScript as TournamentEndWindow).Init(tournament);
					}
					callback();
				}, true);
			}
			// For any positive position, the result is marked as shown and the best score reset to
			// 0, then saved.
			ProfileService.instance.tournInfo.showResults = true;
			ProfileService.instance.tournInfo.bestScore = 0;
			SaveLoader.Save();
		});
	}

	private void ShowLoginTab()
	{
		HideEnteredTab();
		HideNoTournamentTab();
		loginBlock.SetActive(true);
	}

	private void HideLoginMenuTab()
	{
		loginBlock.SetActive(false);
	}

	private void ShowEnteredTab()
	{
		HideNoTournamentTab();
		HideLoginMenuTab();
		enteredBlock.SetActive(true);
		league.gameObject.SetActive(true);
		timerBlock.SetActive(true);
		// The shared timer block is moved under the entered tab's container and centered there.
		timerBlock.transform.parent = enteredBlockTimerContainer;
		timerBlock.transform.localPosition = UnityEngine.Vector3.zero;
	}

	private void HideEnteredTab()
	{
		enteredBlock.SetActive(false);
		league.gameObject.SetActive(false);
		timerBlock.SetActive(false);
	}

	private void ShowNoTournamentTab()
	{
		HideLoginMenuTab();
		HideEnteredTab();
		noTournamentBlock.SetActive(true);
		league.gameObject.SetActive(true);
		timerBlock.SetActive(true);
		// The same timer block is moved under the no-tournament container instead.
		timerBlock.transform.parent = noTournamentBlockTimerContainer;
		timerBlock.transform.localPosition = UnityEngine.Vector3.zero;
	}

	private void HideNoTournamentTab()
	{
		noTournamentBlock.SetActive(false);
		league.gameObject.SetActive(false);
		timerBlock.SetActive(false);
	}
}
