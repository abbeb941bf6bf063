/*
 * Achievement that counts castle upgrades at one level type. Each UpgradeBastion event adds one to
 * the counter when the profile's enabled castle level equals the stored level type.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[System.Serializable]
class UpgradeBastionAchievement : BaseAchievement
{
	LevelTypes levelType;	

	public UpgradeBastionAchievement(AchievementTypes _type, LevelTypes _levelType, int _count, int _award)
	: base(_type, _count, _award)
	{
		levelType = _levelType;
	}


	// De-serialization Ctor.
	public UpgradeBastionAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		// Saves holding the long key levelType are read from it; otherwise the short key lt
		// written by GetObjectData is used.
		if (SerializationExtents.Contains(info, "levelType"))
		{
			levelType = (LevelTypes)info.GetInt32("levelType");
		}
		else
		{
			levelType = (LevelTypes)info.GetInt32("lt");
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);		
		info.AddValue("lt", (int)levelType);
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.UpgradeBastion, Handler);
	}

	protected override void Unsubscribe()
	{		
		EventDispatcher.instance.Unsubscribe(EventTypes.UpgradeBastion, Handler);
	}

	void Handler()
	{
		// The event carries no data, so the level is read from the profile after the upgrade has
		// been applied.
		if (ProfileService.instance.purchasesData.enabledCastleLevel == levelType)
		{
			UpdateCounter(1);
		}
	}
}
