using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the upgrades shop opens again after the first visit, once a level has been won: the woman tells that
/// won levels open upgrades to buy.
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
		EventDispatcher.instance.Subscribe(EventTypes.OpenWindow, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.OpenWindow, Handler);
	}

	void Handler(object obj)
	{
		if ((WindowTypes)obj == WindowTypes.UpgradesShop && ProfileService.instance.tutorialData.CheckTutorial(TutorialType.FirstShop) && ProfileService.instance.commonData.completedLevels > 0)
		{
			Show(TutorialPersType.Woman, "tut_can_buy_upgrades");
		}
	}
}
