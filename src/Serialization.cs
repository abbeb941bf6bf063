/*
 * Holds the profile's save-data containers: achievements, tutorials, free-reward timestamps and
 * flags, tournament state, and slot-machine bonuses for one level. Each class implements
 * ISerializable by hand. Its deserialization constructor accepts two key layouts. It checks for
 * one long marker key such as "achievements.count" through the Contains extension below, and
 * otherwise reads short keys such as "ac" and "a0". GetObjectData writes only the short layout, so
 * a save that is loaded and written again always ends up in short form. LevelSlotBonusesData also
 * pushes slot results into ProfileService's current level money and lives, and exposes per-level
 * flags and counters derived from the bonus counts it keeps.
 */
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ExitGames.Client.Photon;

/// <summary>
/// SerializationInfo.GetValue and the typed getters throw SerializationException for a missing
/// name, so the constructors below need this probe to pick a key layout without catching
/// exceptions.
/// </summary>
public static class SerializationExtents {
	static public bool Contains(this SerializationInfo info, System.String name) {
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		// Walks every stored entry in turn, so a lookup costs time linear in the entry count; the
		// match on name is ordinal and case-sensitive.
		while (enumerator.MoveNext()) {
			if (enumerator.Name == name) {
				return true;
			}
		}
		return false;
	}
}

[System.Serializable]
public class AchievementsData : ISerializable {
	/// <summary>
	/// Entry order matters only for serialization, where an entry's index becomes part of its key
	/// ("a0", "a1", ...).
	/// </summary>
	public List<BaseAchievement> achievements;

