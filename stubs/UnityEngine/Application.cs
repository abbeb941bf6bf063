// Stand-in for UnityEngine's Application: level loading through the host's scene builder, quitting, the system language and where data is kept.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		// The level is loaded at the end of the current frame (see PlayerLoop).
		public static void LoadLevel(string name)
		{
			PlayerLoop.pendingLevel = name;
		}

		// The host ends after the current frame.
		public static void Quit()
		{
			PlayerLoop.quitRequested = true;
		}

		// Nothing is opened: each address is logged and kept in OpenedURLs.
		public static readonly System.Collections.Generic.List<string> OpenedURLs = new System.Collections.Generic.List<string>();

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		// English unless the environment variable GAME_LANGUAGE names another (for example Russian).
		public static SystemLanguage systemLanguage
		{
			get
			{
				string language = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				SystemLanguage value;
				if (!string.IsNullOrEmpty(language) && Enum.TryParse(language, true, out value))
				{
					return value;
				}
				return SystemLanguage.English;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// The folder persistent/ under the current directory, unless GAME_DATA_DIR names another; made if missing.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}
