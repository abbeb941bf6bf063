/*
 * A serializable snapshot of a placed tower: type, level, health, experience, position, prefab
 * name, extra parameters and the commander's id. It can be built from a live tower or copied from
 * another snapshot. Through ISerializable it always writes short keys, and when reading it accepts
 * either the long field-name layout or the short one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class SavedTower: 
	ISerializable
{
	public UpgradeTypes type;
	public UpgradeLevels level;
	public float health;
	public float experience;
	public float reachedExperience;
	public SerializableVector3 position;
	public string prefabName;
	public Dictionary<AdditUpgradeParameters,AdditTowerParameterDescriptor> additParameters;
	public string commanderFbId;

	public SavedTower(SerializationInfo info, StreamingContext context)
	{
		// Whether a "type" key exists picks the layout. GetObjectData writes only short keys, so
		// data written by this class is read in the else branch.
		if (info.Contains("type")) //new save
		{
			type = (UpgradeTypes)info.GetInt32 ("type");
			level = (UpgradeLevels)info.GetInt32 ("level");
			health = info.GetSingle ("health");
			experience = info.GetSingle ("experience");
			reachedExperience = info.GetSingle ("reachedExperience");
			position = (SerializableVector3)info.GetValue("position", typeof(SerializableVector3));
			prefabName = info.GetString ("prefabName");
			commanderFbId = info.GetString ("commanderFbId");
			
			int count = info.GetInt32 ("additParameters.count");
			additParameters = new Dictionary<AdditUpgradeParameters, AdditTowerParameterDescriptor>();
			for (int i=0;i<count;i++)
			{
				// Entry keys are spelled "additParamaters" while the count key is
				// "additParameters"; each must match the stored name exactly to load.
				AdditUpgradeParameters key = (AdditUpgradeParameters) info.GetInt32("additParamaters["+i+"].Key");
				AdditTowerParameterDescriptor value = (AdditTowerParameterDescriptor)info.GetValue("additParamaters["+i+"].Value", typeof(AdditTowerParameterDescriptor));
				additParameters.Add(key, value);
			}
		}
		else //old save
		{
			type = (UpgradeTypes)info.GetInt32 ("t");
			level = (UpgradeLevels)info.GetInt32 ("l");
			health = info.GetSingle ("h");
			experience = info.GetSingle ("e");
			reachedExperience = info.GetSingle ("re");
			position = (SerializableVector3)info.GetValue("p", typeof(SerializableVector3));
			prefabName = info.GetString ("pn");
			commanderFbId = info.GetString ("cfi");
			
			// apc holds the entry count. Entry i stores its enum key as an int under "ap"+i and
			// its value under "ap"+i+"v", for example ap0 and ap0v.
			int count = info.GetInt32 ("apc");
			additParameters = new Dictionary<AdditUpgradeParameters, AdditTowerParameterDescriptor>();
			for (int i=0;i<count;i++)
			{
				AdditUpgradeParameters key = (AdditUpgradeParameters) info.GetInt32("ap"+i);
				AdditTowerParameterDescriptor value = (AdditTowerParameterDescriptor)info.GetValue("ap"+i+"v", typeof(AdditTowerParameterDescriptor));
				additParameters.Add(key, value);
			}
		}
	}

	public SavedTower(BaseTower tower)
	{
		this.type = tower.type;
		this.level = tower.level;
		this.health = tower.health;
		this.experience = tower.experience;
		this.reachedExperience = tower.reachedExperience;
		this.position = new SerializableVector3(tower.cachedTransform.position);
		// Unity names instantiated copies with a "(Clone)" suffix, and removing it leaves the
		// prefab's own name.
		this.prefabName = tower.name.Replace("(Clone)", string.Empty);
		// The dictionary is shared, not copied, so later changes on the tower also show in this
		// snapshot. The copy constructor below shares it the same way.
		this.additParameters = tower.additParameters;
		// The id is null when the tower has no commander.
		this.commanderFbId = tower.commander != null ? tower.commander.friend.id : null;
	}

	public SavedTower(SavedTower tower)
	{
		this.type = tower.type;
		this.level = tower.level;
		this.health = tower.health;
		this.experience = tower.experience;
		this.reachedExperience = tower.reachedExperience;
		this.position = tower.position;
		this.prefabName = tower.prefabName;
		this.additParameters = tower.additParameters;
		this.commanderFbId = tower.commanderFbId;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("t", (int)type);
		info.AddValue("l", (int)level);
		info.AddValue("h", health);
		info.AddValue("e", experience);
		info.AddValue("re", reachedExperience);
		info.AddValue("p", position);
		info.AddValue("pn", prefabName);
		info.AddValue("cfi", commanderFbId);
		// The count is written before the entries so the reader knows how many ap pairs to read
		// back.
		info.AddValue("apc", additParameters.Keys.Count);
		// The keys are copied to an array so they can be indexed. The reader rebuilds the
		// dictionary by key, so enumeration order doesn't matter.
		AdditUpgradeParameters[] keys = additParameters.Keys.ToArray();
		for (int i=0;i<additParameters.Count;i++)
		{
			info.AddValue("ap"+i, (int)keys[i]);
			info.AddValue("ap"+i+"v", additParameters[keys[i]]);
		}
	}
}
