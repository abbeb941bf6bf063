using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player first opens the shop.
/// </summary>
[System.Serializable]
class FirstShopTutorial : BaseTutorial
{
	public FirstShopTutorial()
	: base(TutorialType.FirstShop)
	{
	}

	// De-serialization Ctor.
	public FirstShopTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.OpenShop, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.OpenShop, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
