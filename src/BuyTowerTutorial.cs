using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the player first opens the building menu on an empty place: the commander tells how to build a tower.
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
		EventDispatcher.instance.Subscribe(EventTypes.TowerSlotMenuOpened, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.TowerSlotMenuOpened, Handler);
	}

	void Handler(object obj)
	{
		Show(TutorialPersType.Commandor, "tut_buy_tower");
	}
}
