/*
 * Each LevelWasLoaded event adds one to the base achievement's count, but only when the profile's
 * current level is in the PvP world; Subscribe and Unsubscribe add and remove that one handler.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts PvP games played: a level of the PvP world loaded.
/// </summary>
[System.Serializable]
class PvpModeParticAchievement : BaseAchievement
{
	public PvpModeParticAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public PvpModeParticAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.LevelWasLoaded, Handler);
	}

	protected override void Unsubscribe()
	{
		// Removes the same handler Subscribe added, so later level loads stop counting.
		EventDispatcher.instance.Unsubscribe(EventTypes.LevelWasLoaded, Handler);
	}

	void Handler()
	{
		if (ProfileService.instance.currentLevelData.worldType == WorldTypes.PvP)
		{
			UpdateCounter(1);
		}
	}
}
