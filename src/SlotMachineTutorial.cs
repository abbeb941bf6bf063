using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the slot machine first opens before a level: the woman tells how to spin it for a bonus.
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
		EventDispatcher.instance.Subscribe(EventTypes.OpenWindow, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.OpenWindow, Handler);
	}

	void Handler(object obj)
	{
		if ((WindowTypes)obj == WindowTypes.SlotMachine)
		{
			Show(TutorialPersType.Woman, "tut_slot_machine");
		}
	}
}
