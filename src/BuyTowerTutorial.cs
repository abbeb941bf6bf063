using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player builds a tower in a level.
/// </summary>
[System.Serializable]
class BuyTowerTutorial : BaseTutorial
{
	public BuyTowerTutorial()
	: base(TutorialType.BuyTower)
	{
	}

	// De-serialization Ctor.
	public BuyTowerTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.BuiltCountChanged, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.BuiltCountChanged, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