	/// <summary>
	/// Builds the full catalog for a new profile, one entry per AchievementTypes value listed; the
	/// numeric arguments are passed unchanged to each achievement class's constructor.
	/// </summary>
	public AchievementsData() {
		
		achievements = new List<BaseAchievement>{
			// achievements
			new UpgradeLevelTowersAchievement(AchievementTypes.UpgradeBattleTower, 1, 5),
			
			new RepairTowerAchievement(AchievementTypes.RepairTower, 1, 5),
			new RepairTowerAchievement(AchievementTypes.Repair3Towers, 3, 10),
			new RepairTowerAchievement(AchievementTypes.Repair10Towers, 10, 40),
			
			new SpinAchievement(AchievementTypes.TrySlots, 1, 5),
			
			new BuyMinUpgradesForAllTowersAchievement(AchievementTypes.AllTowersUpgrade, 1, 5),
			
			new BuyAllMaxUpgradesForTowerAchievement(AchievementTypes.MaxAcidUpgrade, 1, 50, UpgradeTypes.PoisonTower, false),
			new BuyAllMaxUpgradesForTowerAchievement(AchievementTypes.MaxFireUpgrade, 1, 50, UpgradeTypes.FireTower, false),
			new BuyAllMaxUpgradesForTowerAchievement(AchievementTypes.MaxTeslaUpgrade, 1, 50, UpgradeTypes.ElectricTower, false),
			new BuyAllMaxUpgradesForTowerAchievement(AchievementTypes.MaxRocketUpgrade, 1, 50, UpgradeTypes.BulletsTower, false),
			
			new UseTechnologyAchievement(AchievementTypes.UseBonus, BonusTypes.Any, 1, 50),
			
			new UseTechnologyAchievement(AchievementTypes.Use1Freezing, BonusTypes.Freezing, 1, 5),
			new UseTechnologyAchievement(AchievementTypes.Use5Freezings, BonusTypes.Freezing, 5, 10),
			new UseTechnologyAchievement(AchievementTypes.Use10Freezings, BonusTypes.Freezing, 10, 30),
			new UseTechnologyAchievement(AchievementTypes.Use100Freezings, BonusTypes.Freezing, 100, 50),
			new UpgradeTechnologyAchievement(AchievementTypes.UpgradeFreezing, BonusTypes.Freezing, LevelTypes.Level_2, 1, 15),
			new UpgradeTechnologyAchievement(AchievementTypes.FullFreezingUpgrade, BonusTypes.Freezing, LevelTypes.Level_4, 1, 150),
			
			new UseTechnologyAchievement(AchievementTypes.Use1Autorepair, BonusTypes.Repair, 1, 5),
			new UseTechnologyAchievement(AchievementTypes.Use5Autorepairs, BonusTypes.Repair, 5, 10),
			new UseTechnologyAchievement(AchievementTypes.Use10Autorepairs, BonusTypes.Repair, 10, 30),
			new UseTechnologyAchievement(AchievementTypes.Use100Autorepairs, BonusTypes.Repair, 100, 50),
			new UpgradeTechnologyAchievement(AchievementTypes.UpgradeAutorepair, BonusTypes.Repair, LevelTypes.Level_2, 1, 15),
			new UpgradeTechnologyAchievement(AchievementTypes.FullAutorepairUpgrade, BonusTypes.Repair, LevelTypes.Level_4, 1, 150),
			
			new UseTechnologyAchievement(AchievementTypes.Use1Firestorm, BonusTypes.FireStorm, 1, 5),
			new UseTechnologyAchievement(AchievementTypes.Use5Firestorms, BonusTypes.FireStorm, 5, 10),
			new UseTechnologyAchievement(AchievementTypes.Use10Firestorms, BonusTypes.FireStorm, 10, 30),
			new UseTechnologyAchievement(AchievementTypes.Use100Firestorms, BonusTypes.FireStorm, 100, 50),
			new UpgradeTechnologyAchievement(AchievementTypes.UpgradeFirestorm, BonusTypes.FireStorm, LevelTypes.Level_2, 1, 15),
			new UpgradeTechnologyAchievement(AchievementTypes.FullFirestormUpgrade, BonusTypes.FireStorm, LevelTypes.Level_4, 1, 150),
			
			new UseTechnologyAchievement(AchievementTypes.Use1Epidemic, BonusTypes.Epidemic, 1, 5),
			new UseTechnologyAchievement(AchievementTypes.Use5Epidemics, BonusTypes.Epidemic, 5, 10),
			new UseTechnologyAchievement(AchievementTypes.Use10Epidemics, BonusTypes.Epidemic, 10, 30),
			new UseTechnologyAchievement(AchievementTypes.Use100Epidemics, BonusTypes.Epidemic, 100, 50),
			new UpgradeTechnologyAchievement(AchievementTypes.UpgradeEpidemic, BonusTypes.Epidemic, LevelTypes.Level_2, 1, 15),
			new UpgradeTechnologyAchievement(AchievementTypes.FullEpidemicUpgrade, BonusTypes.Epidemic, LevelTypes.Level_4, 1, 150),
			
			new UpgradeFriendAchievement(AchievementTypes.UpgradeCommander, 1, 10),
			new UpgradeFriendAchievement(AchievementTypes.Upgrade5Commanders, 5, 200),
			new UpgradeFriendAchievement(AchievementTypes.Upgrade20Commanders, 20, 500),
			
			new UpgradeBastionAchievement(AchievementTypes.UpgradeBastion, LevelTypes.Level_2, 1, 10),
			new UpgradeBastionAchievement(AchievementTypes.FullBastionUpgrade, LevelTypes.Level_4, 1, 50),
			
			new KillAttackersAchievement(AchievementTypes.Kill50Zombies, 50, 5),
			new KillAttackersAchievement(AchievementTypes.Kill150Zombies, 150, 10),
			new KillAttackersAchievement(AchievementTypes.Kill500Zombies, 500, 30),
			new KillAttackersAchievement(AchievementTypes.Kill1000Zombies, 1000, 50),
			new KillAttackersAchievement(AchievementTypes.Kill5000Zombies, 5000, 80),
			new KillAttackersAchievement(AchievementTypes.Kill10000Zombies, 10000, 100),
			new KillAttackersAchievement(AchievementTypes.Kill20000Zombies, 20000, 200),
			new KillAttackersAchievement(AchievementTypes.Kill100000Zombies, 100000, 500),
			
			new CompleteMissionsAchievement(AchievementTypes.Complete10Levels, ComplexityLevelTypes.Easy, 10, 5),
			new CompleteMissionsAchievement(AchievementTypes.Complete20Levels, ComplexityLevelTypes.Easy, 20, 10),
			new CompleteMissionsAchievement(AchievementTypes.Complete50Levels, ComplexityLevelTypes.Easy, 50, 30),
			new CompleteMissionsAchievement(AchievementTypes.Silver10Levels, ComplexityLevelTypes.Middle, 10, 5),
			new CompleteMissionsAchievement(AchievementTypes.Silver20Levels, ComplexityLevelTypes.Middle, 20, 20),
			new CompleteMissionsAchievement(AchievementTypes.Silver50Levels, ComplexityLevelTypes.Middle, 50, 50),
			new CompleteMissionsAchievement(AchievementTypes.Gold10Levels, ComplexityLevelTypes.Hard, 10, 15),
			new CompleteMissionsAchievement(AchievementTypes.Gold20Levels, ComplexityLevelTypes.Hard, 20, 40),
			new CompleteMissionsAchievement(AchievementTypes.Gold50Levels, ComplexityLevelTypes.Hard, 50, 100),
			
			new TournParticAchievement(AchievementTypes.Tournament, 1, 5),
			new TournResultAchievement(AchievementTypes.TournamentBronze1, TournamentLeague.BRONZE, 3, 1, 20),
			new TournResultAchievement(AchievementTypes.TournamentBronze2, TournamentLeague.BRONZE, 2, 1, 80),
			new TournResultAchievement(AchievementTypes.TournamentBronze3, TournamentLeague.BRONZE, 1, 1, 200),
			new TournResultAchievement(AchievementTypes.TournamentSilver1, TournamentLeague.SILVER, 3, 1, 40),
			new TournResultAchievement(AchievementTypes.TournamentSilver2, TournamentLeague.SILVER, 2, 1, 100),
			new TournResultAchievement(AchievementTypes.TournamentSilver3, TournamentLeague.SILVER, 1, 1, 300),
			new TournResultAchievement(AchievementTypes.TournamentGold1, TournamentLeague.GOLD, 3, 1, 50),
			new TournResultAchievement(AchievementTypes.TournamentGold2, TournamentLeague.GOLD, 2, 1, 200),
			new TournResultAchievement(AchievementTypes.TournamentGold3, TournamentLeague.GOLD, 1, 1, 500),
			
			new NetworkModeWinAchievement(AchievementTypes.Complete5Coop, NetworkGameTypes.Cooperation, 5, 10),
			new NetworkModeWinAchievement(AchievementTypes.Complete10Coop, NetworkGameTypes.Cooperation, 10, 20),
			new NetworkModeWinAchievement(AchievementTypes.Complete30Coop, NetworkGameTypes.Cooperation, 30, 50),
			new PvpModeParticAchievement(AchievementTypes.Pvp, 1, 5),
			new NetworkModeWinAchievement(AchievementTypes.Complete5Pvp, NetworkGameTypes.PvP, 5, 5),
			new NetworkModeWinAchievement(AchievementTypes.Complete15Pvp, NetworkGameTypes.PvP, 15, 20),
			new NetworkModeWinAchievement(AchievementTypes.Complete50Pvp, NetworkGameTypes.PvP, 50, 70),
			new NetworkModeWinAchievement(AchievementTypes.Complete100Pvp, NetworkGameTypes.PvP, 100, 150),
			
		};
	}

