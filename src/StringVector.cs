/*
 * Converts between vectors and space-separated text, using the current culture for both parsing
 * and formatting.
 */
using UnityEngine;

internal static class StringVector
{
	public static Vector3 StrToV3(string data)
	{
		// Empty entries are dropped, so "1  2 3" still gives (1, 2, 3), and chunks past the third
		// are ignored.
		string[] chunks = data.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
		return new Vector3(float.Parse(chunks[0]), float.Parse(chunks[1]), float.Parse(chunks[2]));
	}
	
	public static string V3ToString(Vector3 v)
	{
		return v.x.ToString() + " " + v.y.ToString() + " " + v.z.ToString();
	}
	
	public static Vector2 StrToV2(string data)
	{
		string[] chunks = data.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
		return new Vector2(float.Parse(chunks[0]), float.Parse(chunks[1]));
	}
	
	public static string V2ToString(Vector2 v)
	{
		return v.x.ToString() + " " + v.y.ToString();
	}
}
