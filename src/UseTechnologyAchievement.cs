/*
 * Achievement that counts uses of one bonus type, or of any bonus. Each UseBonus event adds one to
 * the counter when its bonus type matches.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[System.Serializable]
class UseTechnologyAchievement : BaseAchievement
{
	BonusTypes bonusType = BonusTypes.Squashing;	

	public UseTechnologyAchievement(AchievementTypes _type, BonusTypes _bonusType, int _count, int _award)
	: base(_type, _count, _award)
	{
		bonusType = _bonusType;
	}


	// De-serialization Ctor.
	public UseTechnologyAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		// Saves holding the long key bonusType are read from it; otherwise the short key bt
		// written by GetObjectData is used.
		if (SerializationExtents.Contains(info, "bonusType"))
		{
			bonusType = (BonusTypes)info.GetInt32("bonusType");
		}
		else
		{
			bonusType = (BonusTypes)info.GetInt32("bt");
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);		
		info.AddValue("bt", (int)bonusType);
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.UseBonus, Handler);
	}

	protected override void Unsubscribe()
	{		
		EventDispatcher.instance.Unsubscribe(EventTypes.UseBonus, Handler);
	}

	void Handler(object _object)
	{
		// The payload is unboxed as an int, so the event must pass the bonus type as a boxed
		// integer value.
		BonusTypes _bonusType = (BonusTypes)(int)_object;
		// A stored type of Any accepts every bonus, so each use counts whatever bonus is used.
		if(_bonusType == bonusType || bonusType == BonusTypes.Any)
		{
			UpdateCounter(1);
		}
	}
}
