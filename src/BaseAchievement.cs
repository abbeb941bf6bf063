using System.Runtime.Serialization;
using System;

/// <summary>
/// One achievement of the profile: counts its game events up to count, then pays award stars once.
/// An unfinished achievement listens to its events from Reinit on, and subscribes again after every
/// EventDispatcher.ClearAll (each scene change clears the handlers).
/// </summary>
[System.Serializable]
public abstract class BaseAchievement : ISerializable
{
	public AchievementTypes type;
	public int count;
	public int counter;
	public int award;
	public bool completed;

	public bool finished
	{
		get { return completed; }
	}

	public BaseAchievement(AchievementTypes _type, int _count, int _award)
	{
		type = _type;
		count = _count;
		award = _award;
	}

	// De-serialization Ctor.
	public BaseAchievement(SerializationInfo info, StreamingContext context)
	{
		type = (AchievementTypes)info.GetInt32("t");
		count = info.GetInt32("c");
		counter = info.GetInt32("cr");
		award = info.GetInt32("aw");
		completed = info.GetBoolean("cm");
	}

	public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("t", (int)type);
		info.AddValue("c", count);
		info.AddValue("cr", counter);
		info.AddValue("aw", award);
		info.AddValue("cm", completed);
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
	/// Counts the event and reports the progress to the game service (GameServiceHelper); reaching
	/// count completes the achievement.
	/// </summary>
	protected void UpdateCounter(int value)
	{
		counter += value;
		GameServiceHelper.UpdateAchievementProgress(GameService.instance.achievementCollection.GetDescriptor(type), counter, count, value);
		if (counter >= count)
		{
			Complete();
		}
	}

	/// <summary>
	/// The cheat panel's button: the achievement completes (and pays) without its events.
	/// </summary>
	public void CompleteCheat()
	{
		Complete();
	}

	/// <summary>
	/// Stops listening, pays the award, reports the unlock to the game service and to Facebook and
	/// shows the pop-up (queued after the one on screen, if any); a completed achievement pays
	/// nothing more.
	/// </summary>
	protected void Complete()
	{
		if (completed)
		{
			return;
		}
		counter = count;
		completed = true;
		Unsubscribe();
		EventDispatcher.instance.Unsubscribe(EventTypes.ClearAll, ClearAllHandler);
		ProfileService.instance.commonData.stars += award;
		GameServiceHelper.UnlockAchievement(GameService.instance.achievementCollection.GetDescriptor(type));
		FBAchievementsService.PublishAchievement(type);

		WindowPanelController w = WindowManager.instance.GetWindowController(WindowTypes.GetAchievement);
		if (w == null || w.IsOpened == false)
		{
			w = WindowManager.instance.OpenWindow(WindowTypes.GetAchievement);
			(w.mainWindowScript as GetAchievementWindow).Init(type);
		}
		else
		{
			(w.mainWindowScript as GetAchievementWindow).OpenAfterThis(type);
		}
	}
}
