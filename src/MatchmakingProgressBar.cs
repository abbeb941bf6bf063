using System.Collections;
using UnityEngine;

/// <summary>
/// The bar that runs while an opponent is looked for: it fills over period seconds and starts again,
/// until Stop empties it.
/// </summary>
class MatchmakingProgressBar : BaseBehaviour
{
	public tk2dUIProgressBar bar;
	public float period = 2f;

	public void StartAnimation()
	{
		StopAllCoroutines();
		StartCoroutine(AnimationCoroutine());
	}

	public void Stop()
	{
		StopAllCoroutines();
		bar.Value = 0f;
	}

	private IEnumerator AnimationCoroutine()
	{
		bar.Value = 0f;
		while (true)
		{
			yield return null;
			bar.Value += Time.deltaTime / period;
			if (bar.Value >= 1f)
			{
				bar.Value = 0f;
			}
		}
	}
}