	/// <summary>
	/// Rebuilds the list only from what the save holds, not from the catalog in the parameterless
	/// constructor, so an achievement type absent from the save is absent from the list and
	/// GetAchievementData throws for it.
	/// </summary>
	public AchievementsData (SerializationInfo info, StreamingContext context) {
		if (info.Contains ("achievements.count")) {
	        int achievementsCount = info.GetInt32("achievements.count");
				achievements = new List<BaseAchievement>();
	        for (int i = 0; i < achievementsCount; ++i) {
	            // Long layout keys look like "achievements[0]", "achievements[1]", up to count -
	            // 1; each value comes back as object and is cast to BaseAchievement.
	            achievements.Add((BaseAchievement)info.GetValue("achievements[" + i.ToString() + "]", typeof(BaseAchievement)));
			}
		} else {
	        // Reached whenever the long marker is missing; if "ac" is missing too, GetInt32 throws
	        // SerializationException and the object is not created.
	        int achievementsCount = info.GetInt32("ac");
				achievements = new List<BaseAchievement>();
				for (int i = 0; i < achievementsCount; ++i) {
				achievements.Add((BaseAchievement)info.GetValue("a"+i, typeof(BaseAchievement)));
			}
		}

    }

    /// <summary>
    /// Calls Reinit on each achievement in list order; an exception from one stops the loop, so
    /// later entries are skipped. TutorialData.Reinit differs here because it swallows such
    /// exceptions.
    /// </summary>
    public void Reinit() {
    	foreach(var a in achievements)
			a.Reinit();
    }

