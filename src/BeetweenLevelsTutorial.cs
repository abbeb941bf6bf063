using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the map opens between levels, after a level has been completed: a zombie tells that the next level is open.
/// </summary>
[System.Serializable]
class BeetweenLevelsTutorial : BaseTutorial
{
	public BeetweenLevelsTutorial()
	: base(TutorialType.BeetweenLevels)
	{
	}

	// De-serialization Ctor.
	public BeetweenLevelsTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.MapOpen, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.MapOpen, Handler);
	}

	void Handler()
	{
		if (ProfileService.instance.commonData.completedLevels > 0)
		{
			Show(TutorialPersType.Zombie, "tut_between_levels");
		}
	}
}
