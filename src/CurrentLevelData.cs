/*
 * Running state of one level attempt: world and level, lives, money and counters, hero towers,
 * slot bonuses and start time. The setters on lives, money, killed and built fire change events,
 * and the money setter also records spending. One constructor starts a level from its descriptor,
 * one copies another instance, and one restores from serialized data under long or short keys.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class CurrentLevelData : ISerializable
{
	public WorldTypes worldType;
	public LevelTypes levelType;

	public int repairMoney { get; set; }

	public int _lives;
	public int lives
	{
		get { return _lives; }
		set
		{
			_lives = value;
			EventDispatcher.instance.FireEvent(EventTypes.LivesCountChanged);
		}
	}

	public int _money;
	/// <summary>
	/// Lowering money counts the difference as spent and plays the spend sound; raising it counts
	/// nothing. From 100 set to 70, subMoney = 30 and spent rises by 30. From 70 set to 120,
	/// subMoney = -50 and spent is unchanged. The money event fires either way.
	/// </summary>
	public int money
	{
		get { return _money; }
		set
		{
			int subMoney = _money - value;
			_money = value;
			if (subMoney > 0)
			{
				spent += subMoney;
				GameService.instance.soundManager.PlaySound(SoundNames.SpendSilver);
			}
			EventDispatcher.instance.FireEvent(EventTypes.LevelMoneyCountChanged);
		}
	}

	public int _killed;
	public int killed
	{
		get { return _killed; }
		set
		{
			_killed = value;
			EventDispatcher.instance.FireEvent(EventTypes.KilledCountChanged);
		}
	}

	public int _built;
	public int built
	{
		get { return _built; }
		set
		{
			_built = value;
			EventDispatcher.instance.FireEvent(EventTypes.BuiltCountChanged);
		}
	}

	public int _spent;
	public int spent
	{
		get { return _spent; }
		set
		{
			_spent = value;
		}
	}

	public int _award;
	public int award
	{
		get { return _award; }
		set { _award = value; }
	}

	/// <summary>
	/// Sum of killed, built and spent plus the money left. Killed 10, built 3, spent 200 and money
	/// 50 give 263.
	/// </summary>
	public int score
	{
		get { return killed + built + spent + money; }
	}

	public bool _finished;
	public bool finished
	{
		get { return _finished; }
		set { _finished = value; }
	}

	public ComplexityLevelTypes complexityType;
	public LevelResult levelResult;
	public List<BaseTowerDefinition> levelHeroes = new List<BaseTowerDefinition>();

	public bool infinityWave = false;

	/// <summary>
	/// DateTime.Now ticks at level start, counted in 100-nanosecond units of local time.
	/// </summary>
	public long startTime = 0;
	
	/// <summary>
	/// Fires the lives and money events without changing any value, so listeners refresh to the
	/// current numbers.
	/// </summary>
	public void GenerateEvents()
	{
		EventDispatcher.instance.FireEvent(EventTypes.LivesCountChanged);
		EventDispatcher.instance.FireEvent(EventTypes.LevelMoneyCountChanged);
	}

	public LevelSlotBonusesData curLevelSlotBonuses = new LevelSlotBonusesData();

	public CurrentLevelData(WorldTypes wt, LevelTypes lt)
	{
		worldType = wt;
		levelType = lt;

		startTime = DateTime.Now.Ticks;

		WorldDescriptor worldDescriptor = GameService.instance.worldDescriptorCollection.GetWorldDescriptor(worldType);
		MissionDescriptor levelDescriptor = worldDescriptor.GetLevelDescriptor(levelType);
		// Both go through their setters, so the events fire. Money starts from 0, so subMoney is 0
		// minus moneyStart. For a positive start that is negative, and nothing is added to spent.
		lives = levelDescriptor.livesCount;
		money = levelDescriptor.moneyStart;

		levelHeroes = new List<BaseTowerDefinition>();
		// Each hero is added as a new BaseTowerDefinition built from the profile's one, not as the
		// profile's object itself.
		foreach (BaseTowerDefinition td in ProfileService.instance.commonData.heroTowers)
		{
			levelHeroes.Add(new BaseTowerDefinition(td));
		}
	}

	/// <summary>
	/// Writes into the backing fields directly, so no events fire and the money setter never adds
	/// to spent.
	/// </summary>
	public CurrentLevelData(CurrentLevelData crd)
	{
		worldType = crd.worldType;
		levelType = crd.levelType;
		_lives = crd.lives;
		_money = crd.money;
		_killed = crd.killed;
		_built = crd.built;
		_spent = crd.spent;
		_finished = crd.finished;
		_award = crd.award;
		complexityType = crd.complexityType;
		levelResult = crd.levelResult;
		infinityWave = crd.infinityWave;

		levelHeroes = new List<BaseTowerDefinition>();

		startTime = crd.startTime;

		for (int i = 0; i < crd.levelHeroes.Count; i++)
		{
			levelHeroes.Add(new BaseTowerDefinition(crd.levelHeroes[i]));
		}

		curLevelSlotBonuses = crd.curLevelSlotBonuses;
	}

	public void InitLevelBonus(SlotMachineItemTypes type)
	{
		curLevelSlotBonuses.Add(type);
	}

	#region ISerializable members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("wt", (int)worldType);
		info.AddValue("lt", (int)levelType);
		info.AddValue("_l", _lives);
		info.AddValue("_m", _money);
		info.AddValue("_k", _killed);
		info.AddValue("_b", _built);
		info.AddValue("_s", _spent);
		info.AddValue("_f", _finished);
		info.AddValue("_a", _award);
		info.AddValue("ct", (int)complexityType);
		info.AddValue("lr", (int)levelResult);
		// Heroes are written as a count under "lhc", then "lh0" onward. The reader fetches exactly
		// that many entries.
		info.AddValue("lhc", levelHeroes.Count);
		for (int i = 0; i < levelHeroes.Count; i++)
		{
			info.AddValue("lh" + i, levelHeroes[i]);
		}
		info.AddValue("iw", infinityWave);
		info.AddValue("rm", repairMoney);

		info.AddValue("st", startTime);
		info.AddValue("clsb", curLevelSlotBonuses);

	}

	public CurrentLevelData(SerializationInfo info, StreamingContext context)
	{
		// If "worldType" is present, the long key names are read; otherwise the short keys written
		// by GetObjectData. Every value goes to a backing field, so loading fires no events.
		if (info.Contains("worldType"))
		{
			worldType = (WorldTypes)info.GetInt32("worldType");
			levelType = (LevelTypes)info.GetInt32("levelType");
			_lives = info.GetInt32("_lives");
			_money = info.GetInt32("_money");
			_killed = info.GetInt32("_killed");
			_built = info.GetInt32("_built");
			_spent = info.GetInt32("_spent");
			_finished = info.GetBoolean("_finished");
			_award = info.GetInt32("_award");
			complexityType = (ComplexityLevelTypes)info.GetInt32("complexityType");
			int levelHeroesCount = info.GetInt32("levelHeroes.count");
			levelHeroes = new List<BaseTowerDefinition>();
			for (int i = 0; i < levelHeroesCount; i++)
			{
				levelHeroes.Add((BaseTowerDefinition)info.GetValue("levelHeroes[" + i + "]", typeof(BaseTowerDefinition)));
			}
			infinityWave = info.GetBoolean("infinityWave");
			repairMoney = info.GetInt32("repairMoney");

			startTime = info.GetInt64("startTime");
			curLevelSlotBonuses = (LevelSlotBonusesData)info.GetValue("curLevelSlotBonuses", typeof(LevelSlotBonusesData));
		}
		else
		{
			worldType = (WorldTypes)info.GetInt32("wt");
			levelType = (LevelTypes)info.GetInt32("lt");
			_lives = info.GetInt32("_l");
			_money = info.GetInt32("_m");
			_killed = info.GetInt32("_k");
			_built = info.GetInt32("_b");
			_spent = info.GetInt32("_s");
			_finished = info.GetBoolean("_f");
			_award = info.GetInt32("_a");
			complexityType = (ComplexityLevelTypes)info.GetInt32("ct");
			// Saves made before the result was written have none.
			if (info.Contains("lr"))
				levelResult = (LevelResult)info.GetInt32("lr");
			int lhc = info.GetInt32("lhc");
			levelHeroes = new List<BaseTowerDefinition>();
			for (int i = 0; i < lhc; i++)
			{
				levelHeroes.Add((BaseTowerDefinition)info.GetValue("lh" + i, typeof(BaseTowerDefinition)));
			}
			infinityWave = info.GetBoolean("iw");
			repairMoney = info.GetInt32("rm");

			startTime = info.GetInt64("st");
			curLevelSlotBonuses = (LevelSlotBonusesData)info.GetValue("clsb", typeof(LevelSlotBonusesData));
		}
	}

	#endregion
}
