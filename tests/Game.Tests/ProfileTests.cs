using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ProfileTests : GameRun
{
	// As the game starts: nothing listens yet, then the loading screen's callback loads the profile (a new one, or the
	// saved one) and its achievements start listening.
	internal static ProfileService Start()
	{
		EventDispatcher.instance.ClearAll(true);
		ProfileService.instance = null;
		ProfileService.created = false;
		if (GameService.instance.mainWorkflow == null)
		{
			// A new profile's worlds come from MainWorkflow, as the host's StartScene builds it.
			PlayerLoop.Reset();
			PlayerLoop.SceneBuilder = Scenes.Build;
			TournamentServer.Start();
			PlayerLoop.LoadFirstScene("StartScene");
		}
		SaveLoader.Load();
		Assert.True(ProfileService.created);
		return ProfileService.instance;
	}

	[Fact]
	public void SavedProfileComesBackAtTheNextStart()
	{
		ProfileService profile = Start();
		profile.commonData.stars = 150;
		profile.commonData.crystalls = 25;
		// A silver medal on the second level, which the victory opened, as VictoryWindow records it.
		CurrentLevelData level = new CurrentLevelData(WorldTypes.SimpleMode, LevelTypes.Level_2);
		level.complexityType = ComplexityLevelTypes.Easy;
		level.levelResult = LevelResult.Silver;
		level.award = 40;
		profile.worlds[WorldTypes.SimpleMode].levels[1].opened = true;
		profile.worlds[WorldTypes.SimpleMode].levels[(int)level.levelType].Init(level);
		UpgradeDescriptor upgrade = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(UpgradeTypes.FireTower, UpgradeLevels.Level_2);
		Assert.True(profile.purchasesData.BuyUpgrade(upgrade));
		profile.purchasesData.AddBonus(BonusTypes.Freezing, 3);
		profile.options.musicVolume = 0.25f;
		profile.options.soundVolume = 0.5f;
		SaveLoader.Save();

		ProfileService loaded = Start();

		Assert.NotSame(profile, loaded);
		Assert.Equal(150, loaded.commonData.stars);
		Assert.Equal(25, loaded.commonData.crystalls);
		LevelData second = loaded.worlds[WorldTypes.SimpleMode].levels[1];
		Assert.True(second.opened);
		Assert.False(loaded.worlds[WorldTypes.SimpleMode].levels[2].opened);
		ComplexityResult easy = second.results.First(a => a.type == ComplexityLevelTypes.Easy);
		Assert.Equal(LevelResult.Silver, easy.result);
		Assert.Equal(40, easy.award);
		Assert.Equal(1, loaded.commonData.completedLevels);
		Assert.Equal(LevelTypes.Level_2, loaded.commonData.openMapLevel);
		Assert.True(loaded.purchasesData.GetPurchaseItem(UpgradeTypes.FireTower, UpgradeLevels.Level_2).bought);
		Assert.False(loaded.purchasesData.GetPurchaseItem(UpgradeTypes.FireTower, UpgradeLevels.Level_3).bought);
		Assert.Equal(3, loaded.purchasesData.GetBonusItem(BonusTypes.Freezing).count);
		Assert.Equal(0.25f, loaded.options.musicVolume);
		Assert.Equal(0.5f, loaded.options.soundVolume);
	}

	[Fact]
	public void FirstStartWithoutSaveGivesNewProfile()
	{
		Assert.False(File.Exists(SaveLoader.GetFilePath()));

		ProfileService profile = Start();

		Assert.Equal(0, profile.commonData.stars);
		Assert.Equal(10, profile.commonData.crystalls);
		Assert.Equal(0.7f, profile.options.musicVolume);
		Assert.Null(profile.beetweenWavesData.currentLevelData);
		Assert.NotEmpty(profile.achievementsData.achievements);
		Assert.All(profile.purchasesData.GetPurchaseItems().Where(a => a.GetDescriptor().shopPrice > 0), a => Assert.False(a.bought));
		// The first spend of the new profile writes the save file.
		profile.commonData.crystalls = 12;
		Assert.True(File.Exists(SaveLoader.GetFilePath()));
	}

	[Fact]
	public void ACloudSaveWhoseFileFailsToUploadSavesNoRecordAndFails()
	{
		Start();
		// A file where the uploads' folder goes: the upload can't be written.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "parse"), "");
		string id = Guid.NewGuid().ToString("N");
		ParseWrapper.Instance.SetSocialPrefix(SocialPlatform.Facebook);

		Assert.ThrowsAny<AggregateException>(() => ParseWrapper.Instance.SaveAsNewUser(id, "progress").Wait());
		ParseWrapper.Instance.Load(id).Wait();
		Assert.Equal(LoadingStatus.IsNewUser, ParseWrapper.Instance.loadingStatus);
	}
}
