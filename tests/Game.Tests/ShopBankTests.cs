/*
 * Drives the shop, the bank, purchases inside a level, the beginner and return packs, free stars
 * and the double-purchase sale through the game's own UI, then checks the profile's currencies and
 * purchase state. Each test begins with StartTests.StartGame and reaches a window with the clicks
 * a player would make (OpenShop, OpenBank). Buttons are triggered by sending their message to an
 * object found by name, and PlayerLoop.RunFrames then lets timers, fades and window openings
 * happen before the asserts. AgeSave rewrites the save file on disk, so the next StartGame sees a
 * player who has been away for that long.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The shop (research for stars, supplies, the castle), the bank (store packages, lives and money for stars,
// the beginner pack) and the free stars with the return bonus, driven as a player would from the host's start.
[Collection("Game")]
public class ShopBankTests : GameRun
{
	/// <summary>
	/// Finds the active object by name, then its named child, then that child's tk2dTextMesh.
	/// Single throws when the child has none or more than one, so a missing or duplicated label
	/// fails the test instead of reading the wrong text.
	/// </summary>
	static string Text(string objectName, string label)
	{
		return PlayerLoop.Components(PlayerLoop.FindActive(objectName).transform.FindChild(label).gameObject).OfType<tk2dTextMesh>().Single().text;
	}

	/// <summary>
	/// Looked up through ProfileService.instance on every access rather than stored, so it always
	/// reads whichever profile is current.
	/// </summary>
	static CommonData Common
	{
		get { return ProfileService.instance.commonData; }
	}

	static PurchasesData Purchases
	{
		get { return ProfileService.instance.purchasesData; }
	}

	static bool IsOpen(WindowTypes type)
	{
		// A window type that has no controller yet counts as closed, so the check does not throw a
		// null reference.
		WindowPanelController window = WindowManager.instance.GetWindowController(type);
		return window != null && window.IsOpened;
	}

	// The main menu's Play, then the map's shop button.
	static void OpenShop()
	{
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		// Sixty frames let the map appear before its shop button is sent; the five frames
		// afterwards let the shop window open.
		PlayerLoop.RunFrames(60);
		Send("ui.zombie.map(Clone)", "ShopButtonClick");
		PlayerLoop.RunFrames(5);
	}

	// The shop's stars button opens the bank on its stars page.
	static void OpenBank()
	{
		OpenShop();
		// Sent to the shop window, not the bank, so OpenBank walks the same path a player takes.
		Send("ui.upgrades.shop(Clone)", "BuyStars");
		PlayerLoop.RunFrames(5);
	}

	[Fact]
	public void ResearchTakesItsStarsRunsItsTimeThenTheUpgradeIsBought()
	{
		StartTests.StartGame();
		OpenShop();
		// The stars are set after the shop has opened, so the displayed price below comes from the
		// descriptor and not from the balance.
		Common.stars = 1000;

		// The shop shows the rocket tower's next level: its price and research time.
		Assert.Equal("150", Text("upgradesInfo", "price"));
		// One minute of research time for this level.
		Assert.Equal("00:01:00", Text("upgradesInfo", "timeString"));
		Send("upgradesInfo", "BuyUpgrade");
		PlayerLoop.RunFrames(30);

		// 1000 stars minus the 150 price leaves 850, taken when the research starts.
		Assert.Equal(850, Common.stars);
		Assert.Equal(UpgradeLevels.Level_2, PurchaseManager.instance.towerDescriptor.upgradeLevel);
		// Thirty frames later the label reads 59 seconds. Here and in the reset test, 30 frames
		// count as about one second.
		Assert.Equal("00:00:59", Text("upgradeProcessBlock", "timeLabel"));
		// One research at a time: another tower's is refused and costs nothing.
		Send("PoisonTower", "Click");
		Send("upgradesInfo", "BuyUpgrade");
		Assert.Equal(850, Common.stars);
		// The running research still belongs to the first tower, and the balance is unchanged.
		Assert.Equal(UpgradeTypes.BulletsTower, PurchaseManager.instance.towerDescriptor.type);

		// 1800 frames is about 60 s, enough for the one-minute research to end.
		PlayerLoop.RunFrames(30 * 60);

		// A null descriptor means no tower research is running any more.
		Assert.Null(PurchaseManager.instance.towerDescriptor);
		Assert.True(Purchases.GetPurchaseItem(UpgradeTypes.BulletsTower, UpgradeLevels.Level_2).bought);
		// Only the researched level becomes bought; the level after it stays unbought.
		Assert.False(Purchases.GetPurchaseItem(UpgradeTypes.BulletsTower, UpgradeLevels.Level_3).bought);
	}

	[Fact]
	public void ResearchesGoOnByTheWallClockAfterARestart()
	{
		StartTests.StartGame();
		OpenShop();
		Common.stars = 1000;
		Send("upgradesInfo", "BuyUpgrade");
		Send("bonus", "Click");
		PlayerLoop.RunFrames(20);
		Send("bonusInfo", "BuyBonusUpgrade");
		// Two seconds of real time pass while the game is not running, so only the wall clock can
		// move the timers.
		Thread.Sleep(2000);

		StartTests.StartGame();

		Assert.Equal(UpgradeLevels.Level_2, PurchaseManager.instance.towerDescriptor.upgradeLevel);
		// At least 2 s of the 60 s are gone; the lower bound leaves slack for the frames of the
		// restart.
		Assert.InRange(PurchaseManager.instance.towerTimer, 50f, 58f);
		Assert.Equal(BonusTypes.Freezing, PurchaseManager.instance.bonusDescriptor.type);
		// The same check for the supply research, which takes 600 s.
		Assert.InRange(PurchaseManager.instance.bonusTimer, 590f, 598f);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void CrystalsFinishAResearchAtOnceAndShortOfStarsOrCrystalsTheBankOpensOnItsPage()
	{
		StartTests.StartGame();
		OpenShop();

		// A new profile has no stars: the bank opens on its stars page.
		Send("upgradesInfo", "BuyUpgrade");
		PlayerLoop.RunFrames(5);
		Assert.True(IsOpen(WindowTypes.Bank));
		Assert.True(PlayerLoop.FindActive("starsPage") != null);
		// The click that was refused because of stars starts no research.
		Assert.Null(PurchaseManager.instance.towerDescriptor);
		// The bank is closed and 30 frames let it fade before the next click.
		Send("ui.bank(Clone)", "CustomClose");
		PlayerLoop.RunFrames(30);

		Common.stars = 1000;
		Send("upgradesInfo", "BuyUpgrade");
		PlayerLoop.RunFrames(5);
		// 59.8 s left: 6 crystals of the new profile's 10.
		Assert.Equal("6", Text("upgradeProcessBlock", "crystallsLabel"));
		Send("upgradeProcessBlock", "ClickFast");
		PlayerLoop.RunFrames(5);
		// Ten crystals minus the 6 shown leaves 4, and the research finishes at once.
		Assert.Equal(4, Common.crystalls);
		Assert.True(Purchases.GetPurchaseItem(UpgradeTypes.BulletsTower, UpgradeLevels.Level_2).bought);

		// The next level's 300 s would cost 30: the bank opens on its crystals page and the research goes on.
		Send("upgradesInfo", "BuyUpgrade");
		PlayerLoop.RunFrames(5);
		Send("upgradeProcessBlock", "ClickFast");
		PlayerLoop.RunFrames(5);
		// The crystals are untouched because 4 are too few; the crystals page opens and the
		// Level_3 research keeps running.
		Assert.Equal(4, Common.crystalls);
		Assert.True(PlayerLoop.FindActive("crystallsPage") != null);
		Assert.Equal(UpgradeLevels.Level_3, PurchaseManager.instance.towerDescriptor.upgradeLevel);
	}

	[Fact]
	public void SupplyPacksAreBoughtForStarsAndASupplyLevelIsResearched()
	{
		StartTests.StartGame();
		OpenShop();
		Send("bonus", "Click");
		PlayerLoop.RunFrames(20);
		Common.stars = 1000;
		Common.crystalls = 100;
		int freezings = Purchases.GetBonusItem(BonusTypes.Freezing).count;

		Send("bonusInfo", "BuyBonusButton1Click");
		// Pack 1 adds ten freezings for 400 stars: 1000 becomes 600.
		Assert.Equal(freezings + 10, Purchases.GetBonusItem(BonusTypes.Freezing).count);
		Assert.Equal(600, Common.stars);

		Send("bonusInfo", "BuyBonusUpgrade");
		PlayerLoop.RunFrames(5);
		// The supply research costs 300: 600 becomes 300.
		Assert.Equal(300, Common.stars);
		Assert.Equal("60", Text("upgradeProcessBlock", "crystallsLabel"));
		Send("upgradeProcessBlock", "ClickBonusFast");
		PlayerLoop.RunFrames(5);

		// Finishing with the 60 crystals shown: 100 becomes 40.
		Assert.Equal(40, Common.crystalls);
		Assert.Equal(LevelTypes.Level_2, Purchases.GetBonusItem(BonusTypes.Freezing).levelType);
		// The shop swaps the icon of the newly owned supply level; the check is on the sprite's
		// name.
		Assert.Equal("Spells_part10", PlayerLoop.Components(PlayerLoop.FindActive("Freezing.Level_2").transform.FindChild("icon").gameObject).OfType<tk2dSprite>().Single().CurrentSprite.name);
	}

	[Fact]
	public void CastleLevelsAreBoughtInOrder()
	{
		StartTests.StartGame();
		OpenShop();
		Send("castle", "Click");
		PlayerLoop.RunFrames(20);

		// Only the level after the owned one can be bought.
		Assert.False(PlayerLoop.FindActive("castle.Level_3").transform.FindChild("button").gameObject.activeSelf);
		Common.stars = 3000;
		// 3000 stars are enough for Level_2.
		Send("castle.Level_2", "Click");

		Assert.Equal(LevelTypes.Level_2, Purchases.enabledCastleLevel);
		Assert.Equal("Bought", Text("castle.Level_2", "price"));
		// Owning Level_2 makes Level_3's button active.
		Assert.True(PlayerLoop.FindActive("castle.Level_3").transform.FindChild("button").gameObject.activeSelf);
		// Short of the next level's 6000 stars, the bank opens.
		Send("castle.Level_3", "Click");
		// The click with too few stars leaves the owned level at Level_2.
		Assert.Equal(LevelTypes.Level_2, Purchases.enabledCastleLevel);
		Assert.True(IsOpen(WindowTypes.Bank));
	}

	[Fact]
	public void BankSellsTheStoresPackagesAndTheStoreTakesNoPaymentFromAStart()
	{
		StartTests.StartGame();
		OpenBank();
		int stars = Common.stars;

		Assert.Equal("USD 0.99", Text("stars1", "price"));
		Assert.Equal("©1000", Text("stars1", "result"));
		Assert.Equal("USD 19.99", Text("stars5", "price"));
		// IWIAPManager.PaidForTests stays false, so the store does not complete the payment.
		Send("stars1", "BuyPackage");
		PlayerLoop.RunFrames(5);

		Assert.Equal(stars, Common.stars);
		// Nothing is credited and no paid money is recorded.
		Assert.Equal(0, Common.paidMoney);
	}

	[Fact]
	public void TheBankShowsASpecialOfferWhileItLastsAndMovesItsTitleAside()
	{
		StartTests.StartGame();
		// An offer with an hour left, set before the bank opens, so the page is built with it.
		Purchases.specialOfferData = new SpecialOfferData { seconds = 3600f, bonusType = SpecialOfferTypes.Bonus50 };
		OpenBank();

		BuyStarsController page = Find<BuyStarsController>("starsPage");
		Assert.True(page.specialOfferBlock.gameObject.activeSelf);
		Assert.Equal("bonus_icon_2", page.specialOfferBlock.bonusSprite.CurrentSprite.name);
		// While the offer shows, the title sits 225 units to the right.
		Assert.Equal(225f, page.title.localPosition.x);

		Purchases.specialOfferData.seconds = 0f;
		// Init is called by hand so the page lays itself out again from the changed offer data.
		page.Init();
		Assert.False(page.specialOfferBlock.gameObject.activeSelf);
		Assert.Equal(0f, page.title.localPosition.x);
	}

	[Fact]
	public void PaidPackagesCreditStarsOrCrystalsTwiceInTheDoubleTimeAndAreSaved()
	{
		StartTests.StartGame();
		// With this flag set the store completes payments.
		IWIAPManager.PaidForTests = true;
		OpenBank();

		Send("stars1", "BuyPackage");
		Assert.Equal(1000, Common.stars);
		Send("crystalls", "Click");
		PlayerLoop.RunFrames(5);
		Assert.Equal("USD 1.99", Text("crystalls1", "price"));
		Send("crystalls1", "BuyPackage");
		// A new profile's 10 crystals plus the 500 of package 1 make 510.
		Assert.Equal(510, Common.crystalls);

		Purchases.doublePurchasesTime = true;
		Send("ui.bank(Clone)", "CustomClose");
		PlayerLoop.RunFrames(30);
		// The bank is closed and opened again so its labels are rebuilt with the x2 mark.
		Send("ui.upgrades.shop(Clone)", "BuyStars");
		PlayerLoop.RunFrames(5);
		Assert.Equal("©1000   x2", Text("stars1", "result"));
		Send("stars1", "BuyPackage");
		// 1000 stars plus the doubled 2000 make 3000.
		Assert.Equal(3000, Common.stars);
		Assert.Equal(3, Common.paidMoney);

		// The flag is cleared before the restart, so the restarted game only reads what was saved.
		IWIAPManager.PaidForTests = false;
		StartTests.StartGame();
		Assert.Equal(3000, Common.stars);
		Assert.Equal(510, Common.crystalls);
	}

	[Fact]
	public void InALevelLivesAndMoneyAreBoughtForStars()
	{
		StartTests.StartGame();
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
		Send("levelElementPrefab(Clone)", "Click");
		Send("ui.start.level(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
		// 100 stars cover one life and one money pack, which together cost 75 and leave 25.
		Common.stars = 100;
		int lives = ProfileService.instance.currentLevelData.lives;
		int money = ProfileService.instance.currentLevelData.money;

		Send("ScreenUIController", "LivesButtonClick");
		PlayerLoop.RunFrames(5);
		Send("lives1", "BuyLivesButtonClick");
		Send("money1", "BuyMoneyButtonClick");

		Assert.Equal(lives + 1, ProfileService.instance.currentLevelData.lives);
		Assert.Equal(money + 50, ProfileService.instance.currentLevelData.money);
		Assert.Equal(25, Common.stars);
		// Short of stars: nothing is bought and the bank shows its stars page.
		Send("lives2", "BuyLivesButtonClick");
		Assert.Equal(lives + 1, ProfileService.instance.currentLevelData.lives);
		Assert.True(PlayerLoop.FindActive("starsPage") != null);
	}

	[Fact]
	public void BeginnerPackIsOfferedForADayAndGivesItsContentsOncePaid()
	{
		StartTests.StartGame();
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
		ZombieMap map = GameService.instance.mainWorkflow.map.GetComponent<ZombieMap>();
		int freezings = Purchases.GetBonusItem(BonusTypes.Freezing).count;
		int firestorms = Purchases.GetBonusItem(BonusTypes.FireStorm).count;

		// The beginner pack is reached through the map's own item rather than by a name lookup.
		PlayerLoop.Send(map.beginnerPackItem.gameObject, "Click", null);
		PlayerLoop.RunFrames(5);
		Assert.True(IsOpen(WindowTypes.BeginnerPackWindow));
		Assert.Equal("USD 2.99", Text("ui.beginner.pack(Clone)", "priceLabel"));
		// A freshly shown offer has just under 24 hours left.
		Assert.StartsWith("23:59:", Text("ui.beginner.pack(Clone)", "timeLabel"));
		Send("ui.beginner.pack(Clone)", "GetButtonClick");
		// Without payment, the Get button gives nothing.
		Assert.False(Purchases.beginnerPackBuyed);

		IWIAPManager.PaidForTests = true;
		Send("ui.beginner.pack(Clone)", "GetButtonClick");

		Assert.True(Purchases.beginnerPackBuyed);
		Assert.Equal(2000, Common.stars);
		// A new profile's 10 crystals plus the pack's 200 make 210.
		Assert.Equal(210, Common.crystalls);
		Assert.Equal(freezings + 2, Purchases.GetBonusItem(BonusTypes.Freezing).count);
		Assert.Equal(firestorms + 2, Purchases.GetBonusItem(BonusTypes.FireStorm).count);
		Assert.False(IsOpen(WindowTypes.BeginnerPackWindow));
	}

	[Fact]
	public void BeginnerPackOfferEndsADayAfterItWasFirstShown()
	{
		StartTests.StartGame();
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);

		// Shown 23 hours ago leaves about 3600 s; two frames let the manager recompute the timer.
		Purchases.beginnerPackShowTime = DateTime.Now.AddHours(-23).Ticks;
		PlayerLoop.RunFrames(2);
		Assert.InRange(PurchaseManager.instance.beginnerPackTimer, 3590, 3600);
		Purchases.beginnerPackShowTime = DateTime.Now.AddHours(-25).Ticks;
		PlayerLoop.RunFrames(2);
		// At 25 hours the offer has run out.
		Assert.True(PurchaseManager.instance.beginnerPackTimer <= 0);
	}

	[Fact]
	public void FreeRewardsAreGivenOncePerTheirCooldown()
	{
		StartTests.StartGame();
		OpenBank();
		Send("free", "Click");
		PlayerLoop.RunFrames(20);
		FreeCurrencyButton video = Find<FreeCurrencyButton>("goldVideo");

		Send("goldVideo", "Click");
		// The gold video gives 100 stars to a new profile with 0.
		Assert.Equal(100, Common.stars);
		Assert.False(video.button.enabled);
		// The button is disabled for a 24-hour cooldown, shown as a countdown.
		Assert.Equal("23:59:59", Text("goldVideo", "timeLabel"));

		// A day later the button is back.
		ProfileService.instance.freeStarsData.lastGoldVideoTime = DateTime.Now.AddHours(-24).Ticks;
		// Moving the last video time back a day and running 35 frames lets the button refresh.
		PlayerLoop.RunFrames(35);
		Assert.True(video.button.enabled);

		// Telling a friend gives 150 stars.
		Send("stars", "Click");
		PlayerLoop.RunFrames(20);
		Send("getStars", "FriendButtonClick");
		// 100 plus 150 makes 250.
		Assert.Equal(250, Common.stars);
	}

	[Fact]
	public void TheStarsPagesTweetMailAndSubscriptionPayOnceAndATweetOpensOneDialog()
	{
		StartTests.StartGame();
		OpenBank();
		int dialogs = 0;
		// Counts only OpenWindow events that open an InputDialog, so other windows do not change
		// the count.
		EventDispatcher.ParamEventDelegate counter = type => dialogs += (WindowTypes)type == WindowTypes.InputDialog ? 1 : 0;
		EventDispatcher.instance.Subscribe(EventTypes.OpenWindow, counter);

		// Signed out, then signed in: one tweet dialog each time.
		for (int i = 1; i <= 2; i++)
		{
			Send("getStars", "TwitterButtonClick");
			Assert.Equal(i, dialogs);
			Send("ui.input.dialog(Clone)", "OkClick");
			// Thirty frames let the dialog close before the next tweet click.
			PlayerLoop.RunFrames(30);
		}
		Send("getStars", "FriendButtonClick");
		// Friend and subscribe are each clicked twice to show the second click pays nothing.
		Send("getStars", "FriendButtonClick");
		Send("getStars", "SubscribeButtonClick");
		Send("getStars", "SubscribeButtonClick");
		// Unsubscribed so the counter does not outlive the test.
		EventDispatcher.instance.Unsubscribe(EventTypes.OpenWindow, counter);

		// Tweet, friend and subscribe each paid only once, although each was triggered twice.
		Assert.Equal(450, Common.stars);
		StartTests.StartGame();
		// The three flags are read after a restart, so they must have been saved.
		Assert.True(ProfileService.instance.freeStarsData.byTwitter && ProfileService.instance.freeStarsData.byFriend && ProfileService.instance.freeStarsData.bySubscribe);
	}

	[Fact]
	public void ABankTabShowsItsPageAndTheOneBeforeFadesOut()
	{
		StartTests.StartGame();
		OpenBank();

		Send("crystalls", "Click");
		PlayerLoop.RunFrames(30);

		Assert.True(PlayerLoop.FindActive("crystallsPage") != null);
		// After 30 frames the stars page is gone, not only hidden behind the new page.
		Assert.True(PlayerLoop.FindActive("starsPage") == null);
	}

	[Fact]
	public void AResetEndsTheRunningResearchCountdownAndANewResearchRunsAlone()
	{
		StartTests.StartGame();
		UpgradeDescriptor research = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_2);
		// Init starts the research directly, skipping the shop and its price.
		PurchaseManager.instance.Init(research);

		PurchaseManager.instance.Reset();
		PurchaseManager.instance.Init(research);
		PlayerLoop.RunFrames(30);
		// After about one second the timer is near 59, so one countdown from 60 s is running.
		Assert.InRange(PurchaseManager.instance.towerTimer, 58.5f, 59.5f);
		PlayerLoop.RunFrames(30 * 60);

		Assert.True(Purchases.GetPurchaseItem(UpgradeTypes.BulletsTower, UpgradeLevels.Level_2).bought);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AfterThreeOrSixDaysAwayTheReturnPackIsOfferedAndGiven()
	{
		StartTests.StartGame();
		int freezings = Purchases.GetBonusItem(BonusTypes.Freezing).count;
		int firestorms = Purchases.GetBonusItem(BonusTypes.FireStorm).count;

		// Four days away (three to six) gives three freezings.
		AgeSave(TimeSpan.FromDays(4));
		StartTests.StartGame();
		Assert.True(IsOpen(WindowTypes.BonusPackWindow));
		Assert.Equal("3", Text("ui.bonus.pack(Clone)", "bonusCount"));
		Send("ui.bonus.pack(Clone)", "GetButtonClick");
		Assert.Equal(freezings + 3, Purchases.GetBonusItem(BonusTypes.Freezing).count);
		Assert.False(IsOpen(WindowTypes.BonusPackWindow));

		// Seven days away gives three fire storms instead.
		AgeSave(TimeSpan.FromDays(7));
		StartTests.StartGame();
		Send("ui.bonus.pack(Clone)", "GetButtonClick");
		Assert.Equal(firestorms + 3, Purchases.GetBonusItem(BonusTypes.FireStorm).count);

		// Back within three days: no pack.
		StartTests.StartGame();
		// An immediate restart finds no time away, so no pack window opens.
		Assert.False(IsOpen(WindowTypes.BonusPackWindow));
	}

	[Fact]
	public void DoublePurchaseTimeIsAnnouncedOnceAtTheStartInsideItsWeekEnd()
	{
		StartTests.StartGame();
		Purchases.doublePurchasesStartTime = DateTime.Now.AddHours(-1).Ticks;
		Purchases.doublePurchasesEndTime = DateTime.Now.AddDays(1).Ticks;
		// The sale window began an hour ago and ends in a day; it is saved so the next start reads
		// it.
		SaveLoader.Save();

		StartTests.StartGame();

		Assert.True(IsOpen(WindowTypes.Dialog));
		Assert.True(Purchases.doublePurchasesTime);
		// About 86400 s left, that is one day.
		Assert.InRange(PurchaseManager.instance.doublePurchasesTimer, 86000, 86400);
		Send("ui.dialog(Clone)", "OkClick");
		// The bank's badge counts the sale down.
		OpenBank();
		Assert.StartsWith("23:", Find<DoublePurchasesItem>("doublePurchases").timeLabel.text);
		StartTests.StartGame();
		// A second start inside the same sale shows no dialog, though the sale is still on.
		Assert.False(IsOpen(WindowTypes.Dialog));
		Assert.True(Purchases.doublePurchasesTime);
	}

	// The save as if written that long ago: its save time (the ticks of its writing) moved back.
	static void AgeSave(TimeSpan away)
	{
		// The ticks read before and after Save bracket the time the save records.
		long before = DateTime.Now.Ticks;
		SaveLoader.Save();
		long after = DateTime.Now.Ticks;
		byte[] bytes = File.ReadAllBytes(SaveLoader.GetFilePath());
		// Every byte offset is tried, so the windows overlap; the bound keeps each 8-byte read
		// inside the array.
		for (int i = 0; i + 8 <= bytes.Length; i++)
		{
			long value = BitConverter.ToInt64(bytes, i);
			// A value between the two readings was written during the save, so it is taken as the
			// save time.
			if (value >= before && value <= after)
			{
				// For four days the value moves back 4 × 864,000,000,000 = 3,456,000,000,000
				// ticks. BitConverter uses the machine's byte order for both the read and the
				// write.
				BitConverter.GetBytes(value - away.Ticks).CopyTo(bytes, i);
			}
		}
		File.WriteAllBytes(SaveLoader.GetFilePath(), bytes);
	}
}
