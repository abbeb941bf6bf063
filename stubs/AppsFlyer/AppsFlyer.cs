// Stand-in for the AppsFlyer analytics SDK: nothing is sent; each call is logged and kept in Calls ("launch", or the event name with its values).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	// What a real SDK would have sent, in order.
	public static readonly List<string> Calls = new List<string>();

	public static void trackAppLaunch()
	{
		Track("launch");
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Track(eventName + (eventValues.Count > 0 ? " " + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value)) : ""));
	}

	private static void Track(string line)
	{
		Calls.Add(line);
		Debug.Log("AppsFlyer: " + line);
	}
}
