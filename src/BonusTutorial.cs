using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player uses a bonus (technology) in a level.
/// </summary>
[System.Serializable]
class BonusTutorial : BaseTutorial
{
	public BonusTutorial()
	: base(TutorialType.Bonus)
	{
	}

	// De-serialization Ctor.
	public BonusTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.UseBonus, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.UseBonus, Handler);
	}

	void Handler(object bonusType)
	{
		Complete();
	}
}
