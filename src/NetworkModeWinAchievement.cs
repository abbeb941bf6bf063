/*
 * Ties one network game type to the base achievement's counter and saves that type with the base's
 * own data, so a reloaded profile counts the same kind of win.
 */
using System.Runtime.Serialization;
using System;

/// <summary>
/// Counts won network games of one kind: CoopWin for cooperation, PvpWin for PvP.
/// </summary>
[System.Serializable]
class NetworkModeWinAchievement : BaseAchievement
{
	NetworkGameTypes gameType;

	public NetworkModeWinAchievement(AchievementTypes _type, NetworkGameTypes _gameType, int _count, int _award)
	: base(_type, _count, _award)
	{
		gameType = _gameType;
	}

	// De-serialization Ctor.
	public NetworkModeWinAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		gameType = (NetworkGameTypes)info.GetInt32("gt");
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		// Stored as its int under "gt", so reordering NetworkGameTypes members would change what
		// older saves read back.
		info.AddValue("gt", (int)gameType);
	}

	EventTypes WinEvent
	{
		// Any type other than Cooperation counts as PvP.
		get { return gameType == NetworkGameTypes.Cooperation ? EventTypes.CoopWin : EventTypes.PvpWin; }
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(WinEvent, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(WinEvent, Handler);
	}

	void Handler()
	{
		UpdateCounter(1);
	}
}
