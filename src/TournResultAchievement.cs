/*
 * Achievement that completes when a tournament result event reports the stored league and place.
 * It saves both values under short keys and can also load saves that use the long keys.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[System.Serializable]
public class TournResultAchievement : BaseAchievement
{
	public TournamentLeague league;
	public int place;

	public TournResultAchievement(AchievementTypes _type, TournamentLeague _league, int _place, int _count, int _award)
	: base(_type, _count, _award)
	{
		league = _league;
		place = _place;
	}


	// De-serialization Ctor.
	public TournResultAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		// Saves holding the long key league are read from the long keys; otherwise the short keys
		// l and p written by GetObjectData are used.
		if (SerializationExtents.Contains(info, "league"))
		{
			league = (TournamentLeague)info.GetInt32("league");
			place = info.GetInt32("place");
		}
		else
		{
			league = (TournamentLeague)info.GetInt32("l");
			place = info.GetInt32("p");
		}
	}


	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);	
		info.AddValue("l", (int)league);
		info.AddValue("p", place);
	}
	

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.TournResult, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.TournResult, Handler);
	}

	void Handler(object obj)
	{
		// The payload must be an int array with the league first and the place second. A match
		// completes the achievement at once instead of adding to its counter.
		int[] parts = (int[])obj;
		if(parts[0] == (int)league && parts[1] == place)
		{
			Complete();
		}
	}
}
