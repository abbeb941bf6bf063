// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a sprite collection. Sprites are known by name; a name gets an id the first time it is used, and ids are shared by every collection.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	private static readonly List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>() { new tk2dSpriteDefinition { name = "" } };
	private static readonly Dictionary<string, int> ids = new Dictionary<string, int>() { { "", 0 } };

	public bool premultipliedAlpha;

	internal static int GetSpriteIdByName(string name)
	{
		lock (definitions)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = definitions.Count;
				definitions.Add(new tk2dSpriteDefinition { name = name });
				ids[name] = id;
			}
			return id;
		}
	}

	internal static tk2dSpriteDefinition GetDefinition(int id)
	{
		lock (definitions)
		{
			return definitions[id];
		}
	}
}
