using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the player opens the building menu in a level that has saved towers to place (after the BuyTower step): the commander tells how to build a saved tower.
/// </summary>
[System.Serializable]
class BuySavedTowerTutorial : BaseTutorial
{
	public BuySavedTowerTutorial()
	: base(TutorialType.BuySavedTower)
	{
	}

	// De-serialization Ctor.
	public BuySavedTowerTutorial(SerializationInfo info, StreamingContext context) :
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
		if (ProfileService.instance.tutorialData.CheckTutorial(TutorialType.BuyTower) && ProfileService.instance.currentLevelData.levelHeroes.Count > 0)
		{
			Show(TutorialPersType.Commandor, "tut_buy_saved_tower");
		}
	}
}
