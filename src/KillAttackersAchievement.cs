using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts attackers killed by the player's side (AttackerDeath carries the unit).
/// </summary>
[System.Serializable]
class KillAttackersAchievement : BaseAchievement
{
	public KillAttackersAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public KillAttackersAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.AttackerDeath, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.AttackerDeath, Handler);
	}

	void Handler(object unit)
	{
		UpdateCounter(1);
	}
}
