/*
 * Each Spin event fired on EventDispatcher.instance reaches Handler, which passes one to the base
 * class's UpdateCounter; goal and award come from the constructor or from a saved profile.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts spins of the slot machine.
/// </summary>
[System.Serializable]
class SpinAchievement : BaseAchievement
{
	public SpinAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public SpinAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.Spin, Handler);
	}

	protected override void Unsubscribe()
	{
		// Must name the same event and Handler that Subscribe registered.
		EventDispatcher.instance.Unsubscribe(EventTypes.Spin, Handler);
	}

	void Handler()
	{
		UpdateCounter(1);
	}
}
