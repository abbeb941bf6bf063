using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The level map, the start-level window, the slot machine and loading a level.
[Collection("Game")]
public class MapTests : GameRun
{
	static ProfileService Profile
	{
		get { return ProfileService.instance; }
	}

	static void SetResult(int level, ComplexityLevelTypes type, LevelResult result)
	{
		Profile.worlds[WorldTypes.SimpleMode].levels[level].results.First(a => a.type == type).result = result;
	}

	// A profile with that many levels won on Easy (CommonData.completedLevels counts them); past the host's five levels
	// the profile's world gets more, as a longer world's profile has.
	static void WinLevels(int count)
	{
		List<LevelData> levels = Profile.worlds[WorldTypes.SimpleMode].levels;
		for (int i = 0; i < count; i++)
		{
			if (i == levels.Count)
			{
				levels.Add(new LevelData((LevelTypes)i));
			}
			levels[i].results.First(a => a.type == ComplexityLevelTypes.Easy).result = LevelResult.Bronze;
		}
	}

	// The stars the achievements have paid so far (a first spin completes one).
	static int Awards()
	{
		return Profile.achievementsData.achievements.Where(a => a.completed).Sum(a => a.award);
	}

	static bool IsOpen(WindowTypes type)
	{
		WindowPanelController window = WindowManager.instance.GetWindowController(type);
		return window != null && window.IsOpened;
	}

	// The main menu's Play: the loading screen hides the map's building, then the map checks its offers.
	static void OpenMap()
	{
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
	}

	// The map's level cards, in the order of the map file.
	static List<ZombieLevelCard> Cards()
	{
		Transform elements = GameService.instance.mainWorkflow.map.transform.FindChild("elements.parent");
		List<ZombieLevelCard> cards = new List<ZombieLevelCard>();
		for (int i = 0; i < elements.childCount; i++)
		{
			cards.AddRange(PlayerLoop.Components(elements.GetChild(i).gameObject).OfType<ZombieLevelCard>());
		}
		return cards;
	}

	static void ClickCard(ZombieLevelCard card)
	{
		PlayerLoop.Click(card.transform.position.x, card.transform.position.y);
	}

