using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// The player's profile: stars and crystals, the worlds with each level's medals, purchases,
/// options, achievements, tutorials and the level snapshots taken between waves. SaveLoader writes
/// it whole and reads it back at start, then sets instance and created. The level being played
/// (currentLevelData) is not saved: the snapshot in beetweenWavesData stands for it.
/// </summary>
[Serializable]
public class ProfileService : ISerializable
{
	public static ProfileService instance;
	public static bool created;

	public CommonData commonData;
	public PurchasesData purchasesData;
	public Dictionary<WorldTypes, WorldData> worlds;
	public CurrentLevelData currentLevelData;
	public List<BeetweenWavesSave> beetweenWavesSaves;
	public Options options;
	public TutorialData tutorialData;
	public AchievementsData achievementsData;
	public FreeStarsData freeStarsData;
	public TournInfo tournInfo;
	public FriendBotInfo friendBotInfo;
	public bool InGameplay;
	public RateMeData rateMeData = new RateMeData();

	/// <summary>
	/// The steps of the store purchases of this run, logged as they happen (not saved).
	/// </summary>
	public PurchaseHistory ph = new PurchaseHistory();

	/// <summary>
	/// Facebook payments the store has taken but not yet confirmed (not saved).
	/// </summary>
	public FacebookPayments facebookPayments = new FacebookPayments();

	/// <summary>
	/// The Facebook friends' best results per level, as the highscore windows read them (not saved).
	/// </summary>
	public FriendsFacebookResults friendFacebookResults = new FriendsFacebookResults();

	PlayerCommanderSkills _playerCommanderSkills;

	/// <summary>
	/// The player's own commander skills: loaded from the tournament server once the player is
	/// signed in to Facebook, until then the current user's at level 0 (not saved).
	/// </summary>
	public PlayerCommanderSkills playerCommanderSkills
	{
		get
		{
			if (_playerCommanderSkills == null)
			{
				_playerCommanderSkills = new PlayerCommanderSkills();
			}
			return _playerCommanderSkills;
		}
		set { _playerCommanderSkills = value; }
	}

	BeetweenWavesSave _beetweenWavesData;

	/// <summary>
	/// Never null: BeetweenWavesSave.Clear drops the snapshot, and the next reader gets an empty one
	/// whose currentLevelData is null (no level to continue).
	/// </summary>
	public BeetweenWavesSave beetweenWavesData
	{
		get
		{
			if (_beetweenWavesData == null)
			{
				_beetweenWavesData = new BeetweenWavesSave();
			}
			return _beetweenWavesData;
		}
		set { _beetweenWavesData = value; }
	}

	/// <summary>
	/// A new profile: a world for each world the game defines, with its first level opened.
	/// </summary>
	public ProfileService()
	{
		commonData = new CommonData();
		purchasesData = new PurchasesData();
		worlds = new Dictionary<WorldTypes, WorldData>();
		foreach (WorldDefinition wd in GameService.instance.mainWorkflow.worlds)
		{
			worlds.Add(wd.worldType, new WorldData(wd));
		}
		beetweenWavesSaves = new List<BeetweenWavesSave>();
		options = new Options();
		tutorialData = new TutorialData();
		achievementsData = new AchievementsData();
		freeStarsData = new FreeStarsData();
		tournInfo = new TournInfo();
		friendBotInfo = new FriendBotInfo();
	}

	#region ISerializable members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("cd", commonData);
		info.AddValue("pd", purchasesData);
		info.AddValue("wc", worlds.Count);
		int i = 0;
		foreach (WorldData world in worlds.Values)
		{
			info.AddValue("w" + i, world);
			i++;
		}
		info.AddValue("bwd", _beetweenWavesData);
		info.AddValue("bwsc", beetweenWavesSaves.Count);
		for (i = 0; i < beetweenWavesSaves.Count; i++)
		{
			info.AddValue("bws" + i, beetweenWavesSaves[i]);
		}
		info.AddValue("o", options);
		info.AddValue("td", tutorialData);
		info.AddValue("ad", achievementsData);
		info.AddValue("fsd", freeStarsData);
		info.AddValue("ti", tournInfo);
		info.AddValue("fbi", friendBotInfo);
		info.AddValue("rmd", rateMeData);
	}

	/// <summary>
	/// The worlds are keyed again by each world's own type.
	/// </summary>
	public ProfileService(SerializationInfo info, StreamingContext context)
	{
		commonData = (CommonData)info.GetValue("cd", typeof(CommonData));
		purchasesData = (PurchasesData)info.GetValue("pd", typeof(PurchasesData));
		worlds = new Dictionary<WorldTypes, WorldData>();
		int count = info.GetInt32("wc");
		for (int i = 0; i < count; i++)
		{
			WorldData world = (WorldData)info.GetValue("w" + i, typeof(WorldData));
			worlds.Add(world.worldType, world);
		}
		_beetweenWavesData = (BeetweenWavesSave)info.GetValue("bwd", typeof(BeetweenWavesSave));
		beetweenWavesSaves = new List<BeetweenWavesSave>();
		count = info.GetInt32("bwsc");
		for (int i = 0; i < count; i++)
		{
			beetweenWavesSaves.Add((BeetweenWavesSave)info.GetValue("bws" + i, typeof(BeetweenWavesSave)));
		}
		options = (Options)info.GetValue("o", typeof(Options));
		tutorialData = (TutorialData)info.GetValue("td", typeof(TutorialData));
		achievementsData = (AchievementsData)info.GetValue("ad", typeof(AchievementsData));
		freeStarsData = (FreeStarsData)info.GetValue("fsd", typeof(FreeStarsData));
		tournInfo = (TournInfo)info.GetValue("ti", typeof(TournInfo));
		friendBotInfo = (FriendBotInfo)info.GetValue("fbi", typeof(FriendBotInfo));
		// Profiles saved before the rate-me state was kept start a new one.
		if (SerializationExtents.Contains(info, "rmd"))
		{
			rateMeData = (RateMeData)info.GetValue("rmd", typeof(RateMeData));
		}
	}

	#endregion
}
