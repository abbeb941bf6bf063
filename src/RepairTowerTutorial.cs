using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the player opens the menu of a damaged tower: the woman tells how to repair it.
/// </summary>
[System.Serializable]
class RepairTowerTutorial : BaseTutorial
{
	public RepairTowerTutorial()
	: base(TutorialType.RepairTower)
	{
	}

	// De-serialization Ctor.
	public RepairTowerTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.TowerMenuOpened, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.TowerMenuOpened, Handler);
	}

	void Handler(object obj)
	{
		if (((BaseTower)obj).health < ((BaseTower)obj).descriptor.health)
		{
			Show(TutorialPersType.Woman, "tut_repair");
		}
	}
}