    public BaseAchievement GetAchievementData(AchievementTypes type) {
		// First returns the earliest match and throws InvalidOperationException when no
		// achievement has the requested type.
		return achievements.AsEnumerable ().First (a => a.type == type);
	}

	/// <summary>
	/// Writes the count before the items, and the reader expects keys "a0" through "a{count-1}"
	/// without gaps, which this loop always produces.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context) {
		info.AddValue ("ac", achievements.Count);
		for (int i=0 ; i < achievements.Count ; ++i) {
			info.AddValue ("a"+i, achievements[i]);
		}
	}
}

[System.Serializable]
public class TutorialData: ISerializable {
	
		
    /// <summary>
    /// The field initializer runs before either constructor body, so the deserialization
    /// constructor also builds this default list, then replaces it with the stored one.
    /// </summary>
    public List<BaseTutorial> tutorials =  new List<BaseTutorial>{
    	// tutorial
    	new BuyTowerTutorial(),
    	new ClickPlayTutorial(),
    	new FastModeTutorial(),
    	new RepairTowerTutorial(),
    	new FirstShopTutorial(),
    	new CanBuyUpgradesFromLevelTutorial(),
    	new UpgradeTowerTutorial(),
    	new SaveTowerTutorial(),
    	new BuySavedTowerTutorial(),
    	new BeetweenLevelsTutorial(),
    	new FriendTutorial(),
    	new SlotMachineTutorial(),
    	new BonusTutorial()
    };
	
	/// <summary>
	/// Relies entirely on the field initializer for the default tutorial list.
	/// </summary>
	public TutorialData() {
	}

	/// <summary>
	/// Uses the same two-layout scheme as AchievementsData: "tutorials.count" with "tutorials[i]"
	/// keys, otherwise "tc" with "t{i}".
	/// </summary>
	public TutorialData (SerializationInfo info, StreamingContext context) {
		if (info.Contains ("tutorials.count")) {
			int tutorialsCount = info.GetInt32 ("tutorials.count");
			tutorials = new List<BaseTutorial> ();
			for (int i = 0; i < tutorialsCount; ++i) {
				tutorials.Add ((BaseTutorial)info.GetValue ("tutorials[" + i.ToString () + "]", typeof(BaseTutorial)));
			}
		} else {
			int tutorialsCount = info.GetInt32 ("tc");
			tutorials = new List<BaseTutorial> ();
			for (int i = 0; i < tutorialsCount; ++i) {
				tutorials.Add ((BaseTutorial)info.GetValue ("t" + i, typeof(BaseTutorial)));
			}
		}
    }
    /// <summary>
    /// Each tutorial's Reinit is wrapped on its own, so an exception from one is discarded and the
    /// remaining tutorials are still reinitialised.
    /// </summary>
    public void Reinit() {
    	foreach(var a in tutorials) {
		try {
			a.Reinit ();
		} catch {
		}
    	}
    }
	public bool CheckTutorial(TutorialType type) {
		// Returns the completed flag of the first tutorial with that type; First throws if the
		// loaded list has no such tutorial.
		return tutorials.AsEnumerable ().First (a => a.type == type).completed;
	}
	/// <summary>
	/// Count goes under "tc" and items under "t0".."t{count-1}", the short layout the constructor's
	/// else branch reads.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue ("tc", tutorials.Count);
		for (int i = 0; i < tutorials.Count; ++i) {
			info.AddValue ("t" + i, tutorials [i]);
		}
	}
}

/// <summary>
/// Keeps timestamps of the last reward claims as raw long values alongside one-off flags; the unit
/// of the timestamps is set by callers and not fixed here.
/// </summary>
[System.Serializable]
public class FreeStarsData : ISerializable
{
	public long lastGoldVideoTime;
	public long lastInviteFriendTime;
	public bool byFacebook;
	public long lastSilverVideoTime;
	public long lastLivesVideoTime;
	// The bank's once-only rewards for a tweet, a tell-a-friend mail and a news subscription.
	public bool byTwitter;
	public bool byFriend;
	public bool bySubscribe;
	
