/*
 * Counts completed levels on one complexity toward an achievement. Each CompleteLevel event adds
 * one to the counter, but only when the current level's complexity matches the one this
 * achievement was made with. That complexity is saved next to the base's data under the key "ct"
 * and read back by the de-serialization constructor.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts levels completed on one complexity (CompleteLevel, read against the current level).
/// </summary>
[System.Serializable]
class CompleteMissionsAchievement : BaseAchievement
{
	ComplexityLevelTypes complexityType;

	public CompleteMissionsAchievement(AchievementTypes _type, ComplexityLevelTypes _complexityType, int _count, int _award)
	: base(_type, _count, _award)
	{
		complexityType = _complexityType;
	}

	// De-serialization Ctor.
	public CompleteMissionsAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		// The complexity is stored as an int, so the enum's order must stay fixed for saved
		// achievements to read back the same value.
		complexityType = (ComplexityLevelTypes)info.GetInt32("ct");
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("ct", (int)complexityType);
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.CompleteLevel, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.CompleteLevel, Handler);
	}

	void Handler()
	{
		if (ProfileService.instance.currentLevelData.complexityType == complexityType)
		{
			UpdateCounter(1);
		}
	}
}
