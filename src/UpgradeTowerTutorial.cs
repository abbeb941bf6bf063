using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player upgrades a tower in a level.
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
		EventDispatcher.instance.Subscribe(EventTypes.UpgradeTower, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.UpgradeTower, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
