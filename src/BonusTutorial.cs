using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when a wave starts while the player has supplies (after the FastMode step): the commander tells how to use them.
/// </summary>
[System.Serializable]
class BonusTutorial : BaseTutorial
{
	public BonusTutorial()
	: base(TutorialType.Bonus)
	{
	}

	// De-serialization Ctor.
	public BonusTutorial(SerializationInfo info, StreamingContext context) :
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
		if (ProfileService.instance.tutorialData.CheckTutorial(TutorialType.FastMode) && ProfileService.instance.purchasesData.bonuses.Exists(a => a.count > 0))
		{
			Show(TutorialPersType.Commandor, "tut_bonus");
		}
	}
}
