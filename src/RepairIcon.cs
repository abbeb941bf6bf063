/*
 * Shows, hides or pulses a sprite icon. Play starts a coroutine that fades alpha to zero and back
 * to one in a loop, while Show, Hide and StopPlay end it with StopAllCoroutines. The isActive and
 * isPlaying flags record the current state.
 */
using System.Collections;
using UnityEngine;

public class RepairIcon : BaseBehaviour
{
	public tk2dSprite sprite;
	public bool isActive;
	public bool isPlaying;

	public void Show()
	{
		cachedGameObject.SetActive(true);
		StopPlay();
		// A pulse stopped mid-fade leaves the icon see-through; shown still, it is opaque.
		Color c = sprite.color; c.a = 1; sprite.color = c;
		isActive = true;
	}

	private IEnumerator PlayCoroutine()
	{
		while (true)
		{
			while (sprite.color.a > 0)
			{
				// Alpha moves by Time.deltaTime rather than the game's time scale, so each fade
				// takes about one second. The last step can overshoot slightly past 0 or 1.
				Color c = sprite.color; c.a -= Time.deltaTime; sprite.color = c;
				yield return null;
			}
			while (sprite.color.a < 1)
			{
				Color c = sprite.color; c.a += Time.deltaTime; sprite.color = c;
				yield return null;
			}
		}
	}

	public void Hide()
	{
		// Coroutines stop before the object is deactivated, and StopPlay then clears isPlaying.
		StopAllCoroutines();
		cachedGameObject.SetActive(false);
		StopPlay();
		isActive = false;
	}

	public void Play()
	{
		cachedGameObject.SetActive(true);
		StartCoroutine(PlayCoroutine());
		isActive = true;
		isPlaying = true;
	}

	public void StopPlay()
	{
		StopAllCoroutines();
		isPlaying = false;
	}
}
