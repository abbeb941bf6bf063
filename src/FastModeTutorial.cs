using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player changes the game speed.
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
		EventDispatcher.instance.Subscribe(EventTypes.SpeedChanged, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.SpeedChanged, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
