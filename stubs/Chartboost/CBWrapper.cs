// Stand-in for the Chartboost ads plug-in's wrapper (CBWrapper): no ads are fetched or shown; an interstitial asked to be cached is ready at once, and showing one is logged and kept in Shown.
using System.Collections.Generic;
using UnityEngine;

public class CBWrapper
{
	public static readonly string defaultLoaction = "Default";

	private static CBWrapper instance;

	// The locations of the interstitials shown, in order.
	public static readonly List<string> Shown = new List<string>();

	private readonly HashSet<string> cached = new HashSet<string>();

	public static CBWrapper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CBWrapper();
			}
			return instance;
		}
	}

	public void init(string appId, string appSignature)
	{
		Debug.Log("Chartboost: started with app " + appId);
	}

	public void cacheInterstitial(string location)
	{
		cached.Add(location);
		Debug.Log("Chartboost: interstitial cached at " + location);
	}

	public bool hasCachedInterstitial(string location)
	{
		return cached.Contains(location);
	}

	// Shows the cached interstitial, which is then used up.
	public void showInterstitial(string location)
	{
		cached.Remove(location);
		Shown.Add(location);
		Debug.Log("Chartboost: interstitial shown at " + location);
	}
}
