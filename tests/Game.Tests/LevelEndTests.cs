/*
 * Plays the first level through the game's frame loop and button messages, and checks supplies,
 * the bastion's barrage, between-wave saves, wins, losses and infinite waves. Every test goes
 * through PlayFirstLevel, which lets a test change the profile after the start but before the
 * level opens, then presses play. RunUntil and WinLevel advance frames up to a cap and then assert
 * the wanted state. Supplies are handed over by setting the profile's purchase data directly.
 * Frame counts take 30 frames as one second, so a 9 s effect is checked at 265 and 275 frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Supplies in a level, between-wave saves, winning, losing and infinite waves, as the player drives them.
// The first level (XML/Missions/SimpleMode.1): 20 lives, five waves.
[Collection("Game")]
public class LevelEndTests : GameRun
{
	// The map's first level, from its start window, the tutorial's tips already seen; the play button starts it.
	static void PlayFirstLevel(Action beforeLevel = null)
	{
		StartWithTipsSeen();
		if (beforeLevel != null)
		{
			// This runs after the profile exists and before the level is built, so owned supplies,
			// castle level or extra worlds set here are in place when the level's panels are set
			// up.
			beforeLevel();
		}
		OpenFirstLevel();
		// The level opens paused, and this click starts its waves.
		Send("ScreenUIController", "PlayButtonClick");
	}

	/// <summary>
	/// Read on each use and never cached, so it follows the instance the service holds after a
	/// restart or a loaded wave.
	/// </summary>
	static NewWaveManager Waves
	{
		get { return GameService.instance.levelManager.waveManager; }
	}

	static CurrentLevelData Level
	{
		get { return ProfileService.instance.currentLevelData; }
	}

	static void RunUntil(Func<bool> condition, int maxFrames)
	{
		// The condition is checked before every frame, so nothing more runs once it holds; for
		// example, maxFrames 150 allows at most five seconds of play.
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			PlayerLoop.RunFrame();
		}
		// The condition is checked once more after the loop, so running out of frames fails the
		// test here rather than later.
		Assert.True(condition());
	}

	// Every enemy is shot down as it comes, until the level is won.
	static void WinLevel()
	{
		// The faster game speed lets the waves arrive within fewer frames.
		Send("ScreenUIController", "SpeedButtonClick");
		for (int i = 0; i < 6000 && !Level.finished; i++)
		{
			// Every attacker not yet Lost takes damage equal to its health; ToList takes a copy so
			// the loop does not walk the attackers list while the damage is applied.
			foreach (EnemyUnit unit in Waves.attackers.Where(a => a.state != EnemyUnitState.Lost).ToList())
			{
				unit.GetDamage(unit.health);
			}
			PlayerLoop.RunFrame();
		}
		Assert.True(Level.finished);
	}

	// Supplies the player has bought (as the bank's packs credit them).
	static void Own(BonusTypes type, int count)
	{
		BonusItem item = ProfileService.instance.purchasesData.GetBonusItem(type);
		// The supply is marked bought with a count, without going through a purchase.
		item.bought = true;
		item.count = count;
	}

	static BaseTower BuildTower(int placeIndex)
	{
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces[placeIndex];
		PlayerLoop.Click(place.cachedTransform.position.x, place.cachedTransform.position.y);
		// One frame lets the tap on the place be handled before the menu's buttons get their
		// messages.
		PlayerLoop.RunFrames(1);
		Send("BulletsTowerButton", "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		PlayerLoop.RunFrames(1);
		return place.tower;
	}

	// A tap on the level where the supplies look for it: BonusController reads taps through the UI camera, 2000 above.
	static void Tap(Vector3 levelPoint)
	{
		PlayerLoop.Click(levelPoint.x, levelPoint.y + 2000f);
		PlayerLoop.RunFrames(1);
	}

	[Fact]
	public void AnOwnedSupplyIsSpentAndFreezesTheEnemiesForItsLevelsTime()
	{
		PlayFirstLevel(() => Own(BonusTypes.Freezing, 2));
		RunUntil(() => Waves.attackers.Count == 1, 150);
		ScreenBonusIcon icon = GameService.instance.bonusController.buttons.Single(b => b.bonusType == BonusTypes.Freezing);
		Assert.Equal("2", icon.countLabel.text);

		Send("Freezing", "Click");

		Assert.True(GameService.instance.bonusController.freezing);
		// One supply is spent at once: the profile count and the icon's label both drop from 2 to
		// 1.
		Assert.Equal(1, ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Freezing).count);
		Assert.Equal("1", icon.countLabel.text);
		// Level 1 of XML/shop: coef 0.5 for 60 s x 0.15.
		Assert.Equal(0.5f, GameService.instance.bonusController.freezeCoef);
		// The icon stops taking taps while its effect lasts.
		Assert.False(icon.cachedCollider.enabled);
		// 60 s x 0.15 = 9 s = 270 frames, so freezing is still on 5 frames before the end and over
		// 5 frames after it.
		PlayerLoop.RunFrames(9 * 30 - 5);
		Assert.True(GameService.instance.bonusController.freezing);
		PlayerLoop.RunFrames(10);
		Assert.False(GameService.instance.bonusController.freezing);
		Assert.True(icon.cachedCollider.enabled);
	}

	[Fact]
	public void FreezingUsedBeforeTheFirstEnemyComesRunsToItsEnd()
	{
		PlayFirstLevel(() => Own(BonusTypes.Freezing, 1));
		Assert.Empty(Waves.attackers);

		Send("Freezing", "Click");
		// This runs 275 frames, 5 past the 9 s, with the waves coming in meanwhile.
		PlayerLoop.RunFrames(9 * 30 + 5);

		Assert.False(GameService.instance.bonusController.freezing);
		Assert.NotEmpty(Waves.attackers);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ASlotMachineSupplyIsSpentFirstAndRepairKeepsTheTowersWholeForItsTime()
	{
		PlayFirstLevel(() => Own(BonusTypes.Repair, 1));
		BaseTower tower = BuildTower(0);
		float full = tower.health;
		tower.GetDamage(10f);
		// A repair won on the slot machine.
		Level.curLevelSlotBonuses.Add(SlotMachineItemTypes.AutoRepair_1);

		Send("Repair", "Click");

		// The repair won on the slot machine is used first, so the bought count stays at 1.
		Assert.Equal(0, Level.curLevelSlotBonuses.additionalRepair);
		Assert.Equal(1, ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Repair).count);
		// The repair brings the damaged tower back to full health at once, and a hit during its
		// time is healed within a frame.
		Assert.Equal(full, tower.health);
		tower.GetDamage(10f);
		PlayerLoop.RunFrames(1);
		Assert.Equal(full, tower.health);
		// 60 s x 0.2: then a hit stays.
		PlayerLoop.RunFrames(12 * 30 + 5);
		// The run has covered 360 frames plus 5, past the end of the repair, so this hit is no
		// longer healed.
		tower.GetDamage(10f);
		PlayerLoop.RunFrames(1);
		Assert.Equal(full - 10f, tower.health);
	}

	[Fact]
	public void SuppliesWonForTheLevelOrGivenAreUsedThoughNoneWasBought()
	{
		// Nothing bought or held: the slot machine's three Epidemics for the level (a restart keeps them).
		PlayFirstLevel();
		for (int i = 0; i < 3; i++)
		{
			Level.curLevelSlotBonuses.Add(SlotMachineItemTypes.Epidemic_1);
		}
		// The restart keeps the three won Epidemics, and one click leaves 2.
		GameService.instance.mainWorkflow.RestartLevel();
		PlayerLoop.RunFrames(90);
		Send("Epidemic", "Click");
		Assert.Equal(2, Level.curLevelSlotBonuses.additionalEpidemic);

		// The return gift's Freezing (as a bonus pack or the beginner pack credits it): open, and spent on a tap.
		ProfileService.instance.purchasesData.AddBonus(BonusTypes.Freezing, 1);
		GameService.instance.mainWorkflow.RestartLevel();
		PlayerLoop.RunFrames(90);
		// The icon is unlocked for the given Freezing even though nothing was bought.
		Assert.False(GameService.instance.bonusController.buttons.Single(b => b.bonusType == BonusTypes.Freezing).lockObject.activeSelf);
		Send("Freezing", "Click");
		Assert.True(GameService.instance.bonusController.freezing);
	}

	[Fact]
	public void WithNoSupplyTheBankOpensOnTheSuppliesPage()
	{
		// Marked bought, but with none left.
		PlayFirstLevel(() => Own(BonusTypes.Freezing, 0));
		PlayerLoop.RunFrames(5);

		Send("Freezing", "Click");
		PlayerLoop.RunFrames(2);

		// A tap with none left opens the bank and starts no effect.
		Assert.NotNull(PlayerLoop.FindActive("ui.bank(Clone)"));
		Assert.False(GameService.instance.bonusController.freezing);
	}

	[Fact]
	public void ResurrectionRevivesTheTappedDeadTowerAndSquashingKillsTheTappedEnemy()
	{
		PlayFirstLevel(() => { Own(BonusTypes.Ressurection, 1); Own(BonusTypes.Squashing, 1); });
		BaseTower tower = BuildTower(0);
		tower.GetDamage(tower.health);
		Assert.Equal(TowerStates.Died, tower.state);

		Send("Ressurection", "Click");
		// The supply waits for a tap, and Tap hits the dead tower's position, which revives it and
		// spends the only one.
		Tap(tower.cachedTransform.position);

		Assert.Equal(TowerStates.Live, tower.state);
		Assert.Equal(0, ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Ressurection).count);

		RunUntil(() => Waves.attackers.Count == 1, 150);
		PlayerLoop.RunFrames(10);
		EnemyUnit footman = Waves.attackers[0];
		Send("Squashing", "Click");
		Tap(footman.cachedTransform.position);
		PlayerLoop.RunFrames(1);
		Assert.Equal(EnemyUnitState.Lost, footman.state);
	}

	[Fact]
	public void FireStormAndEpidemicHurtTheAttackers()
	{
		PlayFirstLevel(() => { Own(BonusTypes.FireStorm, 1); Own(BonusTypes.Epidemic, 1); });
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit first = Waves.attackers[0];
		float health = first.health;

		// Each attacker loses its health x (0.3 +- 0.1) within 1-3 s.
		Send("FireStorm", "Click");
		PlayerLoop.RunFrames(95);
		// The loss lies between 0.2 and 0.4 of the descriptor's health, with 0.01 slack for float
		// error; 95 frames is just over the 3 s limit.
		Assert.InRange(health - first.health, 0.2f * first.descriptor.health - 0.01f, 0.4f * first.descriptor.health + 0.01f);

		// Every 3 +- 1 s an attacker takes ten times its health.
		Send("Epidemic", "Click");
		// 125 frames is just over 4 s, the longest wait of 3 + 1 s, for one kill.
		RunUntil(() => Level.killed == 1, 125);
	}

	[Fact]
	public void TheBarrageRingKillsTheEnemiesNearTheBastionOnly()
	{
		PlayFirstLevel(() => Own(BonusTypes.ProtectiveBarrage, 1));
		Vector3 bastion = GameService.instance.bastion.cachedTransform.position;
		// The distance is taken on the x-y plane only, leaving out z.
		Func<EnemyUnit, float> distance = e => Vector3.Distance(new Vector3(e.cachedTransform.position.x, e.cachedTransform.position.y, 0f), new Vector3(bastion.x, bastion.y, 0f));
		Send("ScreenUIController", "SpeedButtonClick");
		RunUntil(() => Waves.attackers.Any(e => distance(e) < 200f), 3000);
		EnemyUnit near = Waves.attackers.First(e => distance(e) < 200f);
		// Attackers more than 400 away, well beyond the ring's 280, must survive.
		EnemyUnit[] far = Waves.attackers.Where(e => distance(e) > 400f).ToArray();
		Assert.NotEmpty(far);

		Send("ProtectiveBarrage", "Click");
		// The ring grows at 125 u/s to 280 u, at the normal speed.
		Assert.Equal(1f, GameService.instance.timeManager.timeScale);
		// 60 frames is 2 s, which gives a ring of 250 u at 125 u/s, past the near attacker that
		// was under 200 when the barrage started.
		PlayerLoop.RunFrames(60);

		Assert.Equal(EnemyUnitState.Lost, near.state);
		Assert.All(far, e => Assert.NotEqual(EnemyUnitState.Lost, e.state));
		Assert.Equal(0, ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.ProtectiveBarrage).count);
	}

	[Fact]
	public void TheBastionsBarrageNeedsCastleLevelTwoAndRecoversInFiveMinutes()
	{
		// Castle level 2 is what shows the bastion's button.
		PlayFirstLevel(() => ProfileService.instance.purchasesData.enabledCastleLevel = LevelTypes.Level_2);
		BastionBonusButton button = GameService.instance.bastion.bastionBonusButton;
		Assert.True(button.gameObject.activeSelf);

		PlayerLoop.Send(button.gameObject, "Click", null);

		Assert.False(button.cachedCollider.enabled);
		PlayerLoop.RunFrames(30 * 30);
		// The bar shows the share of recovery left: 270 of 300 s is 0.9.
		Assert.Equal(0.9f, button.progressBar.Value, 2);
		// Castle level 4 shortens the recovery to 120 s: what is left keeps its share, 270 s of 300 becomes 108 s.
		ProfileService.instance.purchasesData.enabledCastleLevel = LevelTypes.Level_4;
		PlayerLoop.RunFrames(1);
		Assert.Equal(0.9f, button.progressBar.Value, 2);
		PlayerLoop.RunFrames(107 * 30);
		// After 3211 of the 3240 frames that the 108 s take, the button is still off; 32 more
		// frames pass its end.
		Assert.False(button.cachedCollider.enabled);
		PlayerLoop.RunFrames(30 + 2);
		Assert.True(button.cachedCollider.enabled);
		Assert.Equal(0.5f, button.freezeCoef);
	}

	[Fact]
	public void AtCastleLevelFourTheBastionsBarrageRecoversInTwoMinutes()
	{
		PlayFirstLevel(() => ProfileService.instance.purchasesData.enabledCastleLevel = LevelTypes.Level_4);
		BastionBonusButton button = GameService.instance.bastion.bastionBonusButton;

		PlayerLoop.Send(button.gameObject, "Click", null);

		// Half of 120 s: 1800 frames leave the bar at 0.5, and 1800 more plus 2 end the recovery.
		PlayerLoop.RunFrames(60 * 30);
		Assert.False(button.cachedCollider.enabled);
		Assert.Equal(0.5f, button.progressBar.Value, 2);
		PlayerLoop.RunFrames(60 * 30 + 2);
		Assert.True(button.cachedCollider.enabled);
	}

	[Fact]
	public void EachWaveIsSavedWithItsTowersAndThePauseMenusWaveButtonLoadsIt()
	{
		PlayFirstLevel();
		BuildTower(0);
		int money = Level.money;
		// Starting the next wave saves the level first: one save, for wave index 1, holding the
		// one tower built.
		Send("NewWaveManager", "NextWaveClick");

		BeetweenWavesSave save = ProfileService.instance.beetweenWavesSaves.Single();
		Assert.Equal(1, save.nextWaveIndex);
		Assert.Single(save.towers);
		// A tower built after the save is gone when the wave's button loads it.
		BuildTower(1);
		Send("ScreenUIController", "MenuButtonClick");
		PlayerLoop.RunFrames(2);
		// The button for displayed wave 2 loads the save for wave index 1.
		Send("ui.wave.button.2", "Click");
		PlayerLoop.RunFrames(90);

		Assert.Equal(1, Waves.waveIndex);
		Assert.Single(GameService.instance.levelManager.towers);
		Assert.NotNull(GameService.instance.levelManager.towerPlaces[0].tower);
		Assert.Null(GameService.instance.levelManager.towerPlaces[1].tower);
		// The money comes from the save, not from after the second tower was bought.
		Assert.Equal(save.currentLevelData.money, Level.money);
	}

	[Fact]
	public void ATowerLoadedWithItsWaveKeepsTheTypeAndLevelItReached()
	{
		PlayFirstLevel();
		Vector3 place = GameService.instance.levelManager.towerPlaces[0].cachedTransform.position;
		PlayerLoop.Click(place.x, place.y);
		PlayerLoop.RunFrames(1);
		Send("PoisonTowerButton", "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		Send("NewWaveManager", "NextWaveClick");
		Send("ScreenUIController", "MenuButtonClick");
		PlayerLoop.RunFrames(2);
		Send("ui.wave.button.2", "Click");
		PlayerLoop.RunFrames(90);

		// What a kept hero would be saved with.
		BaseTowerDefinition reached = GameService.instance.levelManager.towerPlaces[0].tower.reachedDefinition;
		Assert.Equal(UpgradeTypes.PoisonTower, reached.type);
		Assert.Equal(UpgradeLevels.Level_1, reached.level);
	}

	[Fact]
	public void ThePauseMenuLoadsAWaveWithoutRunningTheLevelAgain()
	{
		PlayFirstLevel();
		Send("NewWaveManager", "NextWaveClick");
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit footman = Waves.attackers[0];
		Send("ScreenUIController", "MenuButtonClick");
		Send("ui.wave.button.2", "Click");
		Vector3 at = footman.cachedTransform.position;

		PlayerLoop.RunFrames(10);

		// The footman has not moved in 10 frames, so the loaded level is not running.
		Assert.Equal(at, footman.cachedTransform.position);
	}

	[Fact]
	public void ALevelLeftBetweenWavesIsContinuedFromItsSaveWhenThePlayerSaysYes()
	{
		PlayFirstLevel();
		BuildTower(0);
		Send("NewWaveManager", "NextWaveClick");
		Send("ScreenUIController", "MenuButtonClick");
		PlayerLoop.RunFrames(2);
		// The level is left between waves, with its save kept.
		Send("ui.pause.menu(Clone)", "MainMenuButtonClick");
		PlayerLoop.RunFrames(90);

		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(30);
		Send("levelElementPrefab(Clone)", "Click");
		PlayerLoop.RunFrames(10);
		// With a save waiting, the card shows a dialog instead of the start window, and OK loads
		// the save.
		Assert.Null(PlayerLoop.FindActive("ui.start.level(Clone)"));
		Send("ui.dialog(Clone)", "OkClick");
		PlayerLoop.RunFrames(90);

		Assert.Equal(1, Waves.waveIndex);
		Assert.NotNull(GameService.instance.levelManager.towerPlaces[0].tower);
	}

	[Fact]
	public void GoingBackOneWaveCostsACrystalAndRestartingKeepsTheDifficultyAndDropsTheSaves()
	{
		PlayFirstLevel();
		ProfileService.instance.commonData.crystalls = 5;
		Send("NewWaveManager", "NextWaveClick");
		Send("NewWaveManager", "NextWaveClick");
		Assert.Equal(2, ProfileService.instance.beetweenWavesSaves.Count);

		// Going back one wave from the second save turns 5 crystals into 4 and loads wave index 1.
		Send("ScreenUIController", "OkPrevWaveButtonClick");
		PlayerLoop.RunFrames(90);

		Assert.Equal(4, ProfileService.instance.commonData.crystalls);
		Assert.Equal(1, Waves.waveIndex);

		// Hard is set before the restart to show that the restart keeps the difficulty while it
		// empties the saves.
		Level.complexityType = ComplexityLevelTypes.Hard;
		GameService.instance.mainWorkflow.RestartLevel();
		PlayerLoop.RunFrames(90);

		Assert.Equal(0, Waves.waveIndex);
		Assert.Equal(ComplexityLevelTypes.Hard, Level.complexityType);
		Assert.Empty(ProfileService.instance.beetweenWavesSaves);
	}

	static LevelData FirstLevelData
	{
		// Results are indexed by difficulty; these tests read index 0 for Easy and index 2 for
		// Hard.
		get { return ProfileService.instance.worlds[WorldTypes.SimpleMode].levels[0]; }
	}

	[Fact]
	public void WinningWithAllLivesPaysTheGoldPrizeSavesTheResultAndOpensTheNextLevel()
	{
		PlayFirstLevel();
		int stars = ProfileService.instance.commonData.stars;
		Send("NewWaveManager", "NextWaveClick");
		// A save exists before the win, so its removal can be checked below.
		Assert.NotEmpty(ProfileService.instance.beetweenWavesSaves);
		WinLevel();
		// 2 s, the firework's 4 s, then the window counts its stars out.
		PlayerLoop.RunFrames(400);

		Assert.NotNull(PlayerLoop.FindActive("ui.victory(Clone)"));
		// XML/common_params: Easy pays 30 / 60 / 100 stars for bronze / silver / gold.
		Assert.Equal(100, Level.award);
		Assert.True(ProfileService.instance.commonData.stars >= stars + 100);
		Assert.Equal(LevelResult.Gold, FirstLevelData.results[0].result);
		Assert.True(ProfileService.instance.worlds[WorldTypes.SimpleMode].levels[1].opened);
		Assert.Null(ProfileService.instance.beetweenWavesData.currentLevelData);
	}

	[Fact]
	public void OnHardTheMedalFollowsTheLivesKeptAndIsPaidInCrystalsLessOnAReplay()
	{
		// A replay: the level was won on Hard with bronze once before.
		PlayFirstLevel(() =>
		{
			FirstLevelData.results[2].result = LevelResult.Bronze;
			FirstLevelData.results[2].incentiveAwardsCounter = 1;
		});
		Level.complexityType = ComplexityLevelTypes.Hard;
		int crystalls = ProfileService.instance.commonData.crystalls;
		Level.lives = 12;
		WinLevel();
		PlayerLoop.RunFrames(400);

		// 12 of 20 lives: silver; Hard pays 5 / 10 / 20 crystals, and a replay the step up from bronze: 10 - 5.
		Assert.Equal(LevelResult.Silver, FirstLevelData.results[2].result);
		Assert.Equal(crystalls + 5, ProfileService.instance.commonData.crystalls);
		Assert.Equal(2, FirstLevelData.results[2].incentiveAwardsCounter);
	}

	[Fact]
	public void AWinInAnotherWorldIsKeptInThatWorldAlone()
	{
		// A profile with a second world, whose first level is played.
		PlayFirstLevel(() => ProfileService.instance.worlds.Add(WorldTypes.Normal,
			new WorldData(new WorldDefinition { worldType = WorldTypes.Normal, worldName = "Normal", levelCount = 20, starsPerLevel = 3 })));
		// The current level is marked as being in the added world after it opened.
		Level.worldType = WorldTypes.Normal;
		WinLevel();
		PlayerLoop.RunFrames(400);

		Assert.Equal(LevelResult.Gold, ProfileService.instance.worlds[WorldTypes.Normal].levels[0].results[0].result);
		Assert.True(ProfileService.instance.worlds[WorldTypes.Normal].levels[1].opened);
		// The same first level in SimpleMode keeps no result.
		Assert.Equal(LevelResult.None, FirstLevelData.results[0].result);
	}

	[Fact]
	public void ASuppliesIconUnlocksOnceItsLevelCountIsWonOrItIsBought()
	{
		// Two levels won (Freezing's min_levels is 2), and a repair pack bought.
		PlayFirstLevel(() =>
		{
			ProfileService.instance.worlds[WorldTypes.SimpleMode].levels[0].results[0].result = LevelResult.Bronze;
			ProfileService.instance.worlds[WorldTypes.SimpleMode].levels[1].results[0].result = LevelResult.Bronze;
			Own(BonusTypes.Repair, 3);
		});
		PlayerLoop.RunFrames(5);
		BonusController panel = GameService.instance.bonusController;
		Func<BonusTypes, ScreenBonusIcon> icon = type => panel.buttons.Single(b => b.bonusType == type);

		// None owned yet: the plus that opens the bank.
		Assert.False(icon(BonusTypes.Freezing).lockObject.activeSelf);
		Assert.True(icon(BonusTypes.Freezing).plusObject.activeSelf);
		Assert.False(icon(BonusTypes.Repair).lockObject.activeSelf);
		Assert.Equal("3", icon(BonusTypes.Repair).countLabel.text);
		// FireStorm, not owned, stays locked at two won levels.
		Assert.True(icon(BonusTypes.FireStorm).lockObject.activeSelf);
	}

	[Fact]
	public void LosingShowsTheGameOverWindowAndDropsTheSave()
	{
		PlayFirstLevel();
		// No tower is built, so the attackers walk through and take the lives down to 0.
		Send("ScreenUIController", "SpeedButtonClick");
		RunUntil(() => Level.lives == 0, 6000);
		PlayerLoop.RunFrames(2);

		GameObject window = PlayerLoop.FindActive("ui.game.over(Clone)");
		Assert.NotNull(window);
		Assert.Null(ProfileService.instance.beetweenWavesData.currentLevelData);

		PlayerLoop.Send(window, "RestartButtonClick", null);
		PlayerLoop.RunFrames(90);
		Assert.Equal(20, Level.lives);
		Assert.Equal(0, Waves.waveIndex);
	}

	[Fact]
	public void AfterAWinTheWavesGoOnStrongerAndTheirEndPaysStarsForTheExtraWaves()
	{
		PlayFirstLevel();
		WinLevel();
		PlayerLoop.RunFrames(400);
		int fortification = Waves.wavesFortificationLevel;
		Send("ui.victory(Clone)", "ContinueButtonClick");
		PlayerLoop.RunFrames(2);

		Assert.True(Level.infinityWave);
		// Continuing raises the waves' fortification by one and shows wave 6, the one after the
		// level's five.
		Assert.Equal(fortification + 1, Waves.wavesFortificationLevel);
		Assert.Equal(6, Waves.displayedWave);
		// The level waits, paused, for the play button.
		Send("ScreenUIController", "PlayButtonClick");
		Send("ScreenUIController", "SpeedButtonClick");

		int stars = ProfileService.instance.commonData.stars;
		RunUntil(() => Level.lives == 0, 9000);
		PlayerLoop.RunFrames(2);
		Assert.NotNull(PlayerLoop.FindActive("ui.game.over(Clone)"));
		// One star is paid per extra wave finished: ending on displayed wave 9, for example, gives
		// 9 - 5 - 1 = 3 stars, for waves 6 to 8.
		Assert.Equal(stars + Waves.displayedWave - 5 - 1, ProfileService.instance.commonData.stars);
	}
}
