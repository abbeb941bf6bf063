/*
 * Achievement that counts upgrades of one bonus to one level. UpgradeBonus events carry the
 * upgraded bonus type. The counter goes up by one only when that type matches and the profile's
 * current level for the bonus equals the stored level type.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[System.Serializable]
class UpgradeTechnologyAchievement : BaseAchievement
{
	BonusTypes bonusType = BonusTypes.Squashing;
	LevelTypes levelType;	

	public UpgradeTechnologyAchievement(AchievementTypes _type, BonusTypes _bonusType, LevelTypes _levelType, int _count, int _award)
	: base(_type, _count, _award)
	{
		bonusType = _bonusType;
		levelType = _levelType;
	}


	// De-serialization Ctor.
	public UpgradeTechnologyAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		// Saves holding the long keys bonusType and levelType are read from them; otherwise the
		// short keys bt and lt written by GetObjectData are used.
		if (SerializationExtents.Contains(info, "bonusType"))
		{
			bonusType = (BonusTypes)info.GetInt32("bonusType");
			levelType = (LevelTypes)info.GetInt32("levelType");
		}
		else
		{
			bonusType = (BonusTypes)info.GetInt32("bt");
			levelType = (LevelTypes)info.GetInt32("lt");
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);		
		info.AddValue("bt", (int)bonusType);
		info.AddValue("lt", (int)levelType);
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.UpgradeBonus, Handler);
	}

	protected override void Unsubscribe()
	{		
		EventDispatcher.instance.Unsubscribe(EventTypes.UpgradeBonus, Handler);
	}

	void Handler(object _object)
	{
		// The payload is unboxed as an int before the cast, so the event must pass the bonus type
		// as a boxed integer value.
		BonusTypes _bonusType = (BonusTypes)(int)_object;
		// Both tests are needed, because an upgrade of the right bonus to a different level must
		// not count.
		if(_bonusType == bonusType && ProfileService.instance.purchasesData.GetBonusItem(bonusType).levelType == levelType)
		{
			UpdateCounter(1);
		}
	}
}
