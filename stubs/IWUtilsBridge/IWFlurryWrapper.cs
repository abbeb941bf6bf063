// Stand-in for the maker's IWUtilsBridge library's IWFlurryWrapper (Flurry analytics): nothing is sent; each event is logged and kept in Calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IWFlurryWrapper
{
	public static readonly IWFlurryWrapper instance = new IWFlurryWrapper();

	// What a real Flurry would have been sent, in order.
	public static readonly List<string> Calls = new List<string>();

	public void Init(string apiKey)
	{
		Call("session started with key " + apiKey);
	}

	public void LogEvent(string eventName)
	{
		Call(eventName);
	}

	public void LogEventWithParams(string eventName, Dictionary<string, string> parameters)
	{
		Call(eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}

	private static void Call(string line)
	{
		Calls.Add(line);
		Debug.Log("Flurry: " + line);
	}
}
