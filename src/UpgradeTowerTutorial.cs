using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the player first opens a tower's menu: the commander tells how to upgrade the tower in the battle.
/// </summary>
[System.Serializable]
class UpgradeTowerTutorial : BaseTutorial
{
	public UpgradeTowerTutorial()
	: base(TutorialType.UpgradeTower)
	{
	}

	// De-serialization Ctor.
	public UpgradeTowerTutorial(SerializationInfo info, StreamingContext context) :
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
		Show(TutorialPersType.Commandor, "tut_upgrade_tower");
	}
}
