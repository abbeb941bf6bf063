using System.Runtime.Serialization;
using System;

/// <summary>
/// One tutorial step of the profile. It is completed by the game event of the action it teaches and
/// then stays completed, so it is not shown again. An uncompleted step listens from Reinit on and
/// subscribes again after every EventDispatcher.ClearAll.
/// </summary>
[System.Serializable]
public abstract class BaseTutorial : ISerializable
{
	public TutorialType type;
	public bool completed;

	public BaseTutorial(TutorialType _type)
	{
		type = _type;
	}

	// De-serialization Ctor.
	public BaseTutorial(SerializationInfo info, StreamingContext context)
	{
		type = (TutorialType)info.GetInt32("t");
		completed = info.GetBoolean("c");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("t", (int)type);
		info.AddValue("c", completed);
	}

	protected abstract void Subscribe();

	protected abstract void Unsubscribe();

	public void Reinit()
	{
		if (!completed)
		{
			EventDispatcher.instance.Subscribe(EventTypes.ClearAll, ClearAllHandler);
			Subscribe();
		}
	}

	void ClearAllHandler()
	{
		Subscribe();
	}

	/// <summary>
	/// The player closed the tip this step showed (any press closes it): the step is done and is
	/// not shown again.
	/// </summary>
	public void CloseTip()
	{
		Complete();
	}

	protected void Complete()
	{
		completed = true;
		Unsubscribe();
		EventDispatcher.instance.Unsubscribe(EventTypes.ClearAll, ClearAllHandler);
	}
}
