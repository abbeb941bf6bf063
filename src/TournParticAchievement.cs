/*
 * Each LevelWasLoaded event reaches Handler, which checks the profile's current level and passes
 * one to the base class's UpdateCounter only for tournament levels; goal and award come from a
 * constructor.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts tournament games played: a level of the Tournament world loaded.
/// </summary>
[System.Serializable]
class TournParticAchievement : BaseAchievement
{
	public TournParticAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public TournParticAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.LevelWasLoaded, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.LevelWasLoaded, Handler);
	}

	void Handler()
	{
		// LevelWasLoaded fires for every level, so the world type read from
		// ProfileService.instance decides whether this load counts.
		if (ProfileService.instance.currentLevelData.worldType == WorldTypes.Tournament)
		{
			UpdateCounter(1);
		}
	}
}
