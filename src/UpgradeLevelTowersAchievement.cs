/*
 * Counts the player's tower upgrades in levels for an achievement: each UpgradeTower event raised
 * while the achievement is subscribed adds one to the counter kept by BaseAchievement.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts the player's tower upgrades in a level (UpgradeTower).
/// </summary>
[System.Serializable]
class UpgradeLevelTowersAchievement : BaseAchievement
{
	public UpgradeLevelTowersAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public UpgradeLevelTowersAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.UpgradeTower, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.UpgradeTower, Handler);
	}

	void Handler()
	{
		// Adds one per event, since the handler receives no event data.
		UpdateCounter(1);
	}
}
