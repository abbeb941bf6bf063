using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// Achievements (counting, award, pop-up, Google Play Games and Facebook, the window) and the tutorial.
[Collection("Game")]
public class AchievementsTests : GameRun
{
	// The item of the achievement pop-up on screen.
	static AchievementWindowItem PopUp()
	{
		GameObject popUp = PlayerLoop.FindActive("ui.get.achievement(Clone)");
		return popUp == null ? null : popUp.GetComponent<GetAchievementWindow>().item;
	}

	// A spin of the slot machine, as SlotMachine.SpinButtonClick reports it.
	static void Spin()
	{
		EventDispatcher.instance.FireEvent(EventTypes.Spin);
	}

	// The first level as the player starts it: the map's level card, the start window's Play, then the loading
	// screen loads "Level".
	static void StartLevel()
	{
		GameService.instance.mainWorkflow.ToLevel(WorldTypes.SimpleMode, LevelTypes.Level_1);
		PlayerLoop.RunFrames(2);
		Send("ui.start.level(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(60);
	}

	[Fact]
	public void ReachingATargetPaysShowsThePopUpAndReportsTheUnlockToGooglePlayAndFacebook()
	{
		StartTests.StartGame();
		FBWrapper.Instance.Login("MainMenu", r => { });
		int stars = ProfileService.instance.commonData.stars;

		Spin();

		BaseAchievement trySlots = ProfileService.instance.achievementsData.GetAchievementData(AchievementTypes.TrySlots);
		Assert.True(trySlots.completed);
		Assert.Equal(stars + 5, ProfileService.instance.commonData.stars);
		Assert.Equal("achive_5", PopUp().sprite.CurrentSprite.name);
		Assert.Equal("Spin the slot machine.", PopUp().description.text);
		Assert.Contains("achievement CgkIzd7T0e8FEAIQ5 at 100%", PlayGamesPlatform.Calls);
		// The progress goes too, scaled to the platform's thousand steps.
		Assert.Contains("achievement CgkIzd7T0e8FEAIQ5 + 1000 steps", PlayGamesPlatform.Calls);
		Assert.Contains(FB.Posted, p => p.StartsWith("get") && p.Contains("try_slots.html"));
		// The pop-up slides in, stays two seconds and goes.
		PlayerLoop.RunFrames(150);
		Assert.Null(PopUp());
	}

	[Fact]
	public void APopUpReachedWhileAnotherShowsComesAfterItCloses()
	{
		StartTests.StartGame();
		ProfileService.instance.achievementsData.GetAchievementData(AchievementTypes.RepairTower).CompleteCheat();
		ProfileService.instance.achievementsData.GetAchievementData(AchievementTypes.TrySlots).CompleteCheat();
		Assert.Equal("Repair a tower.", PopUp().description.text);

		PlayerLoop.RunFrames(150);

		Assert.Equal("Spin the slot machine.", PopUp().description.text);
	}

	[Fact]
	public void TheAchievementsWindowShowsEveryAchievementsProgressKeptInTheProfile()
	{
		StartTests.StartGame();
		for (int i = 0; i < 3; i++)
		{
			EventDispatcher.instance.FireEvent(EventTypes.AttackerDeath, null);
		}
		SaveLoader.Save();
		StartTests.StartGame();

		Send("ui.main.menu(Clone)", "AchievButtonClick");

		GameObject window = PlayerLoop.FindActive("ui.achievements(Clone)");
		Assert.Equal(ProfileService.instance.achievementsData.achievements.Count, window.GetComponent<AchievementWindow>().items.Count);
		AchievementWindowItem kills = PlayerLoop.FindActive("ui.achievement.item.Kill50Zombies").GetComponent<AchievementWindowItem>();
		Assert.Equal("3/50", kills.progressLabel.text);
		Assert.Equal("achive_41", kills.sprite.CurrentSprite.name);
		// Not started yet: the locked icon.
		AchievementWindowItem repair = PlayerLoop.FindActive("ui.achievement.item.RepairTower").GetComponent<AchievementWindowItem>();
		Assert.Equal("achive_79", repair.sprite.CurrentSprite.name);
	}

	[Fact]
	public void ATutorialStepShowsItsSpeakerAndTextPausesUntilAPressAndIsNotShownAgain()
	{
		StartTests.StartGame();
		StartLevel();
		// The level waits paused for the player's Play.
		Send("ScreenUIController", "PlayButtonClick");
		Assert.Equal(GameModes.Play, GameService.instance.mode);

		// A click on a tower place opens its build menu.
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces[0];
		PlayerLoop.Click(place.cachedTransform.position.x, place.cachedTransform.position.y);
		PlayerLoop.RunFrames(1);

		GameObject tip = PlayerLoop.FindActive("ui.tutorial(Clone)");
		Assert.NotNull(tip);
		TutorialComponent tutorial = tip.GetComponent<TutorialComponent>();
		Assert.True(tutorial.commandor.activeSelf);
		Assert.False(tutorial.woman.activeSelf);
		Assert.Equal("Zombies are coming! Choose a tower and build it on this place.", tutorial.commandorWords.text);
		Assert.Equal(GameModes.Pause, GameService.instance.mode);
		Assert.True(ProfileService.instance.tutorialData.CheckTutorial(TutorialType.BuyTower));

		PlayerLoop.Click(0f, 2000f);

		Assert.Null(PlayerLoop.FindActive("ui.tutorial(Clone)"));
		Assert.Equal(GameModes.Play, GameService.instance.mode);
		PlayerLoop.Click(place.cachedTransform.position.x, place.cachedTransform.position.y);
		PlayerLoop.RunFrames(1);
		Assert.Null(PlayerLoop.FindActive("ui.tutorial(Clone)"));
	}

	[Fact]
	public void TheFirstTowerDraggedOntoItsPlaceBringsThePressPlayTip()
	{
		StartTests.StartGame();
		StartLevel();
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces[0];

		PlayerLoop.Drag(-300f, 1700f, place.cachedTransform.position.x + 5000f, place.cachedTransform.position.y - 100f);
		PlayerLoop.RunFrames(1);

		Assert.Equal("Well done! Now press Play to start the battle.", PlayerLoop.FindActive("ui.tutorial(Clone)").GetComponent<TutorialComponent>().commandorWords.text);
		Assert.True(ProfileService.instance.tutorialData.CheckTutorial(TutorialType.ClickPlay));
	}

	[Fact]
	public void StepsComeInTheirOrderAndATipReachedWhileAnotherShowsWaitsForThePress()
	{
		StartTests.StartGame();
		// The first level has been won.
		ProfileService.instance.worlds[WorldTypes.SimpleMode].levels[0].results.First(a => a.type == ComplexityLevelTypes.Easy).result = LevelResult.Bronze;

		// The map after a won level: a zombie speaks.
		Send("ui.main.menu(Clone)", "PlayButtonClick");
		PlayerLoop.RunFrames(30);
		TutorialComponent tutorial = PlayerLoop.FindActive("ui.tutorial(Clone)").GetComponent<TutorialComponent>();
		Assert.True(tutorial.zombie.activeSelf);
		Assert.Equal("You won this time, human... The next level is open on the map. We will be waiting!", tutorial.zombieWords.text);

		// The shop's steps wait for the press, then come one a press in their order.
		Send("ui.zombie.map(Clone)", "ShopButtonClick");
		Assert.True(tutorial.zombie.activeSelf);
		PlayerLoop.Click(0f, 2000f);
		Assert.True(tutorial.woman.activeSelf);
		Assert.Equal("Welcome to the shop! Spend your stars on towers, upgrades and supplies.", tutorial.womanWords.text);
		PlayerLoop.Click(0f, 2000f);
		Assert.Equal("Every level you win opens new upgrades in the shop. Buy one to make your towers stronger.", tutorial.womanWords.text);
		PlayerLoop.Click(0f, 2000f);
		Assert.Null(PlayerLoop.FindActive("ui.tutorial(Clone)"));
	}
}
