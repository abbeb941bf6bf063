/*
 * Counts commander upgrades for an achievement: while subscribed, each UpgradeFriend event adds
 * one to the counter kept by BaseAchievement.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts commander (friend) upgrades.
/// </summary>
[System.Serializable]
class UpgradeFriendAchievement : BaseAchievement
{
	public UpgradeFriendAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public UpgradeFriendAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.UpgradeFriend, Handler);
	}

	protected override void Unsubscribe()
	{
		// Removes the same Handler that Subscribe added, so later events stop counting.
		EventDispatcher.instance.Unsubscribe(EventTypes.UpgradeFriend, Handler);
	}

	void Handler()
	{
		UpdateCounter(1);
	}
}
