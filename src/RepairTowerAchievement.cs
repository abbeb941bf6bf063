/*
 * Each RepairTower event fired on EventDispatcher.instance reaches Handler, which passes one to
 * the base class's UpdateCounter; the goal count and award come from the constructor or, for a
 * saved profile, from the deserialization constructor.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts the player's tower repairs in a level (RepairTower).
/// </summary>
[System.Serializable]
class RepairTowerAchievement : BaseAchievement
{
	public RepairTowerAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public RepairTowerAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.RepairTower, Handler);
	}

	protected override void Unsubscribe()
	{
		// Removes the same Handler method Subscribe registered, so both methods must name the same
		// event type.
		EventDispatcher.instance.Unsubscribe(EventTypes.RepairTower, Handler);
	}

	void Handler()
	{
		UpdateCounter(1);
	}
}
