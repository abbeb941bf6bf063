// Stand-in for 2D Toolkit's tk2dSpriteGeomGen: fills a sprite mesh's vertex colours.
using UnityEngine;

public static class tk2dSpriteGeomGen
{
	// Writes the colour (premultiplied by alpha when asked) into numVertices entries from offset.
	public static void SetSpriteColors(Color32[] dest, int offset, int numVertices, Color c, bool premulAlpha)
	{
		if (premulAlpha)
		{
			c = new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
		}
		Color32 c32 = new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		for (int i = 0; i < numVertices; ++i)
		{
			dest[offset + i] = c32;
		}
	}

	private static byte ToByte(float f)
	{
		return (byte)(Mathf.Min(Mathf.Max(f, 0f), 1f) * 255f);
	}
}
