// Stand-in for Google Play Games' PlayGamesPlatform: the social platform for Google's game service; its local user signs in at once, and achievements are only logged and kept in Calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;

		// What Google's service would have been sent, in order.
		public static readonly List<string> Calls = new List<string>();

		private static PlayGamesPlatform instance;

		private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		// Makes Google Play Games the active social platform (Social.Active).
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void SignOut()
		{
			user.authenticated = false;
			Call("signed out");
		}

		// Answers whether the player is signed in.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Call("achievement " + achievementID + " at " + progress + "%");
			callback(user.authenticated);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Call("achievement " + achievementID + " + " + steps + " steps");
			callback(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Call("achievements screen");
		}

		private static void Call(string line)
		{
			Calls.Add(line);
			Debug.Log("Google Play Games: " + line);
		}

		private class PlayGamesLocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Call("signed in");
				callback(true);
			}
		}
	}
}
