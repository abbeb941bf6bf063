using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Keeps the profile (ProfileService.instance and all it holds) in one file under
/// Application.persistentDataPath, written with BinaryFormatter through the profile's ISerializable
/// classes. Load runs once at start: the saved profile, or a new one when there is no file.
/// </summary>
public static class SaveLoader
{
	const string fileName = "profile.sav";

	public static string GetFilePath()
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static void Save()
	{
		using (FileStream stream = File.Create(GetFilePath()))
		{
			new BinaryFormatter().Serialize(stream, ProfileService.instance);
		}
	}

	public static void Load()
	{
		Load(null);
	}

	/// <summary>
	/// Loads the save given as text (the file's bytes in Base64, as a cloud copy keeps it); with
	/// null, the save file, or a new profile when there is none. The loaded achievements start
	/// listening to their events, then LoadProfile is fired.
	/// </summary>
	public static void Load(string data)
	{
		ProfileService profile;
		if (data != null)
		{
			profile = Read(Convert.FromBase64String(data));
		}
		else if (File.Exists(GetFilePath()))
		{
			profile = Read(File.ReadAllBytes(GetFilePath()));
		}
		else
		{
			profile = new ProfileService();
		}
		ProfileService.instance = profile;
		ProfileService.created = true;
		profile.achievementsData.Reinit();
		profile.tutorialData.Reinit();
		EventDispatcher.instance.FireEvent(EventTypes.LoadProfile);
	}

	static ProfileService Read(byte[] bytes)
	{
		using (MemoryStream stream = new MemoryStream(bytes))
		{
			return (ProfileService)new BinaryFormatter().Deserialize(stream);
		}
	}
}
