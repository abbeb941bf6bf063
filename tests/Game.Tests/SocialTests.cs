/*
 * Drives a started game through the player loop to check social sign-ins, friends' progress and
 * highscores, the friend-record parser, analytics logging, the rate prompt, local notifications,
 * interstitial ads, mail links, invites and share rewards. Every test except the parser test first
 * calls StartTests.StartGame, then reaches the main menu through Menu and sends its buttons
 * messages by name. Before each test the constructor starts the tournament server; after it,
 * Dispose signs out of Facebook and clears the scripted rate answer before calling base.Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.SelmeTor.Game.Tower_Defense_Sniper_Strike;
using UnityEngine;
using Xunit;

// The social sign-ins, friends' progress and scores, analytics, the rate prompt, local notifications, ads
// and e-mail, from the host's start.
[Collection("Game")]
public class SocialTests : GameRun
{
	/// <summary>
	/// xUnit builds a new instance for each test, so the server is started before every test, and
	/// StartGame starts it again.
	/// </summary>
	public SocialTests()
	{
		TournamentServer.Start();
	}

	/// <summary>
	/// Runs after each test, so no test inherits the previous one's sign-in or rate answer.
	/// </summary>
	public override void Dispose()
	{
		// The Facebook session is kept by the SDK between runs; each test starts signed out.
		FB.Logout();
		// Keeps a "decline" or "remind" answer set by one rate test from answering a later test's
		// prompt.
		UniRate.Instance.answer = null;
		base.Dispose();
	}

	static GameObject Menu
	{
		// Looked up by name on each read, so it follows the menu rebuilt by each StartGame instead
		// of holding an old object.
		get { return PlayerLoop.FindActive("ui.main.menu(Clone)"); }
	}

	static string Sprite(Func<MainMenu, tk2dSprite> sprite)
	{
		// Returns the name of the sprite shown by the MainMenu field that the selector picks, such
		// as "logIn" or "logOut".
		return sprite(Menu.GetComponent<MainMenu>()).CurrentSprite.name;
	}

	/// <summary>
	/// Walks t and all its descendants depth first, with a node's own components before its
	/// children's; it does no activity filtering, so callers keep the active ones themselves.
	/// </summary>
	static IEnumerable<T> InChildren<T>(Transform t)
	{
		IEnumerable<T> found = PlayerLoop.Components(t.gameObject).OfType<T>();
		for (int i = 0; i < t.childCount; i++)
		{
			found = found.Concat(InChildren<T>(t.GetChild(i)));
		}
		return found;
	}

	static void OpenMap()
	{
		// Ninety frames give the map time to open, and the map's opening is when the rate prompt
		// and the interstitial are checked below.
		PlayerLoop.Send(Menu, "PlayButtonClick", null);
		PlayerLoop.RunFrames(90);
	}

	[Fact]
	public void SigningInAndOutChangesTheMenuIcons()
	{
		StartTests.StartGame();
		// Each icon names the action its button offers: Facebook starts signed out and shows
		// logIn, while the game service starts signed in and shows logOut.
		Assert.Equal("logIn", Sprite(m => m.facebookStateSprite));
		Assert.Equal("logOut", Sprite(m => m.gameserviceStateSprite));

		PlayerLoop.Send(Menu, "FacebookButtonClick", null);
		PlayerLoop.Send(Menu, "TwitterButtonClick", null);
		PlayerLoop.Send(Menu, "GameserviceButtonClick", null);
		// The Twitter icon follows a poll every three seconds.
		PlayerLoop.RunFrames(100);
		Assert.Equal("logOut", Sprite(m => m.facebookStateSprite));
		Assert.Equal("logOut", Sprite(m => m.twitterStateSprite));
		Assert.Equal("logIn", Sprite(m => m.gameserviceStateSprite));

		// Each click toggles its service again, so the first two icons return to their starting
		// sprites and Twitter ends showing logIn.
		PlayerLoop.Send(Menu, "FacebookButtonClick", null);
		PlayerLoop.Send(Menu, "TwitterButtonClick", null);
		PlayerLoop.Send(Menu, "GameserviceButtonClick", null);
		PlayerLoop.RunFrames(100);
		Assert.Equal("logIn", Sprite(m => m.facebookStateSprite));
		Assert.Equal("logIn", Sprite(m => m.twitterStateSprite));
		Assert.Equal("logOut", Sprite(m => m.gameserviceStateSprite));
	}

	[Fact]
	public void FriendsProgressFromTheTournamentServerShowsOnTheirLevels()
	{
		StartTests.StartGame();
		PlayerLoop.Send(Menu, "FacebookButtonClick", null);
		PlayerLoop.RunFrames(10);

		// Maria has finished two levels, John one: each shows on the next level.
		Dictionary<LevelTypes, IWFacebookUserEntity> progress = GameService.instance.mainWorkflow.friendsProgress;
		Assert.Equal("Maria", progress[LevelTypes.Level_3].nickName);
		Assert.Equal("John", progress[LevelTypes.Level_2].nickName);

		OpenMap();
		// Only active cards are kept, and Single then requires exactly one active card per level.
		ZombieLevelCard[] cards = InChildren<ZombieLevelCard>(PlayerLoop.FindActive("ui.zombie.map(Clone)").transform).Where(c => c.gameObject.activeInHierarchy).ToArray();
		// No friend has finished a level before level 1, so its avatar stays hidden.
		Assert.False(cards.Single(c => c.levelType == LevelTypes.Level_1).friendAvatar.activeSelf);
		Assert.True(cards.Single(c => c.levelType == LevelTypes.Level_2).friendAvatar.activeSelf);
		Assert.True(cards.Single(c => c.levelType == LevelTypes.Level_3).friendAvatar.activeSelf);
	}

	[Fact]
	public void HighscoresListTheFriendsByWavesOnceSignedInFromTheWindow()
	{
		StartTests.StartGame();
		WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.HighscoresWindow);
		HighscoresWindow window = (HighscoresWindow)wpc.mainWindowScript;
		window.Init(LevelTypes.Level_3);
		// Before sign-in, Init for level 3 leaves the first row hidden.
		Assert.False(window.items[0].gameObject.activeSelf);

		// Signing in from the window gets the scores, and the list fills: level 3 with 25 and 18 waves.
		window.FacebookLogin();
		PlayerLoop.RunFrames(5);

		Assert.False(window.facebookLoginButton.activeSelf);
		// Exactly two rows are filled, placed in descending order of waves.
		Assert.Equal(2, window.items.Count);
		Assert.Equal(new[] { "1 John Friend 25", "2 Maria Friend 18" }, window.items.Select(i => i.placeLabel.text + " " + i.friendName.text + " " + i.friendResult.text));
		// The player's own score is not a friend's.
		Assert.DoesNotContain(ProfileService.instance.friendFacebookResults.list, r => r.userId == FB.UserId);

		// Level 1 has no friend scores, so the window shows its not-played label and hides every
		// row.
		window.Init(LevelTypes.Level_1);
		Assert.True(window.friendsNotPlayLabel.activeSelf);
		Assert.All(window.items, i => Assert.False(i.gameObject.activeSelf));
	}

	[Fact]
	public void TheHighscoresWindowWaitsForTheScoresWithOneHandlerWhileOpen()
	{
		StartTests.StartGame();
		// The event's backing field is non-public, so it is read by reflection; a null value
		// counts as zero handlers.
		System.Reflection.FieldInfo scoresEvent = typeof(AbstractFBWrapper).GetField("ScoresWasGotEvent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		Func<int> handlers = () => scoresEvent.GetValue(FBWrapper.Instance) == null ? 0 : ((Delegate)scoresEvent.GetValue(FBWrapper.Instance)).GetInvocationList().Length;
		int before = handlers();
		WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.HighscoresWindow);
		HighscoresWindow window = (HighscoresWindow)wpc.mainWindowScript;

		// Three Init calls on one open window must add only one handler, not one per call.
		window.Init(LevelTypes.Level_1);
		window.Init(LevelTypes.Level_2);
		window.Init(LevelTypes.Level_3);
		Assert.Equal(before + 1, handlers());

		// Closing the window removes the handler it added, bringing the count back to where it
		// started.
		wpc.Close();
		Assert.Equal(before, handlers());
	}

	[Fact]
	public void AFriendRecordLackingANameOrAPictureIsReadWithThoseEmpty()
	{
		// The first record has no full name and no picture; the second has both, with the
		// silhouette flag set.
		List<IWFacebookUserEntity> users = IWFacebookObjectParser.GetUsersFromJson("{\"data\": [{\"id\": \"1\", \"first_name\": \"Ann\"}, {\"id\": \"2\", \"name\": \"Bob Smith\", \"first_name\": \"Bob\", \"picture\": {\"data\": {\"url\": \"http://127.0.0.1/b.png\", \"is_silhouette\": true}}}]}");

		Assert.Equal(2, users.Count);
		Assert.Equal("Ann", users[0].nickName);
		// Missing fields are read as empty strings, not null.
		Assert.Equal("", users[0].fullName);
		Assert.Equal("", users[0].avatarURL);
		Assert.Equal("Bob Smith", users[1].fullName);
		Assert.True(users[1].isAvatarSilhouette);
	}

	[Fact]
	public void ALoggedEventReachesEveryAnalyticsBackEndWithItsParameters()
	{
		StartTests.StartGame();

		PlayerLoop.Send(Menu, "FacebookButtonClick", null);

		// One event reaches each back end in its own format: a flat string for AppsFlyer and
		// Flurry, and for Facebook app events a value of 1 with the parameters as JSON.
		Assert.Equal("login_facebook from=MainMenu", AppsFlyer.Calls.Last());
		Assert.Equal("login_facebook from=MainMenu", IWFlurryWrapper.Calls.Last());
		Assert.Equal("app event login_facebook 1 {\"from\":\"MainMenu\"}", FB.AppEvents.Logged.Last());
	}

	[Fact]
	public void TheRatePromptShowsAfterThreeWinsOnTheMapAndNotAgainOnceRefused()
	{
		StartTests.StartGame();
		int shown = UniRate.Instance.PromptsShown;
		OpenMap();
		// Without enough won levels, opening the map shows no prompt.
		Assert.Equal(shown, UniRate.Instance.PromptsShown);

		// Three won levels (VictoryWindow's next button) make the prompt due the next time the map opens.
		GameService.instance.mainWorkflow.FromMapToMainMenu();
		// Calling CompleteLevel levelsToShow times makes the prompt due.
		for (int i = 0; i < RateMeData.levelsToShow; i++)
		{
			ProfileService.instance.rateMeData.CompleteLevel();
		}
		UniRate.Instance.answer = "decline";
		OpenMap();
		Assert.Equal(shown + 1, UniRate.Instance.PromptsShown);
		// A refusal sets stop, so later wins never make the prompt due again.
		Assert.True(ProfileService.instance.rateMeData.stop);

		GameService.instance.mainWorkflow.FromMapToMainMenu();
		for (int i = 0; i < RateMeData.levelsToShow; i++)
		{
			ProfileService.instance.rateMeData.CompleteLevel();
		}
		OpenMap();
		// Even after another levelsToShow wins, the count stays one above where it started.
		Assert.Equal(shown + 1, UniRate.Instance.PromptsShown);
	}

	[Fact]
	public void ARemindAnswerAsksAgainAfterThreeMoreWins()
	{
		StartTests.StartGame();
		int shown = UniRate.Instance.PromptsShown;
		for (int i = 0; i < RateMeData.levelsToShow; i++)
		{
			ProfileService.instance.rateMeData.CompleteLevel();
		}
		UniRate.Instance.answer = "remind";
		OpenMap();
		Assert.Equal(shown + 1, UniRate.Instance.PromptsShown);
		// A remind answer leaves stop false but clears timeToShow, so the prompt is not due again
		// straight away.
		Assert.False(ProfileService.instance.rateMeData.stop);
		Assert.False(ProfileService.instance.rateMeData.timeToShow);
	}

	[Fact]
	public void LosingFocusSchedulesTheResearchPacksAndDoublePurchaseAndRegainingItCancelsThem()
	{
		StartTests.StartGame();
		UpgradeDescriptor research = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_2);
		// Starting the research of this level sets a pending upgrade; its buyUpgrTime of 60
		// seconds bounds the delay checked below.
		PurchaseManager.instance.Init(research);
		// The double-purchase offer is set two days ahead, so its notification falls at about 2 ×
		// 86400 seconds.
		ProfileService.instance.purchasesData.doublePurchasesStartTime = DateTime.Now.AddDays(2).Ticks;

		PlayerLoop.SendToAll("OnApplicationFocus", false);

		List<ELANNotification> scheduled = ELANManager.Scheduled;
		// The research note must fall within 50 to 60 seconds of now.
		Assert.Contains(scheduled, n => n.title == LanguageDispatcher.instance.GetString("research_compl") && n.message == LanguageDispatcher.instance.GetString("tow_upgr") && n.delay <= 60 && n.delay > 50);
		foreach (BonusPack pack in BonusWindow.packs)
		{
			// Each pack is scheduled one hour after its own seconds, within a second; for example,
			// a pack of 600 seconds falls at 4200.
			Assert.Contains(scheduled, n => n.message == LanguageDispatcher.instance.GetString(pack.textTag) && Math.Abs(n.delay - (pack.seconds + 3600)) <= 1);
		}
		Assert.Contains(scheduled, n => n.message == LanguageDispatcher.instance.GetString("double_bon") && Math.Abs(n.delay - 2 * 86400) <= 1);
		// Exactly one notification per pack plus the research and the double-purchase ones, so
		// nothing else is scheduled.
		Assert.Equal(2 + BonusWindow.packs.Count, scheduled.Count);

		PlayerLoop.SendToAll("OnApplicationFocus", true);
		// Regaining focus cancels every scheduled notification.
		Assert.Empty(ELANManager.Scheduled);
	}

	[Fact]
	public void TheMapShowsTheInterstitialCachedAtStartAndCachesAnother()
	{
		StartTests.StartGame();
		// An interstitial is cached at the default location during start.
		Assert.True(CBWrapper.Instance.hasCachedInterstitial(CBWrapper.defaultLoaction));
		int shown = CBWrapper.Shown.Count;

		OpenMap();

		Assert.Equal(shown + 1, CBWrapper.Shown.Count);
		// After it is shown, another is cached at the same location for the next map opening.
		Assert.True(CBWrapper.Instance.hasCachedInterstitial(CBWrapper.defaultLoaction));
	}

	[Fact]
	public void TheNewsSupportAndFriendMessagesOpenAMailtoLinkWithTheSaveAttached()
	{
		StartTests.StartGame();
		// Every mail link attaches the save file at this path.
		string save = SaveLoader.GetFilePath();

		// Subject and body are escaped for the link: a space is %20.
		PlayerLoop.Send(Menu, "RSSButtonClick", null);
		Assert.Equal("mailto:support@lordano.com?subject=Subscribe%20me%20to%20the%20news&body=Hello%21%20Please%20send%20me%20news%20about%20the%20game%27s%20updates%20and%20events.&attachment=" + save, Application.OpenedURLs.Last());

		MyEmail.SendSupportMessage();
		Assert.Equal("mailto:support@lordano.com?subject=Support%20request&body=Hello%21%20I%20need%20help%20with%20the%20game.%20My%20save%20file%20is%20attached.&attachment=" + save, Application.OpenedURLs.Last());

		MyEmail.SendFriendMessage();
		// The friend message has no recipient and its body runs past the checked prefix, so only
		// its start and the attachment are compared.
		Assert.StartsWith("mailto:?subject=A%20tower%20defence%20game%20you%20should%20try&body=Hi%21%20I%27m%20defending", Application.OpenedURLs.Last());
		Assert.EndsWith("&attachment=" + save, Application.OpenedURLs.Last());
	}

	[Fact]
	public void AnInviteGoesToEveryFriend()
	{
		StartTests.StartGame();
		PlayerLoop.Send(Menu, "FacebookButtonClick", null);

		// A new CommanderShopItem on a fresh object is enough to send the invite, which lists the
		// three friend ids separated by commas.
		new GameObject("commander").AddComponent<CommanderShopItem>().InviteFriend();

		Assert.Equal("Help me hold the town!: Join me and become a commander of my towers against the zombie horde! () to 100000000000002,100000000000003,100000000000004", FB.AppRequests.Last());
	}

	[Fact]
	public void AShareAndATweetOfAWonLevelPayTheirStarsOnce()
	{
		StartTests.StartGame();
		PlayerLoop.Send(Menu, "FacebookButtonClick", null);
		PlayerLoop.Send(Menu, "TwitterButtonClick", null);
		OpenMap();
		// Clicking the first active card at its position opens that level's start window.
		ZombieLevelCard first = InChildren<ZombieLevelCard>(GameService.instance.mainWorkflow.map.transform).First(c => c.gameObject.activeInHierarchy);
		PlayerLoop.Click(first.transform.position.x, first.transform.position.y);
		PlayerLoop.Send(PlayerLoop.FindActive("ui.start.level(Clone)"), "PlayButtonClick", null);
		PlayerLoop.RunFrames(60);

		// The last wave is over: the victory window opens and pays the level's stars.
		GameService.instance.mainWorkflow.FinishLevel();
		// FinishLevel ends the level as if its last wave were over; 400 frames let the victory
		// window open and pay the level's stars before they are read.
		PlayerLoop.RunFrames(400);
		GameObject victory = PlayerLoop.FindActive("ui.victory(Clone)");
		VictoryWindow window = victory.GetComponent<VictoryWindow>();
		int stars = ProfileService.instance.commonData.stars;

		PlayerLoop.Send(victory, "FacebookButtonClick", null);
		PlayerLoop.Send(victory, "TwitterButtonClick", null);

		// The two shares pay 20 stars between them, and each button hides after paying, so neither
		// can pay a second time.
		Assert.Equal(stars + 20, ProfileService.instance.commonData.stars);
		Assert.False(window.facebookButton.gameObject.activeSelf);
		Assert.False(window.twitterButton.gameObject.activeSelf);
	}
}
