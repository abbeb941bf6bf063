// Stand-in for Prime31's TwitterManager: the component that receives the Twitter plug-in's native callbacks; loginSucceeded raises loginSucceededEvent with the user name.
using System;
using UnityEngine;

public class TwitterManager : MonoBehaviour
{
	public static event Action<string> loginSucceededEvent;

	public void loginSucceeded(string username)
	{
		if (loginSucceededEvent != null)
		{
			loginSucceededEvent(username);
		}
	}
}
