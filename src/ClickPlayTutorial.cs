using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player starts the waves (NextWaveStarted).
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
		EventDispatcher.instance.Subscribe(EventTypes.NextWaveStarted, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.NextWaveStarted, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
