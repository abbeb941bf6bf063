// Stand-in for 2D Toolkit's tk2dSpriteAnimation: a library of animation clips.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips;

	// The clip names the game's units look up in their library (EnemyUnit.PlayClip, PlayClipDeath, EnemyCannon): an action
	// and one of the five drawn facings.
	private static readonly string[] blankActions = { "walk", "attack", "death" };
	private static readonly string[] blankFacings = { "0", "45", "90", "135", "180" };

	// A blank placeholder library (an animation that is not written) holds a clip of 8 frames at 15 fps for each of those
	// names; an attack clip's middle frame carries the event "Shoot", where the unit fires.
	private void Awake()
	{
		if (!gameObjectValue.placeholder || clips.Length != 0)
		{
			return;
		}
		clips = new tk2dSpriteAnimationClip[blankActions.Length * blankFacings.Length];
		int n = 0;
		foreach (string action in blankActions)
		{
			foreach (string facing in blankFacings)
			{
				tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[8];
				for (int i = 0; i < frames.Length; i++)
				{
					frames[i] = new tk2dSpriteAnimationFrame();
				}
				if (action == "attack")
				{
					frames[4].eventInfo = "Shoot";
				}
				clips[n++] = new tk2dSpriteAnimationClip { name = action + "." + facing, frames = frames, fps = 15f };
			}
		}
	}
}