	public FreeStarsData() {
	}
	public FreeStarsData (SerializationInfo info, StreamingContext context) {
		// The long layout carries only five fields, so when it is read, byTwitter, byFriend and
		// bySubscribe keep their default false.
		if (info.Contains ("lastGoldVideoTime")) {
			lastGoldVideoTime = info.GetInt64 ("lastGoldVideoTime");
			lastInviteFriendTime = info.GetInt64 ("lastInviteFriendTime");
			byFacebook = info.GetBoolean ("byFacebook");
			lastSilverVideoTime = info.GetInt64 ("lastSilverVideoTime");
			lastLivesVideoTime = info.GetInt64 ("lastLivesVideoTime");
		} else {
						// Short layout; each key must exist or the getter throws
						// SerializationException.
						lastGoldVideoTime = info.GetInt64("lgvt");
						lastInviteFriendTime = info.GetInt64("lift");
						byFacebook = info.GetBoolean("bf");
						lastSilverVideoTime = info.GetInt64("lsvt");
						lastLivesVideoTime = info.GetInt64("llvt");
						// Saves from before the once-only rewards lack these keys.
						if (info.Contains("btw")) {
							// Only "btw" is probed, so a save that has it must also have "bfr" and
							// "bsu", which GetObjectData always writes together.
							byTwitter = info.GetBoolean("btw");
							byFriend = info.GetBoolean("bfr");
							bySubscribe = info.GetBoolean("bsu");
						}
				}
		
    }
	/// <summary>
	/// Always writes all eight short keys, so a re-saved object takes the inner "btw" branch on its
	/// next load.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context) {
		info.AddValue ("lgvt", lastGoldVideoTime);
		info.AddValue ("lift", lastInviteFriendTime);
		info.AddValue ("bf", byFacebook);
		info.AddValue ("lsvt", lastSilverVideoTime);
		info.AddValue ("llvt", lastLivesVideoTime);
		info.AddValue ("btw", byTwitter);
		info.AddValue ("bfr", byFriend);
		info.AddValue ("bsu", bySubscribe);
		
	}
	
}

[System.Serializable]
public class TournInfo : ISerializable
{
	public int bestScore;
	/// <summary>
	/// Initialised inline so both constructor branches can append loaded friends straight into an
	/// empty list.
	/// </summary>
	public List<IWFacebookUserEntity> friends = new List<IWFacebookUserEntity>();
	public bool dontShowOvertakeWindow;
	public long lastTimeTournamentDateTime;
	/// <summary>
	/// The 621 default survives only for newly created objects; both load branches overwrite it
	/// from the save.
	/// </summary>
	public int _lastTournId = 621;
	public bool showResults;
	
	public TournInfo() {
	}
	public TournInfo (SerializationInfo info, StreamingContext context) {
		// The presence of "bestScore" selects the long layout; every other long key is then read
		// without a check and must exist.
		if (info.Contains ("bestScore")) {
			bestScore = info.GetInt32 ("bestScore");
			int count = info.GetInt32 ("friends.count");
			 	for (int i = 0; i < count; ++i) {
					// Long layout friend keys look like "friends[0]"; the int index is joined into
					// the string by concatenation.
					friends.Add ((IWFacebookUserEntity)info.GetValue ("friends["+i+"]", typeof(IWFacebookUserEntity)));
				}
			dontShowOvertakeWindow = info.GetBoolean ("dontShowOvertakeWindow");
			lastTimeTournamentDateTime = info.GetInt64 ("lastTimeTournamentDateTime");
			_lastTournId = info.GetInt32 ("_lastTournId");
			showResults = info.GetBoolean("showResults");
		} else {
			 bestScore = info.GetInt32 ("bs");
			 int count = info.GetInt32 ("fc");
			 	for (int i = 0; i < count; ++i) {
					// Short layout friend keys are "f0".."f{fc-1}", matching what GetObjectData
					// writes.
					friends.Add ((IWFacebookUserEntity)info.GetValue ("f" + i, typeof(IWFacebookUserEntity)));
				}
			 dontShowOvertakeWindow = info.GetBoolean ("dsow");
			 lastTimeTournamentDateTime = info.GetInt64 ("lttdt");
			 _lastTournId = info.GetInt32 ("_lti");
			showResults = info.GetBoolean("sr");
		}
		
    }
	
	/// <summary>
	/// Setting the property also clears showResults, while writing _lastTournId directly does not.
	/// Deserialization writes the field, so a loaded showResults value is kept as saved.
	/// </summary>
	public int lastTournId {
		get{return _lastTournId;}
		set{_lastTournId = value; showResults = false;}
	}
	
