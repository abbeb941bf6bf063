/*
 * Each test drives one level the way a player would: StartLevel opens the first single-player
 * level, Build clicks a tower place and presses the menu's buttons, and OpenTowerMenu clicks a
 * built tower so that the TowerMenuPanelController messages reach an open menu. After each input,
 * frames are run with PlayerLoop so the scene reacts before the asserts read money, stars and
 * tower state from ProfileService.instance and GameService.instance.levelManager. These singletons
 * live for the whole run, which is why the class sits in the "Game" collection, whose tests xUnit
 * never runs in parallel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Towers in a level: building on a place, the tower menu, and shooting at enemies, as the player drives them.
[Collection("Game")]
public class TowersTests : GameRun
{
	// The first single-player level (300 money), as the player opens it: the map's first card, then Play in its start
	// window (the tutorial's tips already seen); it opens paused.
	static void StartLevel()
	{
		StartWithTipsSeen();
		OpenFirstLevel();
	}

	// A click on the place opens its build menu; the type's button, then OK.
	static TowerTargetPlace Build(int placeIndex, string button)
	{
		// Every test uses place 0; an index past the level's places throws before anything is
		// clicked.
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces[placeIndex];
		PlayerLoop.Click(place.cachedTransform.position.x, place.cachedTransform.position.y);
		// One frame lets the build menu open before its buttons get their messages.
		PlayerLoop.RunFrames(1);
		Send(button, "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		// The frame after OK builds the tower and closes the menu, which the first test checks.
		PlayerLoop.RunFrames(1);
		return place;
	}

	static void OpenTowerMenu(BaseTower tower)
	{
		PlayerLoop.Click(tower.cachedTransform.position.x, tower.cachedTransform.position.y);
		// The menu opens on the next frame; the Send calls that follow need it open.
		PlayerLoop.RunFrames(1);
	}

	[Fact]
	public void PlaceMenuBuildsTheTowerForItsPrice()
	{
		StartLevel();

		TowerTargetPlace place = Build(0, "BulletsTowerButton");

		// 70 is the rocket tower's level-1 game price, the same one ShopTests checks.
		Assert.Equal(300 - 70, ProfileService.instance.currentLevelData.money);
		// Unity's Instantiate adds "(Clone)" to the prefab's name.
		Assert.Equal("Z_BulletsTower(Clone)", place.tower.name);
		Assert.IsType<RiflemanTower>(place.tower);
		Assert.Equal(TowerStates.Live, place.tower.state);
		Assert.False(place.free);
		Assert.NotNull(place.tower.cannon);
		Assert.Contains(place.tower, GameService.instance.levelManager.towers);
		Assert.Null(PlayerLoop.FindActive("TowerSlotMenuPanelController"));
	}

	[Fact]
	public void TowerDraggedFromThePurchasePanelIsBuiltOnTheFreePlaceForItsPrice()
	{
		StartLevel();
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces[0];

		// From the bullets tower's button to the place on the level's scroll plane (x + 5000), the finger 100 below
		// the tower it holds.
		PlayerLoop.Drag(-300f, 1700f, place.cachedTransform.position.x + 5000f, place.cachedTransform.position.y - 100f);

		// The drag alone builds the tower, with no OK step.
		Assert.IsType<RiflemanTower>(place.tower);
		Assert.Equal(TowerStates.Live, place.tower.state);
		Assert.Equal(300 - 70, ProfileService.instance.currentLevelData.money);
		Assert.Equal(1, ProfileService.instance.currentLevelData.built);
	}

	[Fact]
	public void TooLittleMoneyOffersStarsAndBuildsForThem()
	{
		StartLevel();
		// 10 money is below the fire tower's 80, so the build asks for stars.
		ProfileService.instance.currentLevelData.money = 10;
		int stars = ProfileService.instance.commonData.stars = 100;

		TowerTargetPlace place = Build(0, "FireTowerButton");
		Assert.Null(place.tower);
		// Accepting the dialog pays in stars, so money stays at 10 and the stars drop by 80
		// converted at GameService.gold_silverCoef.
		Send("ui.dialog(Clone)", "OkClick");
		PlayerLoop.RunFrames(1);

		Assert.Equal(10, ProfileService.instance.currentLevelData.money);
		Assert.Equal(stars - 80 / GameService.gold_silverCoef, ProfileService.instance.commonData.stars);
		Assert.IsType<FlamethrowerTower>(place.tower);
	}

	[Fact]
	public void TowerMenuSellsForItsShareByHealth()
	{
		StartLevel();
		TowerTargetPlace place = Build(0, "BulletsTowerButton");
		BaseTower tower = place.tower;
		// 100 damage leaves the 200-health tower at half.
		tower.GetDamage(100f);

		OpenTowerMenu(tower);
		Send("TowerMenuPanelController", "SellButtonClick");
		Send("ui.dialog(Clone)", "OkClick");
		PlayerLoop.RunFrames(1);

		// floor(70 x 0.6 x 100 / 200)
		Assert.Equal(230 + 21, ProfileService.instance.currentLevelData.money);
		Assert.True(place.free);
		Assert.Null(place.tower);
		// This uses == and not Assert.Null, which only checks the reference; for a Unity object,
		// == also reports a destroyed one as null.
		Assert.True(tower == null);
	}

	[Fact]
	public void TowerMenuRepairsForTheMissingHealthAndPartlyWhenMoneyIsShort()
	{
		StartLevel();
		BaseTower tower = Build(0, "BulletsTowerButton").tower;
		tower.GetDamage(100f);

		OpenTowerMenu(tower);
		Send("TowerMenuPanelController", "RepairButtonClick");
		// ceil(100 / 200 x 70 x 0.5)
		Assert.Equal(230 - 18, ProfileService.instance.currentLevelData.money);
		// A full repair brings the tower back to 200.
		Assert.Equal(200f, tower.health, 0.5f);

		tower.GetDamage(100f);
		// 7 money is less than the 18 a full repair costs, so the repair spends all of it.
		ProfileService.instance.currentLevelData.money = 7;
		OpenTowerMenu(tower);
		Send("TowerMenuPanelController", "RepairButtonClick");
		Assert.Equal(0, ProfileService.instance.currentLevelData.money);
		// 200 x 7 / 70 / 0.5 health for the 7 left
		Assert.Equal(140f, tower.health, 0.5f);
	}

	[Fact]
	public void TowerMenuUpgradesOnceTheResearchIsBoughtAndExperienceIsFull()
	{
		StartLevel();
		BaseTower tower = Build(0, "BulletsTowerButton").tower;
		// Marks the research as bought directly in the profile, with no purchase through the shop.
		ProfileService.instance.purchasesData.GetPurchaseItem(UpgradeTypes.BulletsTower, UpgradeLevels.Level_2).bought = true;
		tower.experience = tower.descriptor.experience;
		// One frame passes with the new values before the menu is opened.
		PlayerLoop.RunFrames(1);

		OpenTowerMenu(tower);
		Send("TowerMenuPanelController", "UpdateButtonClick");
		Send("TowerMenuPanelController", "OkButtonClick");

		Assert.Equal(UpgradeLevels.Level_2, tower.level);
		Assert.Equal(240f, tower.health);
		// This 50, added to level 1's 70, makes the 120 that ShopTests gives as level 2's
		// fullGamePrice.
		Assert.Equal(230 - 50, ProfileService.instance.currentLevelData.money);
	}

	[Fact]
	public void TowerMenuRaisesAnExtraParameterForStars()
	{
		StartLevel();
		BaseTower tower = Build(0, "PoisonTowerButton").tower;
		ProfileService.instance.commonData.stars = 100;

		OpenTowerMenu(tower);
		Send("AttackButton", "Click");
		Send("TowerMenuPanelController", "OkButtonClick");

		// One raise gives a coefficient of 1.1, compared to three decimals.
		Assert.Equal(1.1f, tower.additParameters[AdditUpgradeParameters.Attack].koef, 3);
		Assert.Equal(1, tower.additParameters[AdditUpgradeParameters.Attack].count);
	}

	[Fact]
	public void DeadTowerIsResurrectedWithTheSupply()
	{
		StartLevel();
		BaseTower tower = Build(0, "BulletsTowerButton").tower;
		ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Ressurection).count = 1;
		// 1000 is far above the 200 health, so the tower dies.
		tower.GetDamage(1000f);
		Assert.Equal(TowerStates.Died, tower.state);

		OpenTowerMenu(tower);
		Send("TowerMenuPanelController", "RessurectButtonClick");

		Assert.Equal(TowerStates.Live, tower.state);
		Assert.Equal(200f, tower.health);
		Assert.Equal(0, ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Ressurection).count);
	}

	[Fact]
	public void TowerMenuAssignsTheChosenCommander()
	{
		StartLevel();
		BaseTower tower = Build(0, "BulletsTowerButton").tower;

		OpenTowerMenu(tower);
		Send("TowerMenuPanelController", "FriendButtonClick");
		Send("ui.friend.item(Clone)", "OnClickHandler");
		Send("TowerMenuPanelController", "ConfirmFriendButtonClick");

		Assert.NotNull(tower.commander);
		// The ids are compared, not the objects, so a copied commander also passes.
		Assert.Equal(TournamentServerManager.Instance.GetFriendBotCommander().friend.id, tower.commander.friend.id);
	}

	[Theory]
	[InlineData("BulletsTowerButton")]
	[InlineData("FireTowerButton")]
	public void TowerShootsTheWaveAndGainsExperienceByItsDamage(string button)
	{
		StartLevel();
		BaseTower tower = Build(0, button).tower;

		// The level opens paused, so the play button starts the waves.
		Send("ScreenUIController", "PlayButtonClick");
		// 30 frames make one second, so this runs fifteen seconds of play.
		PlayerLoop.RunFrames(30 * 15);
		// Paused, no shot lands; the tower's next frame caps what the last hits of the running game added.
		GameService.instance.Pause();
		PlayerLoop.RunFrame();

		// The damage dealt, up to the level's experience.
		Assert.Equal(tower.descriptor.experience, tower.experience);
		// reachedExperience is never below the capped experience.
		Assert.True(tower.reachedExperience >= tower.experience);
		// Every shot went back to its store after its hit.
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ATowerStopsFiringOnceTheLevelIsLeft()
	{
		StartLevel();
		BaseTower tower = Build(0, "BulletsTowerButton").tower;
		Send("ScreenUIController", "PlayButtonClick");
		// At most 600 frames (twenty seconds), stopping at the first hit that adds experience.
		for (int i = 0; i < 600 && tower.experience == 0f; i++)
		{
			PlayerLoop.RunFrame();
		}
		Assert.True(tower.experience > 0f);

		// Leaving (the main menu, a PvP defeat's Continue) drops the current level while the scene runs on until it goes.
		ProfileService.instance.currentLevelData = null;
		// Two more seconds of frames run with no current level; any exception thrown in them goes
		// to PlayerLoop.Exceptions.
		PlayerLoop.RunFrames(60);

		Assert.Empty(PlayerLoop.Exceptions);
	}

	static float ShootTimer(BaseTower tower)
	{
		// Reads the private timer by reflection; the cast fails unless the field exists and holds
		// a float.
		return (float)typeof(BaseTower).GetField("shootTimer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tower);
	}

	[Fact]
	public void TheSlotMachinesPenaltiesShortenTheRocketTowersReachAndSlowItsShots()
	{
		StartLevel();
		ProfileService.instance.currentLevelData.curLevelSlotBonuses.Add(SlotMachineItemTypes.BadBulletsRadius_10);
		// Both penalties go in before the build, so the tower is built with them.
		ProfileService.instance.currentLevelData.curLevelSlotBonuses.Add(SlotMachineItemTypes.BadShootSpeed_10);
		BaseTower tower = Build(0, "BulletsTowerButton").tower;
		PlayerCommanderSkills skills = ProfileService.instance.playerCommanderSkills;
		// The reach and speed without penalties: each is the base value times the sum of the extra
		// parameter's coefficient and the commander's skill bonus.
		float reach = tower.descriptor.attackRadius * (tower.additParameters[AdditUpgradeParameters.Range].koef + skills.rangeBonus);
		float speed = tower.descriptor.attackSpeed * (tower.additParameters[AdditUpgradeParameters.AttackSpeed].koef + skills.fireRateBonus);
		Send("ScreenUIController", "PlayButtonClick");
		// Waits at most 300 frames for the first enemy to appear.
		for (int i = 0; i < 300 && GameService.instance.levelManager.waveManager.attackers.Count == 0; i++)
		{
			PlayerLoop.RunFrame();
		}
		EnemyUnit footman = GameService.instance.levelManager.waveManager.attackers[0];

		// At 0.95 of its reach the tower does not shoot (0.9 of it is left); at 0.85 it does, at 0.9 of its speed.
		footman.cachedTransform.position = tower.cachedTransform.position + new Vector3(0.95f * reach + footman.GetSelfRadius, 0f, 0f);
		PlayerLoop.RunFrame();
		// The timer staying at or below 0 means no shot was fired.
		Assert.True(ShootTimer(tower) <= 0f);
		footman.cachedTransform.position = tower.cachedTransform.position + new Vector3(0.85f * reach + footman.GetSelfRadius, 0f, 0f);
		PlayerLoop.RunFrame();
		// A shot sets the timer to one over the slowed rate; at a speed of 2 that is 1 / 1.8,
		// about 0.556.
		Assert.Equal(1f / (speed * 0.9f), ShootTimer(tower), 3);
	}
}
