using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown on the first visit to the shop (the upgrades shop window opens): the woman tells what the shop sells.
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
		EventDispatcher.instance.Subscribe(EventTypes.OpenWindow, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.OpenWindow, Handler);
	}

	void Handler(object obj)
	{
		if ((WindowTypes)obj == WindowTypes.UpgradesShop)
		{
			Show(TutorialPersType.Woman, "tut_first_shop");
		}
	}
}
