/*
 * Runs the network match window. While matchmaking it shows both players; once an opponent is
 * found it animates both bets into a shared bank; at game end it either pays the bank out to a
 * player's side or drains it. Init resets every widget and flag, and InitMatchmaking, InitGameWin
 * and InitGameLost each call it first and then subscribe handlers on EventDispatcher. Most
 * handlers drop their subscriptions through UnsubscribeFromEvents before acting. The coin
 * coroutines set animationPlayed when they finish, and opponentDisconected is checked alongside
 * it, so the disconnect notice appears whether the disconnect comes before or after the animation
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class NetworkMatchmakingPanel : MainWindowScript
{
	/// <summary>
	/// Each coin moves by delta / coinAnimationSteps per frame. Its step counter is tested before
	/// it is incremented, so a coin is hidden on its 31st move. CleanBankAnimation also uses this
	/// value as its number of drain ticks.
	/// </summary>
	private int coinAnimationSteps = 30;
	/// <summary>
	/// Seconds between releasing successive coins, so several coins are in flight at once.
	/// </summary>
	private float timeBetweenCoins = 0.2f;

	public NetworkMap mapPanel;

	public tk2dTextMesh titleLabel;

	public tk2dTextMesh myBetLabel;
	public tk2dTextMesh opponentBetLabel;
	public tk2dTextMesh bankLabel;
	public tk2dTextMesh myName;
	public tk2dTextMesh opponentName;
	public tk2dTextMesh myLevelLabel;
	public tk2dTextMesh opponentLevelLabel;
	public tk2dTextMesh myMessageLabel;
	public tk2dTextMesh opponentMessageLabel;

	public tk2dTextMesh rematchStatusLabel;

	public tk2dButton cancelButton;
	public tk2dButton continueButton;
	public tk2dButton rematchButton;

	public GameObject opponentMessagePanel;

	public GameObject myAvatarSprite;
	public GameObject opponentAvatarSprite;

	public GameObject bank;


	public GameObject pvpLabel;
	public GameObject coopLabel;

	public GameObject victoryBack;
	public GameObject gameOverBack1;
	public GameObject gameOverBack2;

	public Transform myCoinsBase;
	public Transform opponentCoinsBase;
	public Transform bankCoinsBase;

	public Transform[] myAnimatedCoins;
	public Transform[] opponentAnimatedCoins;

	public MatchmakingProgressBar progressBar;

	public tk2dTiledSprite lowDarkSprite;
	public tk2dTiledSprite upDarkSprite;

	/// <summary>
	/// Bank-minus-base offsets, set at the start of PutBetsToBankAnimation and divided into
	/// per-frame steps.
	/// </summary>
	private Vector3 myCoinAnimationDelta;
	private Vector3 opponentCoinAnimationDelta;

    /// <summary>
    /// Captured in Awake from the opponent sprite, so the placeholder avatar can be restored when
    /// there is no opponent.
    /// </summary>
    private tk2dSpriteCollectionData avatarsCollection;

	private int defaultAvatarId;

	/// <summary>
	/// Set on disconnect and read when a payout or drain finishes, to show the notice instead of
	/// the rematch button.
	/// </summary>
	private bool opponentDisconected = false;
	/// <summary>
	/// True once any coin or bank animation has completed; OnOpponentDisconected uses it to decide
	/// whether to update the buttons itself.
	/// </summary>
	private bool animationPlayed = false;

	/// <summary>
	/// Chooses between cancel and continue in TryClose, and between medal-based and gold prizes in
	/// GetPrise.
	/// </summary>
	private bool gameOver = false;

	public void InitGameWin()
	{
		Init();
		gameOver = true;

		victoryBack.SetActive(true);

		EventDispatcher.instance.Subscribe(EventTypes.NetworkOpponentRequestsRematch, OnOpponentRequestingRematch);
		EventDispatcher.instance.Subscribe(EventTypes.NetworkRematchAccepted, OnRematchAccepted);
		EventDispatcher.instance.Subscribe(EventTypes.NetworkOpponentDisconected, OnOpponentDisconected);

		titleLabel.text = LanguageDispatcher.instance.GetString("win");
		
		bank.SetActive(true); 
		bankLabel.text = GetPrise().ToString();
		// The winner's stack always receives the bank. In coop the second call below also pays out
		// to the partner's side at the same time.
		StartCoroutine(PutBankToPriseAnimation(true));

		if(NetworkManager.IsCoop)
		{
			StartCoroutine(PutBankToPriseAnimation(false));
			EventDispatcher.instance.FireEvent(EventTypes.CoopWin);
		}
		else
		{
			EventDispatcher.instance.FireEvent(EventTypes.PvpWin);
		}
		// The stars credited are bet * 2 in every mode, even though the bank label shows GetPrise.
		ProfileService.instance.commonData.stars += NetworkManager.Instance.Level.bet * 2;
		EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>{{"summ", (NetworkManager.Instance.Level.bet * 2).ToString()}, {"target", "network_panel"}});

		// A bot game has no one to rematch, so it is treated as disconnected at once. This removes
		// the handlers just subscribed, and the end animation then shows the disconnect notice.
		if(NetworkManager.BotGame)
		{
			OnOpponentDisconected();
		}

		OnOpponentDetailsUpdated();

		EventsService.Instance.LogEvent(FlurryLogs.FinishPvPGame, new Dictionary<string, object>{{"result", "win"}});
	}

	public void InitGameLost()
	{
		Init();
		gameOver = true;

		// World units per screen pixel: the orthographic size is half the view height. For
		// example, size 384 on a 768-pixel screen gives 1, so a 1024-pixel width yields 1024 - 444
		// = 580. That value is written to the y dimension of both dark strips.
		float vertSize = 2f * GameService.instance.screenUIController.uiCamera.orthographicSize / Screen.height;
		float wideth = Screen.width * vertSize - 444f;

		Vector2 dimentions = lowDarkSprite.dimensions;

		dimentions.y = wideth;

		lowDarkSprite.dimensions = dimentions;
		upDarkSprite.dimensions = dimentions;

		gameOverBack1.SetActive(true);
		gameOverBack2.SetActive(true);

		EventDispatcher.instance.Subscribe(EventTypes.NetworkOpponentRequestsRematch, OnOpponentRequestingRematch);
		EventDispatcher.instance.Subscribe(EventTypes.NetworkRematchAccepted, OnRematchAccepted);
		EventDispatcher.instance.Subscribe(EventTypes.NetworkOpponentDisconected, OnOpponentDisconected);

		titleLabel.text = LanguageDispatcher.instance.GetString("lose");

		bank.SetActive(true);
		bankLabel.text = GetPrise().ToString();

		// Only in multiplayer PvP does the bank fly to the opponent's side; otherwise the bank
		// count simply drains to zero.
		if(NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
		{
			StartCoroutine(PutBankToPriseAnimation(false));
		}
		else
		{
			StartCoroutine(CleanBankAnimation());
		}

		if(NetworkManager.BotGame)
		{
			OnOpponentDisconected();
		}

		OnOpponentDetailsUpdated();

		EventsService.Instance.LogEvent(FlurryLogs.FinishPvPGame, new Dictionary<string, object>{{"result", "lost"}});
	}

	/// <summary>
	/// mapPanel is needed only by the cancel path to return to the map; the parameterless overload
	/// leaves it as it was.
	/// </summary>
	public void InitMatchmaking(NetworkMap mapPanel)
	{
		InitMatchmaking();

		this.mapPanel = mapPanel;
	}
	
	public void InitMatchmaking()
	{
		Init();

		progressBar.gameObject.SetActive(true);
		progressBar.StartAnimation();
        titleLabel.text = LanguageDispatcher.instance.GetString("matchmaking");

		int bet = NetworkManager.Instance.Level.bet;
		opponentBetLabel.text = "\u00a9 " + bet;
		myBetLabel.text = "\u00a9 " + bet;

		cancelButton.gameObject.SetActive(true);

		// Called once up front so an already known opponent is shown. The subscription that
		// follows picks up details that arrive later.
		OnOpponentDetailsUpdated();
		EventDispatcher.instance.Subscribe(EventTypes.NetworkOpponentDetailsUpdated, OnOpponentDetailsUpdated);

		EventDispatcher.instance.Subscribe(EventTypes.NetworkOpponentFound, OnOpponentFound);
    }
	
	/// <summary>
	/// Hides every optional widget and clears the flags, so each Init variant only reveals what it
	/// needs. My name is only set when logged in; otherwise only the default avatar is loaded.
	/// </summary>
	public override void Init()
	{
		gameOver = false;

		opponentDisconected = false;
		animationPlayed = false;

		myBetLabel.text = "\u00a9 0";
		opponentBetLabel.text = "\u00a9 0";
		bankLabel.text = "0";

		bank.SetActive(false);

		cancelButton.gameObject.SetActive(false);
		continueButton.gameObject.SetActive(false);
		rematchButton.gameObject.SetActive(false);

		rematchStatusLabel.gameObject.SetActive(false);

		myMessageLabel.gameObject.SetActive(false);
		opponentMessagePanel.SetActive(false);

		progressBar.gameObject.SetActive(false);

		victoryBack.SetActive(false);

		gameOverBack1.SetActive(false);
		gameOverBack2.SetActive(false);

		myLevelLabel.text = NetworkManager.Instance.GetPlayerLevel().ToString();

		opponentLevelLabel.text = string.Empty;

		pvpLabel.SetActive(NetworkManager.IsPvP);
		coopLabel.SetActive(NetworkManager.IsCoop);

        if (FBWrapper.Instance.IsLoggedIn)
        {
            StartCoroutine(LoadMyAvatar(FBWrapper.Instance.CurrentUser.avatarURL));
            myName.text = FBWrapper.Instance.CurrentUser.nickName;
            myName.GetComponent<ScalableText>().Rescale();
        }
        else
        {
            StartCoroutine(LoadMyAvatar(null));
        }
    }

	/// <summary>
	/// Before the game ends, closing acts as cancel; after it ends, closing acts as continue.
	/// </summary>
	public void TryClose()
	{
		if(!gameOver)
		{
			OnCancelButtonClick();
		}
		else
		{
			OnContinueButtonClick();
		}
	}

	protected override void Awake()
    {
		base.Awake();

		// Read before any avatar is loaded, so the captured sprite is the scene's placeholder.
		tk2dSprite opponentSprite = opponentAvatarSprite.GetComponentInChildren<tk2dSprite>();

		avatarsCollection = opponentSprite.Collection;
		defaultAvatarId = opponentSprite.spriteId;
    }
	
	private void OnCancelButtonClick()
	{
		UnsubscribeFromEvents();
		// The details-updated subscription is not covered by UnsubscribeFromEvents, so it is
		// removed here as well.
		EventDispatcher.instance.Unsubscribe(EventTypes.NetworkOpponentDetailsUpdated, OnOpponentDetailsUpdated);

		NetworkManager.Instance.Disconnect();

		// mapPanel is null when the window was opened through the parameterless InitMatchmaking.
		if(mapPanel != null)
		{
			mapPanel.FromMatchmakerToMap();
		}

		windowController.Close();
	}

	private void OnContinueButtonClick()
	{
		bool pvp = NetworkManager.IsPvP;

		UnsubscribeFromEvents();
		EventDispatcher.instance.Unsubscribe(EventTypes.NetworkOpponentDetailsUpdated, OnOpponentDetailsUpdated);

		NetworkManager.Instance.Disconnect();

		windowController.Close();

		// The mode read before disconnecting decides whether the player returns to the PvP menu or
		// the main menu.
		if(pvp)
		{
			GameService.instance.mainWorkflow.FromLevelToPvPMenu();
		}
		else
		{
			GameService.instance.mainWorkflow.FromLevelToMainMenu();
		}
	}

	/// <summary>
	/// Only sends the request and shows the waiting state; the bet animation restarts when
	/// NetworkRematchAccepted arrives.
	/// </summary>
	private void OnRematchButtonClick()
	{
		myMessageLabel.gameObject.SetActive(true);

		rematchStatusLabel.text = LanguageDispatcher.instance.GetString("wait_for_opp");
		rematchStatusLabel.gameObject.SetActive(true);
		rematchButton.gameObject.SetActive(false);

		NetworkManager.Instance.SendRematchRequest();
	}

	private void UnsubscribeFromEvents()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.NetworkOpponentFound, OnOpponentFound);
		EventDispatcher.instance.Unsubscribe(EventTypes.NetworkOpponentRequestsRematch, OnOpponentRequestingRematch);
		EventDispatcher.instance.Unsubscribe(EventTypes.NetworkRematchAccepted, OnRematchAccepted);
		EventDispatcher.instance.Unsubscribe(EventTypes.NetworkOpponentDisconected, OnOpponentDisconected);
	}

	#region EVENTS
	private void OnOpponentFound()
	{
		UnsubscribeFromEvents();

		cancelButton.gameObject.SetActive(false);
		// The bet is charged when the opponent is found. The spend is logged only if it succeeded,
		// but the bet animation runs either way.
		bool result = ProfileService.instance.commonData.TrySpendStars(NetworkManager.Instance.Level.bet,false);
		if(result)
		{
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>{{"summ", NetworkManager.Instance.Level.bet.ToString()}, {"target", "network_matching_panel"}});
		}
		progressBar.Stop();
		progressBar.gameObject.SetActive(false);

		bank.SetActive(true);

		StartCoroutine(PutBetsToBankAnimation());
	}

	private void OnOpponentDisconected()
	{
		UnsubscribeFromEvents();

		opponentDisconected = true;

		// If an animation is still running, the coroutine's own ending reads opponentDisconected
		// instead.
		if(animationPlayed)
		{
			rematchStatusLabel.text = LanguageDispatcher.instance.GetString("opp_disc");
			rematchStatusLabel.gameObject.SetActive(true);
			rematchButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does not unsubscribe, so repeated requests just show the panel again.
	/// </summary>
	private void OnOpponentRequestingRematch()
	{
		opponentMessageLabel.text = "Let's play again!";
		opponentMessagePanel.SetActive(true);
	}

	/// <summary>
	/// Restores both bet labels to the level bet and replays the bet animation, without calling
	/// Init or subscribing again.
	/// </summary>
	private void OnRematchAccepted()
	{
		UnsubscribeFromEvents();

		continueButton.gameObject.SetActive(false);
		opponentMessagePanel.SetActive(false);

		int bet = NetworkManager.Instance.Level.bet;
		opponentBetLabel.text = "\u00a9 " + bet;
		myBetLabel.text = "\u00a9 " + bet;
		StartCoroutine(PutBetsToBankAnimation());
	}

	private void OnOpponentDetailsUpdated()
	{
		if(NetworkManager.Instance.Opponent != null)
		{
			IWFacebookUserEntity friend = NetworkManager.Instance.Opponent.friend;
			// Stops listening once an opponent exists, so later detail updates are ignored.
			EventDispatcher.instance.Unsubscribe(EventTypes.NetworkOpponentDetailsUpdated, OnOpponentDetailsUpdated);

			// The avatar source depends on the id: two bot ids, then a real avatar URL, then the
			// default avatar.
			if("bot".Equals(friend.id))
			{
				StartCoroutine(SpriteUtils.LoadAvatar(friend.avatarURL, opponentAvatarSprite, 0.5f, friend));
			}
			else if("custom_bot".Equals(friend.id))
			{
				StartCoroutine(SpriteUtils.LoadAvatar("custom_bot", opponentAvatarSprite, 0.22f, friend));
			}
			else if(friend.avatarURL != null)
			{
				StartCoroutine(LoadOpponentAvatar(friend.avatarURL));
			}
			else
			{
				StartCoroutine(SpriteUtils.LoadAvatar("default_avatar", opponentAvatarSprite, 0.8f, friend));
			}

			opponentName.text = friend.nickName != null ? friend.nickName : string.Empty;
			opponentName.GetComponent<ScalableText>().Rescale();
			opponentLevelLabel.text = friend.level.ToString();
		}
		else
		{
			opponentName.text = string.Empty;
			opponentLevelLabel.text = string.Empty;

			// With no opponent, the placeholder captured in Awake is put back.
			tk2dSprite opponentSprite = opponentAvatarSprite.GetComponentInChildren<tk2dSprite>();
			opponentSprite.SetSprite(avatarsCollection, defaultAvatarId);
		}
	}
	#endregion

	#region COROUTINES
	/// <summary>
	/// Waits one frame first. It reuses NetworkManager.PlayerAvatar if it is set and otherwise
	/// downloads the URL; the downloaded texture is not stored back.
	/// </summary>
	private IEnumerator LoadMyAvatar(string url)
	{
		yield return null;

		if(url != null)
		{
			Texture avatar = NetworkManager.Instance.PlayerAvatar;

			if(avatar == null)
			{
				WWW www = new WWW(url);
				yield return www;

				avatar = www.texture;
			}
			SpriteUtils.SetTexture(myAvatarSprite, avatar, 1f);
		}
		else
		{
			StartCoroutine(SpriteUtils.LoadAvatar("default_avatar", myAvatarSprite, 0.8f, default(IWFacebookUserEntity)));
		}
	}

	/// <summary>
	/// A null or empty URL ends at once, leaving the current sprite. A downloaded texture is also
	/// saved to NetworkManager.OpponentAvatar.
	/// </summary>
	private IEnumerator LoadOpponentAvatar(string url)
	{
		if(url == null || url.Length <= 0)
		{
			yield break;
		}

		yield return null;

		WWW www = new WWW(url);
		yield return www;

		NetworkManager.Instance.OpponentAvatar = www.texture;

		SpriteUtils.SetTexture(opponentAvatarSprite, www.texture, 1.12f);
	}

	/// <summary>
	/// Moves both players' coin stacks into the bank as a sliding window. Coins with indices in
	/// [hided, hided + visible) move each frame, and a new one is released every timeBetweenCoins.
	/// Both arrays are indexed together, so opponentAnimatedCoins needs at least as many entries as
	/// myAnimatedCoins.
	/// </summary>
	private IEnumerator PutBetsToBankAnimation()
	{
		foreach(Transform coin in myAnimatedCoins)
		{
			coin.position = myCoinsBase.position;
		}

		foreach(Transform coin in opponentAnimatedCoins)
		{
			coin.position = opponentCoinsBase.position;
		}

		myCoinAnimationDelta = bankCoinsBase.position - myCoinsBase.position;
		opponentCoinAnimationDelta = bankCoinsBase.position - opponentCoinsBase.position;

		myAnimatedCoins[0].gameObject.SetActive(true);
		opponentAnimatedCoins[0].gameObject.SetActive(true);

		myBetLabel.text = "\u00a9 0";
		opponentBetLabel.text = "\u00a9 0";

		// Counts the moves of each coin, indexed like the coin arrays.
		int[] movingSteps = new int[myAnimatedCoins.Length];

		int visible = 1;
		int hided = 0;
		float timer = Time.time;

		bool lastCoinAnimated = false;

		while(!lastCoinAnimated)
		{

			// When a coin hides, hided rises and visible falls by one, so hided + visible stays
			// the same and the loop still reaches the rest of the window.
			for(int i = hided; i < hided + visible; i++)
			{
				myAnimatedCoins[i].position += myCoinAnimationDelta / coinAnimationSteps;
				opponentAnimatedCoins[i].position += opponentCoinAnimationDelta / coinAnimationSteps;

				if(movingSteps[i]++ >= coinAnimationSteps)
				{
					myAnimatedCoins[i].gameObject.SetActive(false);
					opponentAnimatedCoins[i].gameObject.SetActive(false);

					hided++;
					visible--;
					
					// The bank grows by an equal share per arrived coin; with a prize of 100 and 5
					// coins it shows 20, 40 and so on up to 100.
					bankLabel.text = ((GetPrise()/myAnimatedCoins.Length) * hided).ToString();

					lastCoinAnimated = hided == myAnimatedCoins.Length;
				}
			}

			if(!lastCoinAnimated && (Time.time - timer) >= timeBetweenCoins)
			{
				Debug.Log(visible + ", " + hided);

				// Capped at the coins not yet hidden, so the index below never passes the end of
				// the array.
				visible = Mathf.Min(visible + 1, myAnimatedCoins.Length - hided);

				// Index visible + hided - 1 is the newest coin in the window, the one just released;
				// it is enabled before it first moves.
				myAnimatedCoins[visible + hided - 1].gameObject.SetActive(true);
				opponentAnimatedCoins[visible + hided - 1].gameObject.SetActive(true);

				timer = Time.time;
			}

			yield return null;
		}

		animationPlayed = true;
	}



	/// <summary>
	/// Reverses the bet animation. Coins fly from the bank to one side's base, that side's bet
	/// label counts up and the bank label counts down. At the end it shows continue plus either
	/// rematch or the disconnect notice.
	/// </summary>
	private IEnumerator PutBankToPriseAnimation(bool toMe)
	{
		tk2dTextMesh label = toMe ? myBetLabel : opponentBetLabel;
		Transform[] coins = toMe ? myAnimatedCoins : opponentAnimatedCoins;
		Transform betBase = toMe ? myCoinsBase : opponentCoinsBase;

		// Offset from the bank to the receiving base, split into coinAnimationSteps moves per
		// coin.
		Vector3 animationDelta = betBase.position - bankCoinsBase.position;

		foreach(Transform coin in coins)
		{
			coin.position = bankCoinsBase.position;
		}

		yield return new WaitForSeconds(0.5f);

		// As in the bet animation, the first coin is shown as it starts; the loop shows the rest.
		coins[0].gameObject.SetActive(true);

		int[] movingSteps = new int[coins.Length];

		int visible = 1;
		int hided = 0;
		float timer = Time.time;

		bool lastCoinAnimated = false;

		while(!lastCoinAnimated)
		{
			for(int i = hided; i < hided + visible; i++)
			{
				coins[i].position += animationDelta / coinAnimationSteps;

				if(movingSteps[i]++ >= coinAnimationSteps)
				{
					coins[i].gameObject.SetActive(false);

					hided++;
					visible--;

					label.text = ((GetPrise()/coins.Length) * hided).ToString();

					lastCoinAnimated = hided == coins.Length;
				}
			}

			if(!lastCoinAnimated && (Time.time - timer) >= timeBetweenCoins)
			{
				visible = Mathf.Min(visible + 1, myAnimatedCoins.Length - hided);

				// The bank shows the share of coins not yet released. For example, with a prize of
				// 100 and 5 coins, when visible is 2 and hided is 0 it shows 20 * (5 - 2) = 60.
				int currentNumber = ((GetPrise() / coins.Length) * (coins.Length - visible - hided));
				bankLabel.text = currentNumber.ToString();

				coins[visible + hided - 1].gameObject.SetActive(true);
				timer = Time.time;
			}

			yield return null;
		}

		animationPlayed = true;

		continueButton.gameObject.SetActive(true);
		if(opponentDisconected)
		{
			rematchStatusLabel.text = LanguageDispatcher.instance.GetString("opp_disc");
			rematchStatusLabel.gameObject.SetActive(true);
		}
		else
		{
			rematchButton.gameObject.SetActive(true);
		}
	}

	private IEnumerator CleanBankAnimation()
	{
		int money = GetPrise();
		// Drains in steps of ceil(prize / 30). A prize of 100 drops by 4 every 0.05 s, reaching 0
		// after 25 ticks. A prize of 0 skips the loop and shows the buttons at once.
		int delta = Mathf.CeilToInt(money * 1f / coinAnimationSteps);

		while(money > 0)
		{
			money = Mathf.Max(0, money - delta);

			bankLabel.text = money.ToString();

			yield return new WaitForSeconds(0.05f);
		}

		animationPlayed = true;

		continueButton.gameObject.SetActive(true);
		if(opponentDisconected)
		{
			rematchStatusLabel.text = LanguageDispatcher.instance.GetString("opp_disc");
			rematchStatusLabel.gameObject.SetActive(true);
		}
		else
		{
			rematchButton.gameObject.SetActive(true);
		}
	}
	#endregion

	/// <summary>
	/// PvP pays both bets. Otherwise the level must be a NetworkCoopLevelDescriptor, whose prizes
	/// are ordered gold, silver, bronze. After game over they are indexed by
	/// VictoryWindow.GetMedalColor(), which must return 0 to 2; before that the gold prize is
	/// shown.
	/// </summary>
	private int GetPrise()
	{
		if(NetworkManager.Instance.Level.world.Equals(WorldTypes.PvP))
		{
			return NetworkManager.Instance.Level.bet * 2;
		}
		else
		{
			NetworkCoopLevelDescriptor desc = NetworkManager.Instance.Level as NetworkCoopLevelDescriptor;

			int[] prizes = new int[3] {desc.goldPrise, desc.silverPrise, desc.bronzePrise};

			if(gameOver)
			{
				return prizes[VictoryWindow.GetMedalColor()];
			}
			else
			{
				return prizes[0];
			}
		}
	}
}
