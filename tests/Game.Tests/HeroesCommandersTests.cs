using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Heroes and commanders: towers kept in hero slots after a win and offered in the next level; the commanders
// tab (friends and the bot friend with their bonuses, raised for stars) and a commander's bonuses on a tower's shots.
[Collection("Game")]
public class HeroesCommandersTests : GameRun
{
	// The first level from the map's first card (tips already seen); it opens paused.
	static void StartLevel()
	{
		Send("levelElementPrefab(Clone)", "Click");
		PlayerLoop.RunFrames(10);
		Send("ui.start.level(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
	}

	static TowerTargetPlace Place(int index)
	{
		return GameService.instance.levelManager.towerPlaces[index];
	}

	static void Click(Vector3 at)
	{
		PlayerLoop.Click(at.x, at.y);
		PlayerLoop.RunFrames(1);
	}

	// A bullets tower built on a place from its slot menu.
	static BaseTower BuildBulletsTower(int place)
	{
		Click(Place(place).cachedTransform.position);
		Send("BulletsTowerButton", "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		PlayerLoop.RunFrames(1);
		return Place(place).tower;
	}

	// Plays the level to its win, shooting every enemy down as it comes.
	static void Win()
	{
		Send("ScreenUIController", "PlayButtonClick");
		Send("ScreenUIController", "SpeedButtonClick");
		NewWaveManager waves = GameService.instance.levelManager.waveManager;
		for (int i = 0; i < 6000 && !ProfileService.instance.currentLevelData.finished; i++)
		{
			foreach (EnemyUnit unit in waves.attackers.Where(a => a.state != EnemyUnitState.Lost).ToList())
			{
				unit.GetDamage(unit.health);
			}
			PlayerLoop.RunFrame();
		}
		PlayerLoop.RunFrames(200);
	}

	[Fact]
	public void TowersKeptAfterAWinAreOfferedInTheNextLevelAtTheHeroShareOfTheirPrice()
	{
		StartWithTipsSeen();
		OpenFirstLevel();
		BaseTower tower = BuildBulletsTower(0);
		Win();
		tower.experience = 7f;
		Send("ui.victory(Clone)", "NextButtonClick");
		PlayerLoop.RunFrames(30);
		ZombieHeroesPanel panel = GameService.instance.screenUIController.heroesPanel;
		Assert.True(panel.saveTowersTime);

		// A tap on the tower keeps it in the first slot; the second slot is bought for its 10 stars.
		Click(Place(0).cachedTransform.position);
		Assert.False(tower.gameObject.activeSelf);
		Assert.Same(tower, panel.slots[0].definition.tower);
		int stars = ProfileService.instance.commonData.stars;
		Send("slot2", "PlusButtonClick");
		Send("ui.dialog(Clone)", "OkClick");
		Assert.True(ProfileService.instance.purchasesData.boughtSlots[1]);
		Assert.Equal(stars - 10, ProfileService.instance.commonData.stars);
		Send("HeroesPanel", "FinishButtonClick");
		PlayerLoop.RunFrames(60);
		Assert.Single(ProfileService.instance.commonData.heroTowers);

		// Kept with the profile: at the next start, in the next level the slot menu offers it for 70% of its root price,
		// with its type, level and experience.
		StartWithTipsSeen();
		Assert.True(ProfileService.instance.purchasesData.boughtSlots[1]);
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
		StartLevel();
		Assert.Single(ProfileService.instance.currentLevelData.levelHeroes);
		int money = ProfileService.instance.currentLevelData.money;
		Click(Place(1).cachedTransform.position);
		Send("TowerSlotMenuPanelController", "HeroesButtonClick");
		Send("slot1", "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		PlayerLoop.RunFrames(1);
		BaseTower hero = Place(1).tower;
		Assert.Equal(UpgradeTypes.BulletsTower, hero.type);
		Assert.Equal(7f, hero.experience);
		Assert.Equal(money - (int)(tower.descriptor.root.gamePrice * 0.7f), ProfileService.instance.currentLevelData.money);
		Assert.Empty(ProfileService.instance.currentLevelData.levelHeroes);
	}

	[Fact]
	public void AnEmptyHeroSlotTappedInTheSlotMenuChoosesNothingAndATowerIsStillBuilt()
	{
		StartWithTipsSeen();
		OpenFirstLevel();
		Click(Place(0).cachedTransform.position);
		Send("TowerSlotMenuPanelController", "HeroesButtonClick");

		Send("slot1", "Click");

		Assert.Empty(PlayerLoop.Exceptions);
		Send("BulletsTowerButton", "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		PlayerLoop.RunFrames(1);
		Assert.Equal(UpgradeTypes.BulletsTower, Place(0).tower.type);
	}

	[Fact]
	public void AHeroBuiltForStarsCostsTheHeroPriceItsDialogQuotes()
	{
		StartWithTipsSeen();
		OpenFirstLevel();
		BuildBulletsTower(0);
		Win();
		Send("ui.victory(Clone)", "NextButtonClick");
		PlayerLoop.RunFrames(30);
		Click(Place(0).cachedTransform.position);
		Send("HeroesPanel", "FinishButtonClick");
		PlayerLoop.RunFrames(60);

		// Too little money for the hero: the dialog offers it for stars, 70% of the bullets tower's 70 over 10.
		StartLevel();
		ProfileService.instance.currentLevelData.money = 10;
		int stars = ProfileService.instance.commonData.stars = 100;
		Click(Place(1).cachedTransform.position);
		Send("TowerSlotMenuPanelController", "HeroesButtonClick");
		Send("slot1", "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		Send("ui.dialog(Clone)", "OkClick");
		PlayerLoop.RunFrames(1);

		Assert.Equal(UpgradeTypes.BulletsTower, Place(1).tower.type);
		Assert.Equal(10, ProfileService.instance.currentLevelData.money);
		Assert.Equal(stars - (int)(70 * ZombieHeroesPanel.heroPriceCoef) / GameService.gold_silverCoef, ProfileService.instance.commonData.stars);
	}

	// The shop's commanders tab, from the map.
	static CommandersTabController OpenCommandersTab()
	{
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(30);
		Send("ui.zombie.map(Clone)", "AddGoldButtonClick");
		Send("ui.zombie.map(Clone)", "ShopButtonClick");
		PlayerLoop.RunFrames(10);
		Send("friends", "Click");
		PlayerLoop.RunFrames(10);
		return PlayerLoop.Components(PlayerLoop.FindActive("friends")).OfType<CommandersTabController>().Single();
	}

	// Runs frames while a request to the server is under way (at most 10 s).
	static void WaitForServer(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			PlayerLoop.RunFrame();
			System.Threading.Thread.Sleep(10);
		}
	}

	static string Row(CommanderShopItem item)
	{
		return item.nickname.text + " " + item.fireRateBonus.text + " " + item.damageBonus.text + " " + item.rangeBonus.text;
	}

	[Fact]
	public void CommandersTabListsTheBotAndFriendsAndRaisesABonusForStars()
	{
		StartWithTipsSeen();
		FBWrapper.Instance.Login("test", delegate (bool ok) {});
		PlayerLoop.RunFrames(5);
		CommandersTabController tab = OpenCommandersTab();
		PlayerLoop.RunFrames(20);

		// The bot friend first, then the friends who play; fire rate, damage and range: initial + values[level] (0 at level 0).
		Assert.Equal(new[] { "Emily 5% 5% 3%", "Maria 5% 5% 3%", "John 5% 5% 3%" }, tab.commandersContainer.items.Cast<CommanderShopItem>().Select(Row));
		// The player's own skills from the server (fire rate level 1, range level 2).
		Assert.Equal("Alex 7% 5% 7%", Row(tab.mySkillsPanel));
		CommanderDetailsPanelController details = tab.detailsPanel;
		Assert.Equal("Emily", details.nickname.text);

		// The bot's fire rate raised twice (10 then 20 stars; the first upgrade also earns its achievement): kept in the profile.
		details.OnFireRateUpgradeButtonClick();
		int stars = ProfileService.instance.commonData.stars;
		Assert.Equal("20", details.fireRateUpgradePrice.text);
		details.OnFireRateUpgradeButtonClick();
		Assert.Equal(stars - 20, ProfileService.instance.commonData.stars);
		Assert.Equal("9%", details.fireRateBonus.text);
		Assert.Equal(2, ProfileService.instance.friendBotInfo.firerateBonusLevel);

		// A friend's damage is raised on the server; refused (no server), the stars come back.
		tab.SelectCommander((CommanderShopItem)tab.commandersContainer.items[1]);
		stars = ProfileService.instance.commonData.stars;
		details.OnDamageUpgradeButtonClick();
		WaitForServer(() => details.damageBonus.text == "8%");
		Assert.Equal(stars - 15, ProfileService.instance.commonData.stars);
		Assert.Equal("8%", details.damageBonus.text);
		string server = Environment.GetEnvironmentVariable("TOURNAMENT_SERVER");
		Environment.SetEnvironmentVariable("TOURNAMENT_SERVER", "http://127.0.0.1:1/api/");
		try
		{
			details.OnDamageUpgradeButtonClick();
			WaitForServer(() => ProfileService.instance.commonData.stars == stars - 15);
		}
		finally
		{
			Environment.SetEnvironmentVariable("TOURNAMENT_SERVER", server);
		}
		Assert.Equal(stars - 15, ProfileService.instance.commonData.stars);
		int serverLevel = -1;
		TournamentServerManager.Instance.LoadTowerCommanders(new System.Collections.Generic.List<IWFacebookUserEntity> { details.commanderItem.commander.friend }, list => serverLevel = list[0].damageBonusLevel);
		WaitForServer(() => serverLevel >= 0);
		Assert.Equal(1, serverLevel);
	}

	[Fact]
	public void AnUpgradeAnsweredAfterAnotherCommanderIsSelectedRaisesTheRowItWasBoughtFor()
	{
		StartWithTipsSeen();
		FBWrapper.Instance.Login("test", delegate (bool ok) {});
		PlayerLoop.RunFrames(5);
		CommandersTabController tab = OpenCommandersTab();
		PlayerLoop.RunFrames(20);
		CommanderShopItem maria = (CommanderShopItem)tab.commandersContainer.items[1];
		CommanderShopItem john = (CommanderShopItem)tab.commandersContainer.items[2];
		try
		{
			maria.OnClick();
			tab.detailsPanel.OnDamageUpgradeButtonClick();
			john.OnClick();
			WaitForServer(() => Row(maria) == "Maria 5% 8% 3%");

			Assert.Equal("Maria 5% 8% 3%", Row(maria));
			Assert.Equal("John 5% 5% 3%", Row(john));
		}
		finally
		{
			TournamentServer.Reset();
		}
	}

	[Fact]
	public void ThePlayersOwnSkillsOpenAndEachIsRaisedForStarsAndKept()
	{
		StartWithTipsSeen();
		FBWrapper.Instance.Login("test", delegate (bool ok) {});
		PlayerLoop.RunFrames(5);
		CommandersTabController tab = OpenCommandersTab();
		PlayerLoop.RunFrames(20);
		try
		{
			Send("mySkills", "OnClick");
			CommanderDetailsPanelController details = tab.detailsPanel;
			Assert.True(details.gameObject.activeSelf);
			Assert.Equal("Alex", details.nickname.text);

			// Fire rate 1 to 2 (its first raise also earns the commander achievement), then damage 0 to 1 for 15 stars.
			details.OnFireRateUpgradeButtonClick();
			WaitForServer(() => details.fireRateBonus.text == "9%");
			int stars = ProfileService.instance.commonData.stars;
			details.OnDamageUpgradeButtonClick();
			WaitForServer(() => details.damageBonus.text == "8%");
			Assert.Equal(stars - 15, ProfileService.instance.commonData.stars);
			TowerCommander kept = null;
			TournamentServerManager.Instance.LoadTowerCommanders(new System.Collections.Generic.List<IWFacebookUserEntity> { FBWrapper.Instance.CurrentUser }, list => kept = list[0]);
			WaitForServer(() => kept != null);
			Assert.Equal(new[] { 2, 1 }, new[] { kept.fireRateBonusLevel, kept.damageBonusLevel });
		}
		finally
		{
			TournamentServer.Reset();
		}
	}

	[Fact]
	public void ACommanderAssignedToATowerAddsItsDamageBonusToTheTowersShots()
	{
		StartWithTipsSeen();
		// The bot friend's damage raised twice in the shop: 0.05 + 0.06.
		ProfileService.instance.friendBotInfo.damageBonusLevel = 2;
		OpenFirstLevel();
		BaseTower tower = BuildBulletsTower(0);
		Click(tower.cachedTransform.position);
		Send("TowerMenuPanelController", "FriendButtonClick");
		Send("ui.friend.item(Clone)", "OnClickHandler");
		Send("TowerMenuPanelController", "ConfirmFriendButtonClick");

		Send("ScreenUIController", "PlayButtonClick");
		for (int i = 0; i < 900 && !tower.cannon.towerBullets.Any(b => b.damage > 0f); i++)
		{
			PlayerLoop.RunFrame();
		}
		TowerBullet shot = tower.cannon.towerBullets.First(b => b.damage > 0f);
		Assert.Equal(0.11f, tower.commander.damageBonus, 4);
		float koef = tower.additParameters[AdditUpgradeParameters.Attack].koef + 0.11f + ProfileService.instance.playerCommanderSkills.damageBonus;
		Assert.Equal(tower.descriptor.bulletPower * koef, shot.damage, 3);
		// Signed out, the panel offered the bot and the login item, and skipped the login item in its update.
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
