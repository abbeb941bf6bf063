using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the level's built count first rises (a tower dragged from the purchase panel onto its place): the
/// commander tells the player to press play and start the battle.
/// </summary>
[System.Serializable]
class ClickPlayTutorial : BaseTutorial
{
	public ClickPlayTutorial()
	: base(TutorialType.ClickPlay)
	{
	}

	// De-serialization Ctor.
	public ClickPlayTutorial(SerializationInfo info, StreamingContext context) :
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
		if (ProfileService.instance.currentLevelData.built > 0)
		{
			Show(TutorialPersType.Commandor, "tut_click_play");
		}
	}
}
