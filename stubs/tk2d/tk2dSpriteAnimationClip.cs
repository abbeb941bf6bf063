// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: a named list of frames played at fps frames a second.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
}
