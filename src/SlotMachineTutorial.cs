using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player spins the slot machine.
/// </summary>
[System.Serializable]
class SlotMachineTutorial : BaseTutorial
{
	public SlotMachineTutorial()
	: base(TutorialType.SlotMachine)
	{
	}

	// De-serialization Ctor.
	public SlotMachineTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.Spin, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.Spin, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
