using System;
using UnityEngine;

/// <summary>
/// Runs an action that needs the internet, telling it whether the internet can be reached.
/// </summary>
static class ConnectChecker
{
	public static void CheckAndDo(Action<bool> action)
	{
		action(Application.internetReachability != NetworkReachability.NotReachable);
	}
}
