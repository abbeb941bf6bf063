using System.Runtime.Serialization;
using System;

/// <summary>
/// Completed when the player upgrades a commander (friend).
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
		EventDispatcher.instance.Subscribe(EventTypes.UpgradeFriend, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.UpgradeFriend, Handler);
	}

	void Handler()
	{
		Complete();
	}
}
