using System.Runtime.Serialization;
using System;

/// <summary>
/// Shown when the map opens after two completed levels: the woman tells of friends, who become commanders to upgrade.
/// </summary>
[System.Serializable]
class FriendTutorial : BaseTutorial
{
	public FriendTutorial()
	: base(TutorialType.Friend)
	{
	}

	// De-serialization Ctor.
	public FriendTutorial(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.MapOpen, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.MapOpen, Handler);
	}

	void Handler()
	{
		if (ProfileService.instance.commonData.completedLevels >= 2)
		{
			Show(TutorialPersType.Woman, "tut_friend");
		}
	}
}