	/// <summary>
	/// Short keys only; "fc" must precede the friend entries in meaning because the reader loops up
	/// to that count.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context) {
		info.AddValue ("bs", bestScore);
		info.AddValue ("fc", friends.Count);
		for (int i = 0; i < friends.Count; ++i) {
			info.AddValue ("f" + i, friends [i]);
		}
		
		info.AddValue ("dsow", dontShowOvertakeWindow);
		info.AddValue ("lttdt", lastTimeTournamentDateTime);
		
		info.AddValue ("_lti", _lastTournId);
		
		info.AddValue ("sr", showResults);
	}
}

[System.Serializable]
public class LevelSlotBonusesData : ISerializable
{
	/// <summary>
	/// Current per-level count for each slot item won; the counter setters below spend it one step
	/// at a time.
	/// </summary>
	Dictionary<SlotMachineItemTypes, int> bonuses = new Dictionary<SlotMachineItemTypes, int>();
	/// <summary>
	/// Counts as won, which the counter setters never decrement; RestartLevel copies them back into
	/// bonuses.
	/// </summary>
	Dictionary<SlotMachineItemTypes, int> startBonuses = new Dictionary<SlotMachineItemTypes, int>();
	
	public LevelSlotBonusesData() {
	}
	
	public LevelSlotBonusesData (SerializationInfo info, StreamingContext context) {
		if (info.Contains ("bonuses.count")) {
			int count = info.GetInt32("bonuses.count");
			bonuses = new Dictionary<SlotMachineItemTypes, int>();
			for (int i = 0; i < count; ++i) {
				// Item types are stored as int and cast back without validation, so an int with no
				// matching enum member still becomes a key.
				SlotMachineItemTypes key = (SlotMachineItemTypes)info.GetInt32("bonuses["+i+"].Key");
				int value = info.GetInt32("bonuses["+i+"].Value");
				// Dictionary.Add throws ArgumentException if the same type was stored twice.
				bonuses.Add(key, value);
			}
			
			int startBonusesCount = info.GetInt32("startBonuses.count");
			startBonuses = new Dictionary<SlotMachineItemTypes, int>();
			for (int i = 0; i < startBonusesCount; ++i) {
				SlotMachineItemTypes key = (SlotMachineItemTypes)info.GetInt32("startBonuses["+i+"].Key");
				int value = info.GetInt32("startBonuses["+i+"].Value");
				startBonuses.Add(key, value);
			}
		} else {
			int count = info.GetInt32("bc");
			bonuses = new Dictionary<SlotMachineItemTypes, int>();
			for (int i = 0; i < count; ++i) {
				// Short layout pairs each entry as "b{i}" for the type and "b{i}v" for its count,
				// e.g. "b0" and "b0v".
				SlotMachineItemTypes key = (SlotMachineItemTypes)info.GetInt32("b"+i);
				int value = info.GetInt32("b"+i+"v");
				bonuses.Add(key, value);
			}
			
			int startBonusesCount = info.GetInt32("sbc");
			startBonuses = new Dictionary<SlotMachineItemTypes, int>();
			for (int i = 0; i < startBonusesCount; ++i) {
				SlotMachineItemTypes key = (SlotMachineItemTypes)info.GetInt32("sb"+i);
				int value = info.GetInt32("sb"+i+"v");
				startBonuses.Add(key, value);
			}
		}

    }
		
	/// <summary>
	/// Records one more win of the type in both dictionaries. The not-found branch assumes
	/// startBonuses lacks the key whenever bonuses does, because Dictionary.Add throws on a
	/// duplicate.
	/// </summary>
	public void Add (SlotMachineItemTypes type) {
		if (!bonuses.ContainsKey(type)) {
			bonuses.Add (type, 1);
			startBonuses.Add(type, 1);
		} else {
			bonuses[type]++;
			startBonuses[type]++;
		}
		
		// Money and lives items change the current level data at once; e.g. winning Money_100
		// twice adds 200 money and leaves a count of 2. Other item types only change counts read
		// by the properties below.
		switch (type) {
					case SlotMachineItemTypes.Money_10: ProfileService.instance.currentLevelData.money += 10; break;
        			case SlotMachineItemTypes.Money_100: ProfileService.instance.currentLevelData.money += 100; break;
        			case SlotMachineItemTypes.Money_300: ProfileService.instance.currentLevelData.money += 300; break;
        			case SlotMachineItemTypes.FewLives_20: ProfileService.instance.currentLevelData.lives -= 20; break;
		    		case SlotMachineItemTypes.FewLives_40: ProfileService.instance.currentLevelData.lives -= 40; break;
		}
	}
	
