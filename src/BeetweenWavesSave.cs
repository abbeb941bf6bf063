/*
 * Keeps a snapshot of a level between waves so play can resume from that point: the level's
 * running data, the wave counters and a copy of every tower. Init() reads the live state from
 * ProfileService and the level's wave manager. It also writes a second, separate copy into the
 * profile's list of such snapshots. Init(bws) and the copy constructor build a copy of another
 * snapshot. Saving writes short keys, while loading accepts either long or short key names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

[Serializable]
public class BeetweenWavesSave : ISerializable
{
	public CurrentLevelData _currentLevelData;

	public CurrentLevelData currentLevelData
	{
		get { return _currentLevelData; }
		set { _currentLevelData = value; }
	}

	/// <summary>
	/// Init() uses this index as the key that matches this snapshot to an entry in the profile's
	/// list.
	/// </summary>
	public int nextWaveIndex = 0;
	public int displayedWaveIndex = 0;

	public int currentInfiniteBlockIndex = 0;
	public int wavesFortificationLevel = 0;

	public List<SavedTower> towers = new List<SavedTower>();   

	public BeetweenWavesSave()
	{
	}

	public BeetweenWavesSave(BeetweenWavesSave bws)
	{
		Init(bws);
	}

	#region Init

	public void Init()
	{
		currentLevelData = new CurrentLevelData(ProfileService.instance.currentLevelData);
		nextWaveIndex = GameService.instance.levelManager.waveManager.waveIndex;
		displayedWaveIndex = GameService.instance.levelManager.waveManager.displayedWave;
		currentInfiniteBlockIndex = GameService.instance.levelManager.waveManager.currentInfiniteBlockIndex;
		wavesFortificationLevel = GameService.instance.levelManager.waveManager.wavesFortificationLevel;
		// A new list, so towers from an earlier Init() call are dropped rather than added to.
		towers = new List<SavedTower>();
		foreach (var i in GameService.instance.levelManager.towers)
		{
			towers.Add(new SavedTower(i));
		}

		// Only one entry per wave index is touched. An existing entry with the same nextWaveIndex
		// is overwritten; otherwise a new one is appended. The entry gets its own new level data
		// and tower list, so it shares neither object with this instance.
		var currentBeetweenWavesSave = ProfileService.instance.beetweenWavesSaves.FirstOrDefault(a => a.nextWaveIndex == nextWaveIndex);
		if (currentBeetweenWavesSave == null)
		{
			currentBeetweenWavesSave = new BeetweenWavesSave();
			ProfileService.instance.beetweenWavesSaves.Add(currentBeetweenWavesSave);
		}
		currentBeetweenWavesSave.currentLevelData = new CurrentLevelData(ProfileService.instance.currentLevelData);
		currentBeetweenWavesSave.nextWaveIndex = nextWaveIndex;
		currentBeetweenWavesSave.displayedWaveIndex = displayedWaveIndex;
		currentBeetweenWavesSave.currentInfiniteBlockIndex = currentInfiniteBlockIndex;
		currentBeetweenWavesSave.wavesFortificationLevel = wavesFortificationLevel;
		currentBeetweenWavesSave.towers = new List<SavedTower>();
		foreach (var i in GameService.instance.levelManager.towers)
		{
			currentBeetweenWavesSave.towers.Add(new SavedTower(i));
		}
	}

	public void Init(BeetweenWavesSave bws)
	{
		currentLevelData = new CurrentLevelData(bws.currentLevelData);
		nextWaveIndex = bws.nextWaveIndex;
		displayedWaveIndex = bws.displayedWaveIndex;
		currentInfiniteBlockIndex = bws.currentInfiniteBlockIndex;
		wavesFortificationLevel = bws.wavesFortificationLevel;
		towers = new List<SavedTower>();
		foreach (var i in bws.towers)
		{
			towers.Add(new SavedTower(i));
		}
	}

	#endregion

	/// <summary>
	/// Wipes the profile's between-waves data and every stored snapshot; the fields of this
	/// instance stay as they are.
	/// </summary>
	public void Clear()
	{
		ProfileService.instance.beetweenWavesData = null;
		ProfileService.instance.beetweenWavesSaves.Clear();
	}

	#region ISerializable members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("_cld", _currentLevelData);
		// The count goes before the indexed entries so the reader knows how many "t" keys to
		// fetch. Two towers give tc = 2, then t0 and t1.
		info.AddValue("tc", towers.Count);
		for (int i = 0; i < towers.Count; i++)
		{
			info.AddValue("t" + i, towers[i]);
		}
		info.AddValue("nwi", nextWaveIndex);
		info.AddValue("dwi", displayedWaveIndex);
		info.AddValue("cibi", currentInfiniteBlockIndex);
		info.AddValue("wfl", wavesFortificationLevel);
	}

	public BeetweenWavesSave(SerializationInfo info, StreamingContext context)
	{
		// The key scheme depends on whether the long name "_currentLevelData" exists; otherwise
		// the short keys written by GetObjectData are read. The towers list already exists from
		// its field initializer, so entries are appended to it.
		if (info.Contains("_currentLevelData"))
		{
			_currentLevelData = (CurrentLevelData)info.GetValue("_currentLevelData", typeof(CurrentLevelData));
			int towersCount = info.GetInt32("towers.Count");
			for (int i = 0; i < towersCount; i++)
			{
				towers.Add((SavedTower)info.GetValue("towers[" + i + "]", typeof(SavedTower)));
			}
			nextWaveIndex = info.GetInt32("nextWaveIndex");
			displayedWaveIndex = info.GetInt32("displayedWaveIndex");
			currentInfiniteBlockIndex = info.GetInt32("currentInfiniteBlockIndex");
			wavesFortificationLevel = info.GetInt32("wavesFortificationLevel");
		}
		else
		{
			_currentLevelData = (CurrentLevelData)info.GetValue("_cld", typeof(CurrentLevelData));
			int towersCount = info.GetInt32("tc");
			for (int i = 0; i < towersCount; i++)
			{
				towers.Add((SavedTower)info.GetValue("t" + i, typeof(SavedTower)));
			}
			nextWaveIndex = info.GetInt32("nwi");
			displayedWaveIndex = info.GetInt32("dwi");
			currentInfiniteBlockIndex = info.GetInt32("cibi");
			wavesFortificationLevel = info.GetInt32("wfl");
		}


	}

	#endregion
}
