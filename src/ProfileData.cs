/*
 * Persistent player profile: shared currency and progress data, per-world level lists, per-level
 * data and per-difficulty results. Each class controls its own binary serialization. Its
 * deserializing constructor accepts two key layouts, long descriptive names or short keys, and
 * picks one by checking for a long-form key. `GetObjectData` always writes the short keys. Lists
 * are stored as a count plus one entry per index. Setting `stars` or `crystalls` through their
 * properties plays a sound, fires an event and saves at once, so bulk loads write the backing
 * fields directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class CommonData : ISerializable
{
	public long firstLaunchTime = -1;
	public long lastGiftSendTime = 1;
	public float paymentAmount;
	public int _stars;
	public int _crystalls = 10;
	public int _completedLevels = 0;
	public List<BaseTowerDefinition> heroTowers = new List<BaseTowerDefinition>();
	public int paidMoney { get; set; }
	public bool ressurectionBonusPackShowed { get; set; }
	public LevelTypes openMapLevel = LevelTypes.None;

	public int freeSpins;
	public long freeSpinsLastTime;

	public long lastSaveTime;

	/// <summary>
	/// Every assignment saves the profile, including assignments that leave the value unchanged.
	/// The spend sound plays only when the value drops.
	/// </summary>
	public int stars
	{
		get
		{
			return _stars;
		}
		set
		{
			if(value < _stars)
			{
				GameService.instance.soundManager.PlaySound(SoundNames.SpendGold);
			}
			_stars = value;
			EventDispatcher.instance.FireEvent(EventTypes.StarsCountChanged);
			SaveLoader.Save();
		}
	}
	public int crystalls
	{
		get
		{
			return _crystalls;
		}
		set
		{
			if(value < _crystalls)
			{
				GameService.instance.soundManager.PlaySound(SoundNames.SpendCrystals);
			}
			_crystalls = value;
			EventDispatcher.instance.FireEvent(EventTypes.CrystallsCountChanged);
			SaveLoader.Save();
		}
	}
	/// <summary>
	/// Recomputed on every read by scanning all worlds: a level counts once its Easy result is
	/// anything but None. `First` throws InvalidOperationException if a level has no Easy entry.
	/// </summary>
	public int completedLevels
	{
		get
		{
			var count = 0;
			foreach(var world in ProfileService.instance.worlds.Values)
			{
				foreach(var level in world.levels)
				{
					if(level.results.First(a => a.type == ComplexityLevelTypes.Easy).result != LevelResult.None) count++;
				}
			}
			return count;
		}
	}
	/// <summary>
	/// Number of `true` entries in the bought-slot flags.
	/// </summary>
	public int maxHeroTowers
	{
		get
		{
			return ProfileService.instance.purchasesData.boughtSlots.Count(a => a);
		}
	}
	/// <summary>
	/// Checks the backing field, then subtracts through the property so the sound, event and save
	/// still happen. On a shortfall it opens a dialog in the standalone version and the star bank
	/// otherwise, then returns false without changing the balance.
	/// </summary>
	public bool TrySpendStars(int count, bool showBankWindow = true)
	{
		if(_stars >= count)
		{
			stars -= count;
			return true;
		}
		else
		{
			if(GameService.instance.mainWorkflow.IsStandaloneVersion)
			{
				var window = WindowManager.instance.OpenWindow(WindowTypes.Dialog, new UnityEngine.Vector3(0f, 2000f, -10f));
				(window.mainWindowScript as Dialog).InitAsOneButton(null, null, DialogTextTypes.not_enough_gold, new string[] { ProfileService.instance.commonData.stars.ToString() });
			}
			else
			{
				var bankWindow = WindowManager.instance.OpenWindow(WindowTypes.Bank);
				(bankWindow.mainWindowScript as ZombieBank).InitAsBuyStars();
			}
			return false;
		}
	}
	#region Serialization
	public CommonData()
	{
	}
	/// <summary>
	/// Reads the long-key layout when `firstLaunchTime` is present, and the short-key layout
	/// otherwise. The long layout never sets `lastSaveTime`, so it stays 0.
	/// </summary>
	public CommonData(SerializationInfo info, StreamingContext context)
	{
		if(info.Contains("firstLaunchTime"))
		{
			firstLaunchTime = info.GetInt64("firstLaunchTime");
			lastGiftSendTime = info.GetInt64("lastGiftSendTime");
			paymentAmount = info.GetSingle("paymentAmount");
			_stars = info.GetInt32("_stars");
			_crystalls = info.GetInt32("_crystalls");
			_completedLevels = info.GetInt32("_completedLevels");
			paidMoney = info.GetInt32("paidMoney");
			ressurectionBonusPackShowed = info.GetBoolean("ressurectionBonusPackShowed");
			int count = info.GetInt32("heroTowers.count");
			heroTowers = new List<BaseTowerDefinition>();
			for(int i = 0; i < count; ++i)
			{
				heroTowers.Add((BaseTowerDefinition)info.GetValue("heroTowers[" + i + "]", typeof(BaseTowerDefinition)));
			}
			openMapLevel = (LevelTypes) info.GetInt32("openMapLevel");
			freeSpins = info.GetInt32("freeSpins");
			freeSpinsLastTime = info.GetInt64("freeSpinsLastTime");
		}
		else
		{
			firstLaunchTime = info.GetInt64("flt");
			lastGiftSendTime = info.GetInt64("lgst");
			paymentAmount = info.GetSingle("pa");
			_stars = info.GetInt32("_s");
			_crystalls = info.GetInt32("_c");
			_completedLevels = info.GetInt32("_cl");
			paidMoney = info.GetInt32("pm");
			ressurectionBonusPackShowed = info.GetBoolean("rbps");
			int count = info.GetInt32("htc");
			heroTowers = new List<BaseTowerDefinition>();
			for(int i = 0; i < count; ++i)
			{
				heroTowers.Add((BaseTowerDefinition)info.GetValue("ht" + i, typeof(BaseTowerDefinition)));
			}
			openMapLevel = (LevelTypes) info.GetInt32("oml");
			freeSpins = info.GetInt32("fs");
			freeSpinsLastTime = info.GetInt64("fslt");
			// `lst` is read only when present; without it `lastSaveTime` keeps its default of 0.
			if(info.Contains("lst"))
			{
				lastSaveTime = info.GetInt64("lst");
			}
		}

	}
	/// <summary>
	/// Hero towers are stored as `htc` followed by `ht0`, `ht1` and so on.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("flt", firstLaunchTime);
		info.AddValue("lgst", lastGiftSendTime);
		info.AddValue("pa", paymentAmount);
		info.AddValue("_s", _stars);
		info.AddValue("_c", _crystalls);
		info.AddValue("_cl", _completedLevels);
		info.AddValue("pm", paidMoney);
		info.AddValue("rbps", ressurectionBonusPackShowed);
		info.AddValue("htc", heroTowers.Count);
		for(int i = 0; i < heroTowers.Count; ++i)
		{
			info.AddValue("ht" + i, heroTowers[i]);
		}
		info.AddValue("oml", (int) openMapLevel);
		info.AddValue("fs", freeSpins);
		info.AddValue("fslt", freeSpinsLastTime);
		// Stores the current local time in ticks at the moment of writing, not the `lastSaveTime`
		// field, so after a reload `lastSaveTime` holds the time of the last save.
		info.AddValue("lst", DateTime.Now.Ticks);
	}
	#endregion
}

[Serializable]
public class WorldData : ISerializable
{
	public string worldName;
	public WorldTypes worldType;
	public bool opened;
	public List<LevelData> levels = new List<LevelData>();
	/// <summary>
	/// Builds `levelCount` levels whose types are the enum values 0 to levelCount-1. Every world
	/// therefore numbers its levels from the same starting enum value.
	/// </summary>
	public WorldData(WorldDefinition wd)
	{
		worldName = wd.worldName;
		worldType = wd.worldType;
		opened = true;
		for(int i = 0; i < wd.levelCount; ++i)
		{
			levels.Add(new LevelData((LevelTypes) i));
		}
	}
	/// <summary>
	/// Sum of the best scores of all levels; 0 for a world with no levels.
	/// </summary>
	public int score
	{
		get
		{
			return levels.Aggregate(0, (acc, ld) => acc + ld.score);
		}
	}
	#region Serialization
	/// <summary>
	/// Same two-layout detection as the other profile classes, keyed on `worldName`. Loaded levels
	/// are added after the empty initialized list.
	/// </summary>
	public WorldData(SerializationInfo info, StreamingContext context)
	{
		if (info.Contains("worldName"))
		{
			worldName = info.GetString("worldName");
			worldType = (WorldTypes)info.GetInt32("worldType");
			opened = info.GetBoolean("opened");
			int count = info.GetInt32("levels.count");
			for (int i = 0; i < count; ++i)
			{
				levels.Add((LevelData)info.GetValue("levels[" + i + "]", typeof(LevelData)));
			}
		}
		else
		{
			worldName = info.GetString("w");
			worldType = (WorldTypes)info.GetInt32("wt");
			opened = info.GetBoolean("o");
			int count = info.GetInt32("lc");
			for (int i = 0; i < count; ++i)
			{
				levels.Add((LevelData)info.GetValue("l" + i, typeof(LevelData)));
			}
		}
	}
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("w", worldName);
		info.AddValue("wt", (int)worldType);
		info.AddValue("o", opened);
		info.AddValue("lc", levels.Count);
		for (int i = 0; i < levels.Count; ++i)
		{
			info.AddValue("l" + i, levels[i]);
		}
	}

	public int GetStars()
	{
		return 0;
	}
	#endregion
}

[Serializable]
public class LevelData : ISerializable
{
	public LevelTypes levelType;
	public int score { get; set; }
	public bool opened;
	public List<ComplexityResult> results = new List<ComplexityResult> { new ComplexityResult(ComplexityLevelTypes.Easy), new ComplexityResult(ComplexityLevelTypes.Middle), new ComplexityResult(ComplexityLevelTypes.Hard) };

	/// <summary>
	/// Only `Level1_1` starts unlocked.
	/// </summary>
	public LevelData(LevelTypes lt)
	{
		levelType = lt;
		if(lt == LevelTypes.Level1_1)
		{
			opened = true;
		}
		else
		{
			opened = false;
		}

	}

	/// <summary>
	/// Merges a finished attempt into the stored record. While Easy is still unfinished, the level
	/// becomes `openMapLevel`. That is a plain field write, so no save is triggered. The result
	/// keeps the higher numeric value, the award accumulates and the score keeps the best. Example:
	/// stored result 2, new result 1, stored award 50, new award 30: the result stays 2 and the
	/// award becomes 80.
	/// </summary>
	public void Init(CurrentLevelData curLevData)
	{
		if (results.First(a => a.type == ComplexityLevelTypes.Easy).result == LevelResult.None)
		{
			ProfileService.instance.commonData.openMapLevel = curLevData.levelType;
		}
		var res = results.First(a => a.type == curLevData.complexityType);
		res.result = (LevelResult)Math.Max((int)curLevData.levelResult, (int)results.First(a => a.type == curLevData.complexityType).result);
		res.award = curLevData.award + res.award;
		score = Math.Max(curLevData.score, score);
		EventDispatcher.instance.FireEvent(EventTypes.UpdateLevelData);
	}

	#region Serialization
	/// <summary>
	/// Field initializers run first, so the default three results are discarded and replaced by
	/// whatever entries the save holds.
	/// </summary>
	public LevelData(SerializationInfo info, StreamingContext context)
	{
		if (info.Contains("levelType"))
		{
			levelType = (LevelTypes)info.GetInt32("levelType");
			opened = info.GetBoolean("opened");
			results = new List<ComplexityResult>();
			int count = info.GetInt32("results.count");
			for (int i = 0; i < count; ++i)
			{
				results.Add((ComplexityResult)info.GetValue("results[" + i + "]", typeof(ComplexityResult)));
			}
			score = info.GetInt32("score");
		}
		else
		{
			levelType = (LevelTypes)info.GetInt32("lt");
			opened = info.GetBoolean("o");
			results = new List<ComplexityResult>();
			int count = info.GetInt32("rc");
			for (int i = 0; i < count; ++i)
			{
				results.Add((ComplexityResult)info.GetValue("r" + i, typeof(ComplexityResult)));
			}
			score = info.GetInt32("s");
		}
	}
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("lt", (int)levelType);
		info.AddValue("o", opened);
		info.AddValue("rc", results.Count);
		for (int i = 0; i < results.Count; ++i)
		{
			info.AddValue("r" + i,  results[i]);
		}
		info.AddValue("s", score);

	}
	#endregion
}

[Serializable]
public class ComplexityResult : ISerializable
{
	public ComplexityLevelTypes type;
	public LevelResult result;
	public int award;
	public int incentiveAwardsCounter;

	/// <summary>
	/// Static, so it is shared by all instances and never written by `GetObjectData`.
	/// </summary>
	public static int incentiveAwardsCount = 3;

	public ComplexityResult(ComplexityLevelTypes _type)
	{
		type = _type;
		result = LevelResult.None;
		award = 0;
		incentiveAwardsCounter = 0;
	}

	#region Serialization
	/// <summary>
	/// Long keys are detected by `type`; otherwise the short keys `t`, `r`, `a` and `iac` are read.
	/// </summary>
	public ComplexityResult(SerializationInfo info, StreamingContext context)
	{
		if (info.Contains("type"))
		{
			type = (ComplexityLevelTypes)info.GetInt32("type");
			result = (LevelResult)info.GetInt32("result");
			award = info.GetInt32("award");
			incentiveAwardsCounter = info.GetInt32("incentiveAwardsCounter");
		}
		else
		{
			type = (ComplexityLevelTypes)info.GetInt32("t");
			result = (LevelResult)info.GetInt32("r");
			award = info.GetInt32("a");
			incentiveAwardsCounter = info.GetInt32("iac");
		}
	}
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("t", (int) type);
		info.AddValue("r", (int) result);
		info.AddValue("a", award);
		info.AddValue("iac", incentiveAwardsCounter);
	}
	#endregion
}
