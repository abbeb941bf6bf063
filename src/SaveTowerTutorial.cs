using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when a won level lets the player save towers: the commander tells how to keep a tower for the next levels.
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
		EventDispatcher.instance.Subscribe(EventTypes.TimeToSaveTowers, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.TimeToSaveTowers, Handler);
	}

	void Handler()
	{
		Show(TutorialPersType.Commandor, "tut_save_tower");
	}
}
