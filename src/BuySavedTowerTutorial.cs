using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player builds a tower in a level that has saved towers to place.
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
		EventDispatcher.instance.Subscribe(EventTypes.BuiltCountChanged, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.BuiltCountChanged, Handler);
	}

	void Handler()
	{
		if (ProfileService.instance.currentLevelData.levelHeroes.Count > 0)
		{
			Complete();
		}
	}
}
