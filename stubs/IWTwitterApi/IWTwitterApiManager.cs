// Stand-in for the maker's IWTwitterApi library's IWTwitterApiManager (Twitter through Prime31's plug-in): signs in one local user and keeps the posts in Posted instead of sending them.
//
// Made on first use, on an object of its own that survives scene loads, with the plug-in's TwitterManager beside it: a
// login is TwitterManager.loginSucceeded, the plug-in's callback, as it would come from the device.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IWTwitterApiManager : MonoBehaviour
{
	private const string localUser = "local_player";

	private static IWTwitterApiManager instance;

	// What posts would have sent, postfix included, in order.
	public static readonly List<string> Posted = new List<string>();

	// Appended to every post.
	public string defaultPostfix = " via @game";

	private Action<bool> loginCallback;

	public static IWTwitterApiManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("IWTwitterApiManager");
				go.AddComponent<TwitterManager>();
				instance = go.AddComponent<IWTwitterApiManager>();
			}
			return instance;
		}
	}

	public bool IsLoggedIn { get; private set; }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		TwitterManager.loginSucceededEvent += LoginSucceeded;
	}

	void OnDestroy()
	{
		TwitterManager.loginSucceededEvent -= LoginSucceeded;
	}

	public void Init(string consumerKey, string consumerSecret)
	{
		Debug.Log("Twitter: set up with key " + consumerKey);
	}

	public void Login()
	{
		Login(null, null);
	}

	// The local user signs in at once; the callback hears true.
	public void Login(string calledFrom, Action<bool> callback)
	{
		loginCallback = callback;
		Debug.Log("Twitter: login" + (calledFrom != null ? " from " + calledFrom : ""));
		GetComponent<TwitterManager>().loginSucceeded(localUser);
	}

	public void Logout()
	{
		IsLoggedIn = false;
		Debug.Log("Twitter: logged out");
	}

	// Posts only for a signed-in user; the callback hears whether it was posted.
	public void PostUpdate(string status, Action<bool> callback)
	{
		if (!IsLoggedIn)
		{
			Debug.Log("Twitter: not logged in, nothing posted");
			callback(false);
			return;
		}
		Posted.Add(status + defaultPostfix);
		Debug.Log("Twitter: posted '" + status + defaultPostfix + "'");
		callback(true);
	}

	private void LoginSucceeded(string username)
	{
		IsLoggedIn = true;
		Debug.Log("Twitter: logged in as " + username);
		Action<bool> callback = loginCallback;
		loginCallback = null;
		if (callback != null)
		{
			callback(true);
		}
	}
}
