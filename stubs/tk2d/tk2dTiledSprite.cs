// Stand-in for 2D Toolkit's tk2dTiledSprite: a sprite repeated over an area of the given dimensions.
using UnityEngine;

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField]
	private Vector2 _dimensions;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