	/// <summary>
	/// Restores spent charges by rebuilding bonuses from startBonuses. Money and lives effects are
	/// applied once per item type, not once per count; e.g. startBonuses {Money_100: 2} adds 100
	/// here.
	/// </summary>
	public void RestartLevel () {
		bonuses.Clear();
		
		foreach (var pair in startBonuses) {
			if (!bonuses.ContainsKey(pair.Key)) {
				bonuses.Add(pair.Key, pair.Value);
			} else {
				bonuses[pair.Key] = pair.Value;
			}
			
			switch (pair.Key) {
				case SlotMachineItemTypes.Money_10: ProfileService.instance.currentLevelData.money += 10; break;
    			case SlotMachineItemTypes.Money_100: ProfileService.instance.currentLevelData.money += 100; break;
    			case SlotMachineItemTypes.Money_300: ProfileService.instance.currentLevelData.money += 300; break;
    			case SlotMachineItemTypes.FewLives_20: ProfileService.instance.currentLevelData.lives -= 20; break;
	    		case SlotMachineItemTypes.FewLives_40: ProfileService.instance.currentLevelData.lives -= 40; break;
			}
		}
	}
		
	/// <summary>
	/// The getter returns 0 when the item was never won. The setter accepts only a value exactly
	/// one below the current count, so `additionalEpidemic--` spends one charge: a count of 3
	/// becomes 2. Setting 0 or 5 from 3 changes nothing, and setting -1 when the key is absent
	/// throws KeyNotFoundException on the indexer.
	/// </summary>
	public int additionalEpidemic {
		get {
			if (!bonuses.ContainsKey(SlotMachineItemTypes.Epidemic_1)) {
				return 0;
			}
			return bonuses[SlotMachineItemTypes.Epidemic_1];
		}
		set {
			if (value == additionalEpidemic - 1) {
				bonuses[SlotMachineItemTypes.Epidemic_1] = bonuses[SlotMachineItemTypes.Epidemic_1] - 1;
			}
		}
	}
	/// <summary>
	/// Same one-step decrement rule as additionalEpidemic, for Freezy_1.
	/// </summary>
	public int additionalFreezy {
		get {
			if (!bonuses.ContainsKey(SlotMachineItemTypes.Freezy_1)) {
				return 0;
			}
			return bonuses[SlotMachineItemTypes.Freezy_1];
		}
		set {
			if (value == additionalFreezy - 1) {
				bonuses[SlotMachineItemTypes.Freezy_1] = bonuses[SlotMachineItemTypes.Freezy_1] - 1;
			}
		}
	}
	/// <summary>
	/// Same one-step decrement rule as additionalEpidemic, for FireStorm_1.
	/// </summary>
	public int additionalFireStorm {
		get {
			if (!bonuses.ContainsKey(SlotMachineItemTypes.FireStorm_1)) {
				return 0;
			}
			return bonuses[SlotMachineItemTypes.FireStorm_1];
		}
		set {
			if (value == additionalFireStorm - 1) {
				bonuses[SlotMachineItemTypes.FireStorm_1] = bonuses[SlotMachineItemTypes.FireStorm_1] - 1;
			}
		}
	}
	/// <summary>
	/// Same one-step decrement rule as additionalEpidemic, for AutoRepair_1.
	/// </summary>
	public int additionalRepair {
		get {
			if (!bonuses.ContainsKey(SlotMachineItemTypes.AutoRepair_1)) {
				return 0;
			}
			return bonuses[SlotMachineItemTypes.AutoRepair_1];
		}
		set {
			if (value == additionalRepair - 1) {
				bonuses[SlotMachineItemTypes.AutoRepair_1] = bonuses[SlotMachineItemTypes.AutoRepair_1] - 1;
			}
		}
	}
	/// <summary>
	/// Same one-step decrement rule as additionalEpidemic, for FreeSpins_1.
	/// </summary>
	public int freeSpins {
		get {
			if (!bonuses.ContainsKey(SlotMachineItemTypes.FreeSpins_1)) {
				return 0;
			}
			return bonuses[SlotMachineItemTypes.FreeSpins_1];
		}
		set {
			if (value == freeSpins - 1) {
				bonuses[SlotMachineItemTypes.FreeSpins_1] = bonuses[SlotMachineItemTypes.FreeSpins_1] - 1;
			}
		}
	}
	
