using System;
using System.Collections.Generic;

/// <summary>
/// The build's settings, set in MainWorkflow's inspector: the platform's sprite collections, the
/// keys of the plug-ins, the store products, and whether this is the free or the cheat build.
/// </summary>
[Serializable]
public class Parameters
{
	public string tk2dPlatformForAndroid;
	public string chartboostAppID;
	public string chartboostAppSignature;
	public string twitterKey;
	public string twitterSecret;
	// The store's products: which package each product id buys.
	public List<PurchaseDefinition> IAPConfig;
	public string androidPublicKey;
	public string flurryID;
	public string bundleID;
	public string Version;
	public bool freeVersion;
	public bool withCheats;
}