	// A level card's click, then the start window's Play; the loading screen loads "Level".
	static void PlayLevel(int level)
	{
		ClickCard(Cards()[level]);
		Send("ui.start.level(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
	}

	static List<int> Drawn()
	{
		SlotMachine slotMachine = Find<SlotMachine>("ui.slot.machine(Clone)");
		return (List<int>)typeof(SlotMachine).GetField("indexes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(slotMachine);
	}

	[Fact]
	public void MapCardsShowTheirStarsAndOpenUpToTheLevelAfterTheLastWon()
	{
		StartTests.StartGame();
		SetResult(0, ComplexityLevelTypes.Easy, LevelResult.Silver);

		OpenMap();

		List<ZombieLevelCard> cards = Cards();
		Assert.Equal(Enumerable.Range(0, 20).Select(a => (LevelTypes)a), cards.Select(a => a.levelType));
		// Silver on Easy: two of the three Easy stars are lit.
		Assert.All(cards[0].stars, a => Assert.Equal("star_3", a.CurrentSprite.name));
		Assert.Equal(new[] { 1f, 1f, 0.5f }, cards[0].stars.Select(a => a.color.a));
		Assert.Equal("elements_2_part_13", PlayerLoop.Components(cards[0].gameObject).OfType<tk2dSprite>().Single().CurrentSprite.name);
		Assert.True(cards[1].cachedCollider.enabled);
		Assert.False(cards[2].cachedCollider.enabled);
		// The locked third level takes no click; the second opens its start window.
		ClickCard(cards[2]);
		Assert.False(IsOpen(WindowTypes.StartLevel));
		ClickCard(cards[1]);
		Assert.Equal("Level 2", Find<StartLevelWindow>("ui.start.level(Clone)").title.text);
	}

	[Fact]
	public void MapGivesTheDailySpinThenOffersTheBeginnerPackAndSetsTheDoubleWeek()
	{
		StartTests.StartGame();
		Profile.tutorialData.tutorials.First(a => a.type == TutorialType.SlotMachine).completed = true;
		Profile.commonData.freeSpinsLastTime = DateTime.Now.AddDays(-2).Ticks;
		WinLevels(5);

		OpenMap();

		Assert.Equal(1, Profile.commonData.freeSpins);
		Assert.True(IsOpen(WindowTypes.Dialog));
		// The beginner pack waits for the spin's dialog.
		Assert.False(IsOpen(WindowTypes.BeginnerPackWindow));
		Send("ui.dialog(Clone)", "OkClick");
		PlayerLoop.RunFrames(10);
		Assert.True(IsOpen(WindowTypes.BeginnerPackWindow));
		Assert.True(Profile.purchasesData.beginnerPackShowTime > 0);

		// At twenty levels the double purchases run from the Saturday before the next week to its Monday.
		StartTests.StartGame();
		WinLevels(20);
		OpenMap();
		Assert.Equal(DateTime.Now.StartNextWeek().Ticks, Profile.purchasesData.doublePurchasesEndTime);
		Assert.Equal(DateTime.Now.StartNextWeek().AddDays(-2).Ticks, Profile.purchasesData.doublePurchasesStartTime);
	}

	[Fact]
	public void MapOffersNothingWhenTheConditionsDoNotHold()
	{
		// The slot machine's tutorial is done, but the last free spin was today and four levels are won.
		StartTests.StartGame();
		Profile.tutorialData.tutorials.First(a => a.type == TutorialType.SlotMachine).completed = true;
		Profile.commonData.freeSpinsLastTime = DateTime.Now.AddHours(-1).Ticks;
		WinLevels(4);

		OpenMap();

		Assert.Equal(0, Profile.commonData.freeSpins);
		Assert.False(IsOpen(WindowTypes.Dialog));
		Assert.False(IsOpen(WindowTypes.BeginnerPackWindow));
		Assert.Equal(-1, Profile.purchasesData.beginnerPackShowTime);
		Assert.Equal(0, Profile.purchasesData.doublePurchasesEndTime);

		// A new player (the tutorial not done) gets no daily spin either.
		StartTests.StartGame();
		OpenMap();
		Assert.Equal(0, Profile.commonData.freeSpins);
		Assert.False(IsOpen(WindowTypes.Dialog));
	}

	[Fact]
	public void OlderMapOpensAfterATournamentWithTheWorldsAndTheirLevelCards()
	{
		StartTests.StartGame();
		SetResult(0, ComplexityLevelTypes.Easy, LevelResult.Gold);
		Profile.worlds[WorldTypes.SimpleMode].levels[1].opened = true;

		// The way back from a tournament (also the free stars window's tournament button): StartScene again, then the
		// older map of worlds.
		GameService.instance.mainWorkflow.FromLevelToTourn();
		PlayerLoop.RunFrames(30);

		WorldCard world = Find<WorldCard>("ui.map.world.panel.element(Clone)");
		// Stars earned (WorldData.GetStars) over the world's twenty levels of three stars.
		Assert.EndsWith("/60©", world.starsStat.text);
		Send("ui.map.world.panel.element(Clone)", "OnWorldSelect");
		Transform page = GameService.instance.mainWorkflow.map.GetComponent<Map>().levelPanel.elements[0];
		LevelCard[] cards = Enumerable.Range(0, page.childCount).Select(i => page.GetChild(i).GetComponent<LevelCard>()).ToArray();
		// Gold, not played yet, locked.
		Assert.Equal(new[] { "level_5", "level_2", "level_1", "level_1", "level_1" }, cards.Take(5).Select(a => a.sprite.CurrentSprite.name));
		Assert.False(cards[2].button.collider.enabled);
		PlayerLoop.Click(cards[1].transform.position.x, cards[1].transform.position.y);
		Assert.Equal("Level 2", Find<StartLevelWindow>("ui.start.level(Clone)").title.text);
	}

	[Fact]
	public void StartWindowCountsTheEnemiesAndOffersADifficultyOnlyAfterGoldOnTheOneBefore()
	{
		StartTests.StartGame();
		SetResult(0, ComplexityLevelTypes.Easy, LevelResult.Gold);
		SetResult(0, ComplexityLevelTypes.Middle, LevelResult.Silver);
		OpenMap();

		ClickCard(Cards()[0]);

		StartLevelWindow window = Find<StartLevelWindow>("ui.start.level(Clone)");
		// Level 1's waves: 42 footmen and 11 doublemen; the types it lacks are hidden.
		Assert.Equal(new[] { "42", "11" }, window.elements.Where(a => a.gameObject.activeSelf).Select(a => a.countLabel.text));
		Assert.Equal(2, window.elements.Count(a => a.gameObject.activeSelf));
		StartLevelWindowButton[] buttons = window.buttons.ToArray();
		Assert.True(buttons[1].cachedCollider.enabled);
		Assert.True(buttons[2].cachedCollider.enabled);
		// Silver on Middle leaves Hard closed; Middle, the hardest open one, is chosen.
		Assert.False(buttons[3].cachedCollider.enabled);
		Assert.Equal("gray_icon", buttons[3].sprite.CurrentSprite.name);
		Assert.Equal(ComplexityLevelTypes.Middle, Profile.currentLevelData.complexityType);
		// What is left to earn: Middle's gold prize less its silver one.
		Assert.Equal((200 - 120).ToString(), buttons[2].awardLabel.text);
		Send("ui.start.level(Clone)", "EasyButtonClick");
		Assert.Equal(ComplexityLevelTypes.Easy, Profile.currentLevelData.complexityType);
	}

	[Fact]
	public void ContinuingTheSaveOfALevelRestoresItsTowersOnTheirPlaces()
	{
		StartTests.StartGame();
		OpenMap();
		PlayLevel(0);
		// A rifleman tower on the first place, then the next wave called early: the game saves between the waves.
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces[0];
		PlayerLoop.Click(place.transform.position.x, place.transform.position.y);
		PlayerLoop.RunFrames(1);
		Send("BulletsTowerButton", "Click");
		Send("TowerSlotMenuPanelController", "OkButtonClick");
		Send("NewWaveManager", "StartNextWaveFromAttackMarker");
		int money = Profile.currentLevelData.money;
		// The pause menu's way out, then the map's card of the same level: the player is asked first.
		Send("ScreenUIController", "MenuButtonClick");
		Send("ui.pause.menu(Clone)", "MainMenuButtonClick");
		PlayerLoop.RunFrames(60);
		OpenMap();
		ClickCard(Cards()[0]);
		Assert.Equal("You have a saved game on this level. Continue it?", Find<Dialog>("ui.dialog(Clone)").textMesh.text);
		Assert.False(IsOpen(WindowTypes.StartLevel));

		Send("ui.dialog(Clone)", "OkClick");
		PlayerLoop.RunFrames(60);

		Assert.Equal("Level", Application.loadedLevelName);
		place = GameService.instance.levelManager.towerPlaces[0];
		Assert.IsType<RiflemanTower>(place.tower);
		Assert.False(place.free);
		Assert.Equal(place.transform.position.x, place.tower.transform.position.x);
		Assert.Equal(new[] { place.tower }, GameService.instance.levelManager.towers);
		Assert.Equal(money, Profile.currentLevelData.money);
		Assert.Equal(1, GameService.instance.levelManager.waveManager.waveIndex);
	}

	[Fact]
	public void NoToTheSaveStartsTheLevelAfreshAndASaveOfAnotherLevelIsDropped()
	{
		StartTests.StartGame();
		OpenMap();
		BeetweenWavesSave save = new BeetweenWavesSave();
		save.currentLevelData = new CurrentLevelData(WorldTypes.SimpleMode, LevelTypes.Level_1);
		Profile.beetweenWavesData = save;

		ClickCard(Cards()[0]);
		Send("ui.dialog(Clone)", "CancelClick");

		Assert.True(IsOpen(WindowTypes.StartLevel));
		Assert.Null(Profile.beetweenWavesData.currentLevelData);

		// A save of another level is dropped as the start window opens.
		Profile.beetweenWavesData = save;
		Profile.worlds[WorldTypes.SimpleMode].levels[1].opened = true;
		GameService.instance.mainWorkflow.ToLevel(WorldTypes.SimpleMode, LevelTypes.Level_2);
		Assert.Equal("Level 2", Find<StartLevelWindow>("ui.start.level(Clone)").title.text);
		Assert.Null(Profile.beetweenWavesData.currentLevelData);
	}

	[Fact]
	public void SpinCostsStarsAndTheItemsDrawnAreInForceInTheNextLevel()
	{
		StartTests.StartGame();
		WinLevels(2);
		Profile.commonData.stars = 1000;
		OpenMap();
		ClickCard(Cards()[2]);
		Send("ui.start.level(Clone)", "PlayButtonClick");

		// Easy's gold prize less 50.
		SlotMachine slotMachine = Find<SlotMachine>("ui.slot.machine(Clone)");
		Assert.Equal("Spin (©50)", slotMachine.spinLabel.text);
		Send("ui.slot.machine(Clone)", "SpinButtonClick");
		Assert.Equal(1000 - 50 + Awards(), Profile.commonData.stars);
		// The first reel lands two free spins.
		Drawn()[0] = (int)SlotMachineItemTypes.FreeSpins_2;
		PlayerLoop.RunFrames(600);
		Assert.All(slotMachine.slots, a => Assert.True(a.complete));
		List<int> drawn = Drawn().ToList();
		Assert.Equal(3, drawn.Count);
		// Free spins won are credited as the reels stop.
		int spins = drawn.Sum(a => a == 20 ? 1 : a == 21 ? 2 : a == 22 ? 3 : 0);
		Assert.Equal(spins, Profile.commonData.freeSpins);
		Send("ui.slot.machine(Clone)", "StartButtonClick");
		PlayerLoop.RunFrames(60);

		Assert.Equal("Level", Application.loadedLevelName);
		CurrentLevelData level = Profile.currentLevelData;
		// Free spins went to the profile once, not into the level's bonuses.
		Assert.Equal(spins, Profile.commonData.freeSpins);
		Assert.Equal(0, level.curLevelSlotBonuses.freeSpins);
		int money = drawn.Sum(a => a == 12 ? 10 : a == 13 ? 100 : a == 14 ? 300 : 0);
		int fewer = drawn.Sum(a => a == 101 ? 20 : a == 102 ? 40 : 0);
		Assert.Equal(400 + money, level.money);
		Assert.Equal(100 - fewer, level.lives);
		Assert.Equal(100 - fewer, level.curLevelSlotBonuses.livesWithBonuses);
		Assert.Equal(drawn.Contains(16), level.curLevelSlotBonuses.towerCost);
		Assert.Equal(drawn.Contains(105), level.curLevelSlotBonuses.onlyPoison);
		Assert.Equal(drawn.Contains(103) ? 2 : drawn.Contains(104) ? 3 : 10, level.curLevelSlotBonuses.towerMaxLevel);
	}

	[Fact]
	public void SpinTakesAFreeSpinFirstDrawsByTheExclusionRulesAndWithoutStarsOpensTheBank()
	{
		StartTests.StartGame();
		Profile.commonData.stars = 60;
		Profile.commonData.freeSpins = 40;
		GameService.instance.mainWorkflow.ToLevel(WorldTypes.SimpleMode, LevelTypes.Level_3);
		Send("ui.start.level(Clone)", "PlayButtonClick");
		int[][] groups = { new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 }, new[] { 9, 10, 11 }, new[] { 12, 13, 14 }, new[] { 20, 21, 22 }, new[] { 23, 24, 103, 104, 105, 106 }, new[] { 107, 108 } };

		for (int i = 0; i < 40; i++)
		{
			Send("ui.slot.machine(Clone)", "SpinButtonClick");
			List<int> drawn = Drawn();
			Assert.Equal(3, drawn.Distinct().Count());
			Assert.All(drawn, a => Assert.True((a >= 0 && a <= 27) || (a >= 101 && a <= 110)));
			Assert.True(drawn.Count(a => a >= 100) <= 1);
			Assert.All(groups, g => Assert.True(drawn.Count(g.Contains) <= 1));
			Assert.False(drawn.Contains(100) && drawn.Any(a => a <= 11));
		}
		Assert.Equal(0, Profile.commonData.freeSpins);
		Assert.Equal(60 + Awards(), Profile.commonData.stars);

		// Sixty stars pay one spin (50); then the bank opens and nothing is drawn or spent.
		Send("ui.slot.machine(Clone)", "SpinButtonClick");
		Assert.Equal(10 + Awards(), Profile.commonData.stars);
		Assert.False(IsOpen(WindowTypes.Bank));
		List<int> last = Drawn();
		Send("ui.slot.machine(Clone)", "SpinButtonClick");
		Assert.Equal(10 + Awards(), Profile.commonData.stars);
		Assert.Same(last, Drawn());
		Assert.True(IsOpen(WindowTypes.Bank));
	}

	[Fact]
	public void LoadingALevelBuildsItFromItsFileWithTheChosenDifficulty()
	{
		StartTests.StartGame();
		OpenMap();

		PlayLevel(0);

		Assert.Equal("Level", Application.loadedLevelName);
		NewLevelManager manager = GameService.instance.levelManager;
		Assert.Equal("grass_back", PlayerLoop.Components(manager.backgroundParent.GetChild(0).gameObject).OfType<tk2dSprite>().Single().CurrentSprite.name);
		Bastion bastion = GameService.instance.bastion;
		Assert.Equal("road_grassHuman_city_lvl_1", bastion.sprite.CurrentSprite.name);
		Assert.Equal(new Vector3(800f, -60f, 1f), bastion.transform.position);
		Assert.Equal(10, manager.towerPlaces.Count);
		Assert.Equal(new Vector3(-860f, 405f, 2f), manager.towerPlaces[0].transform.position);
		Assert.All(manager.towerPlaces, a => Assert.Null(a.tower));
		Assert.Equal(Enumerable.Range(0, 10), manager.towerPlaces.Select(a => a.id));
		Assert.Single(manager.missionDescriptor.pathes);
		Assert.Equal(300, Profile.currentLevelData.money);
		Assert.Equal(20, Profile.currentLevelData.lives);
		Assert.Equal(ComplexityLevelTypes.Easy, Profile.currentLevelData.complexityType);
		Assert.Equal("300", GameService.instance.screenUIController.moneyLabel.textMesh.text);
	}
}
