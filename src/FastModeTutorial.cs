using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when a wave starts after the BuyTower step (not at the level's first wave, which starts as it loads): the
/// commander tells of the fast mode (the speed button).
/// </summary>
[System.Serializable]
class FastModeTutorial : BaseTutorial
{
	public FastModeTutorial()
	: base(TutorialType.FastMode)
	{
	}

	// De-serialization Ctor.
	public FastModeTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.NextWaveStarted, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.NextWaveStarted, Handler);
	}

	void Handler()
	{
		if (ProfileService.instance.tutorialData.CheckTutorial(TutorialType.BuyTower))
		{
			Show(TutorialPersType.Commandor, "tut_fast_mode");
		}
	}
}
