// Stand-in for 2D Toolkit's tk2dClippedSprite: a sprite showing only the part inside ClipRect (in 0..1 of its size).
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField]
	private Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect
	{
		get { return _clipRect; }
		set { _clipRect = value; }
	}
}
