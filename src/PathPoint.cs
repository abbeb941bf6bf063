using System.Collections;
using UnityEngine;

/// <summary>
/// One dot of the trace that shows a wave's path before it starts: it fades out over time
/// seconds, then goes back to the pool of temporary objects.
/// </summary>
internal class PathPoint : BaseBehaviour
{
	public tk2dSprite sprite;
	public float time = 1f;

	public void Init()
	{
		cachedGameObject.SetActive(true);
		Color c = sprite.color;
		c.a = 1f;
		sprite.color = c;
		StartCoroutine(Fade());
	}

	private IEnumerator Fade()
	{
		float timer = time;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			Color c = sprite.color;
			c.a = timer / time;
			sprite.color = c;
			yield return null;
		}
		GameService.instance.oftenTemporaryObjectsManager.ReturnObject(TemporaryObjectTypes.PathPoint, cachedGameObject);
	}
}
