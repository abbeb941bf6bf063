using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player saves a tower for the next levels.
/// </summary>
[System.Serializable]
class SaveTowerTutorial : BaseTutorial
{
	public SaveTowerTutorial()
	: base(TutorialType.SaveTower)
	{
	}

	// De-serialization Ctor.
	public SaveTowerTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.SaveTower, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.SaveTower, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
