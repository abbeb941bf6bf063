using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player repairs a tower.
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
		EventDispatcher.instance.Subscribe(EventTypes.RepairTower, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.RepairTower, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
