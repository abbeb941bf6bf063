// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection, known by its name (the art itself is not here, so its geometry is blank).
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector2 texelSize = new Vector2(1f, 1f);
	// [0] centre, [1] size of the sprite before trimming.
	public Vector3[] untrimmedBoundsData = new Vector3[2];
	public Vector3[] positions = new Vector3[4];
	public Vector2[] uvs = new Vector2[4];
}
