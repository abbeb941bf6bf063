// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip; a frame with eventInfo set triggers the animator's event.
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public string eventInfo = "";
}
