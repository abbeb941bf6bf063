using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AchievementTests : GameRun
{
	// A kill as EnemyUnit.Death reports it.
	static void Kill()
	{
		EventDispatcher.instance.FireEvent(EventTypes.AttackerDeath, null);
	}

	[Fact]
	public void KillAchievementCountsKillsToItsTargetAndPaysItsAwardOnce()
	{
		ProfileService profile = ProfileTests.Start();
		BaseAchievement kill50 = profile.achievementsData.GetAchievementData(AchievementTypes.Kill50Zombies);
		int stars = profile.commonData.stars;

		for (int i = 0; i < 30; i++)
		{
			Kill();
		}
		// Going to another scene clears the dispatcher; the achievement goes on counting.
		EventDispatcher.instance.ClearAll(false);
		for (int i = 0; i < 19; i++)
		{
			Kill();
		}
		Assert.Equal(49, kill50.counter);
		Assert.False(kill50.completed);
		Assert.Equal(stars, profile.commonData.stars);

		Kill();
		Assert.True(kill50.completed);
		Assert.Equal(50, kill50.counter);
		Assert.Equal(stars + 5, profile.commonData.stars);

		Kill();
		Kill();
		Assert.Equal(50, kill50.counter);
		Assert.Equal(stars + 5, profile.commonData.stars);
		// The bigger kill achievements go on with their own targets.
		Assert.Equal(52, profile.achievementsData.GetAchievementData(AchievementTypes.Kill150Zombies).counter);
		Assert.False(profile.achievementsData.GetAchievementData(AchievementTypes.Kill150Zombies).completed);
	}

	[Fact]
	public void ProgressAndCompletionSurviveTheNextStart()
	{
		ProfileService profile = ProfileTests.Start();
		for (int i = 0; i < 50; i++)
		{
			Kill();
		}
		int stars = profile.commonData.stars;
		SaveLoader.Save();

		profile = ProfileTests.Start();
		Assert.True(profile.achievementsData.GetAchievementData(AchievementTypes.Kill50Zombies).completed);
		Assert.Equal(50, profile.achievementsData.GetAchievementData(AchievementTypes.Kill150Zombies).counter);
		for (int i = 0; i < 100; i++)
		{
			Kill();
		}
		Assert.True(profile.achievementsData.GetAchievementData(AchievementTypes.Kill150Zombies).completed);
		Assert.Equal(stars + 10, profile.commonData.stars);
	}

	[Fact]
	public void UpgradeAchievementsCompleteFromTheShopPurchases()
	{
		ProfileService profile = ProfileTests.Start();
		int stars = profile.commonData.stars;

		// A supply upgrade bought to its second level, as the shop buys it.
		profile.purchasesData.BuyBonusUpgrade(BonusTypes.Freezing, LevelTypes.Level_2);
		Assert.True(profile.achievementsData.GetAchievementData(AchievementTypes.UpgradeFreezing).completed);
		Assert.False(profile.achievementsData.GetAchievementData(AchievementTypes.FullFreezingUpgrade).completed);
		Assert.Equal(stars + 15, profile.commonData.stars);

		// Tower upgrades granted by PurchaseManager, which then fires BuyUpgrade: one for each
		// tower completes "an upgrade for every tower".
		BaseAchievement allTowers = profile.achievementsData.GetAchievementData(AchievementTypes.AllTowersUpgrade);
		UpgradeTypes[] towers = { UpgradeTypes.BulletsTower, UpgradeTypes.PoisonTower, UpgradeTypes.ElectricTower, UpgradeTypes.FireTower };
		foreach (UpgradeTypes tower in towers)
		{
			Assert.False(allTowers.completed);
			profile.purchasesData.BuyUpgrade(GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(tower, UpgradeLevels.Level_2));
			EventDispatcher.instance.FireEvent(EventTypes.BuyUpgrade);
		}
		Assert.True(allTowers.completed);
		Assert.False(profile.achievementsData.GetAchievementData(AchievementTypes.MaxAcidUpgrade).completed);
		Assert.Equal(stars + 15 + 5, profile.commonData.stars);
	}

	[Fact]
	public void SlotMachineTutorialIsCompletedWhenItsTipShowsAndStaysCompleted()
	{
		ProfileService profile = ProfileTests.Start();
		// NewLevelManager starts the tutorials when a level is loaded.
		profile.tutorialData.Reinit();
		Assert.False(profile.tutorialData.CheckTutorial(TutorialType.SlotMachine));

		// Back to the map, where StartLevelWindow opens the slot machine (WindowManager reports the window open).
		EventDispatcher.instance.ClearAll(false);
		EventDispatcher.instance.FireEvent(EventTypes.OpenWindow, WindowTypes.SlotMachine);
		Assert.True(profile.tutorialData.CheckTutorial(TutorialType.SlotMachine));
		Assert.False(profile.tutorialData.CheckTutorial(TutorialType.SaveTower));
		SaveLoader.Save();

		profile = ProfileTests.Start();
		profile.tutorialData.Reinit();
		Assert.True(profile.tutorialData.CheckTutorial(TutorialType.SlotMachine));
		Assert.False(profile.tutorialData.CheckTutorial(TutorialType.SaveTower));
	}
}