	/// <summary>
	/// This flag and the boolean flags below it are true as soon as the key is present, whatever
	/// its count, and RestartLevel keeps them for a replayed level.
	/// </summary>
	public bool zombieSlow {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.ZombieSlow_5);
		}
	}
    public bool withAllLives {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.WithAllLives_100);
		}
	}
	public bool less3Min {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.Less3Min_100);
		}
	}
	public bool withoutHeroes {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.WithoutHeroes_100);
		}
	}
	public bool moreDamage {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.MoreDamage_5);
		}
	}
	public bool maxPoisonTowers {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.MaxPoisonTowers);
		}
	}
	public bool maxTowers {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.MaxTowers);
		}
	}
	public bool winBonus {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.WinBonus_50);
		}
	}
	public bool zombieShootSpeed {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.ZombieShootSpeed_10);
		}
	}
	public bool towerCost {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.TowerCost_5);
		}
	}
	public bool withoutBonuses {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.WithoutBonuses);
		}
	}
	
	/// <summary>
	/// TowersMaxLevel_2 is checked first, so if both caps were won the result is 2; with neither,
	/// the cap is 10.
	/// </summary>
	public int towerMaxLevel {
		get {
			if (bonuses.ContainsKey(SlotMachineItemTypes.TowersMaxLevel_2)) {
				return 2;
			}
			if (bonuses.ContainsKey(SlotMachineItemTypes.TowersMaxLevel_3)) {
				return 3;
			}
			return 10;
		}
	}
	
	public bool onlyPoison {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.OnlyPoison);
		}
	}
	public bool withoutBullets {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.WithoutBullets);
		}
	}
		
	/// <summary>
	/// A multiplier for shooting speed: BadShootSpeed_5 is checked first and wins over _10 if both
	/// were won, giving 0.95; with neither it is 1.
	/// </summary>
	public float badShootSpeed {
		get {
			
			if (bonuses.ContainsKey(SlotMachineItemTypes.BadShootSpeed_5)) {
				return 0.95f;
			}
			if (bonuses.ContainsKey(SlotMachineItemTypes.BadShootSpeed_10)) {
				return 0.9f;
			}
			
			return 1f;
		}
	}
	public bool badBulletsRadius {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.BadBulletsRadius_10);
		}
	}
	public bool badPoisonRadius {
		get {
			return bonuses.ContainsKey (SlotMachineItemTypes.BadPoisonRadius_10);
		}
	}
		
	
	/// <summary>
	/// Starts from the mission's lives count; FewLives_20 is checked first, so with 100 base lives
	/// the result is 80 even if FewLives_40 was also won, and 60 with only FewLives_40.
	/// </summary>
	public int livesWithBonuses {
		get {
			int lives = GameService.instance.levelManager.missionDescriptor.livesCount;
			if (bonuses.ContainsKey(SlotMachineItemTypes.FewLives_20)) {
				return lives - 20;
			}
			if (bonuses.ContainsKey(SlotMachineItemTypes.FewLives_40)) {
				return lives - 40;
			}
			return lives;
		}
	}
	
	/// <summary>
	/// Keys.ToArray takes a snapshot that gives each entry a stable index for its "b{i}"/"b{i}v"
	/// pair; the enum is written as int, matching the cast on read. Dictionary order does not
	/// matter because the reader re-adds the pairs by key.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context) {
		info.AddValue("bc", bonuses.Keys.Count);
		var typesArray = bonuses.Keys.ToArray();
        for (int i = 0; i < bonuses.Keys.Count; i++) {
            info.AddValue("b"+i, (int)typesArray[i]);
         	info.AddValue("b"+i+"v", bonuses[typesArray[i]]);
        }
        
        info.AddValue("sbc", startBonuses.Keys.Count);
		typesArray = startBonuses.Keys.ToArray();
        for (int i = 0; i < startBonuses.Keys.Count; i++) {
            info.AddValue("sb"+i, (int)typesArray[i]);
         	info.AddValue("sb"+i+"v", startBonuses[typesArray[i]]);
        }
	}
}
