using System.Runtime.Serialization;
using System;

/// <summary>
/// One tutorial step of the profile. An uncompleted step listens from Reinit on (and subscribes again
/// after every EventDispatcher.ClearAll) for the game event where its condition first holds; then it
/// shows its speaker saying its text in the tutorial window (or after the tip on screen) and is
/// completed, so it is never shown again.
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

	/// <summary>
	/// Shows the step's tip, spoken by persType with the translated textTag, in the tutorial window
	/// (which pauses the game until a press closes it), queued after the tip on screen if there is
	/// one; the step is then completed.
	/// </summary>
	protected void Show(TutorialPersType persType, string textTag)
	{
		Complete();
		WindowPanelController w = WindowManager.instance.GetWindowController(WindowTypes.Tutorial);
		if (w == null || w.IsOpened == false)
		{
			w = WindowManager.instance.OpenWindow(WindowTypes.Tutorial);
			(w.mainWindowScript as TutorialComponent).Init(type, persType, textTag);
		}
		else
		{
			(w.mainWindowScript as TutorialComponent).AddInQueue(type, persType, textTag);
		}
	}

	protected void Complete()
	{
		completed = true;
		Unsubscribe();
		EventDispatcher.instance.Unsubscribe(EventTypes.ClearAll, ClearAllHandler);
	}
}
