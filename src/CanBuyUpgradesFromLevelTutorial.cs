using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player buys an upgrade in the shop.
/// </summary>
[System.Serializable]
class CanBuyUpgradesFromLevelTutorial : BaseTutorial
{
	public CanBuyUpgradesFromLevelTutorial()
	: base(TutorialType.CanBuyUpgradesFromLevel)
	{
	}

	// De-serialization Ctor.
	public CanBuyUpgradesFromLevelTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.BuyUpgrade, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.BuyUpgrade, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
