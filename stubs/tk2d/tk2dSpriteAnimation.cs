// Stand-in for 2D Toolkit's tk2dSpriteAnimation: a library of animation clips.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips;
}
