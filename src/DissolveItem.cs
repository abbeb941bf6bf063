/*
 * Fades out a sprite for an enemy unit. Init picks the sprite and fade length from the enemy type
 * and starts a coroutine that lowers alpha in scaled game time. When the fade ends, the coroutine
 * unregisters the item from the dissolvings manager and returns its object to the Steps pool.
 */
using System.Collections;
using UnityEngine;

internal class DissolveItem : BaseBehaviour
{
	public tk2dSprite sprite;
	public float time;

	public void Init(EnemyUnit unit)
	{
		// GetSpriteName also sets time as a side effect, so it has to run before the coroutine
		// reads time.
		sprite.SetSprite(this.GetSpriteName(unit));
		StartCoroutine(this.Dissolve());
	}

	private IEnumerator Dissolve()
	{
		float timer = time;

		// The fade pauses outside Play mode. Alpha is remaining/total, so halfway through a
		// 2-second fade alpha is 0.5.
		while (timer >= 0f)
		{
			if (GameService.instance.mode == GameModes.Play)
			{
				// Time.deltaTime is multiplied by the game's time scale, so the fade speeds up
				// with fast-forward.
				timer -= Time.deltaTime * GameService.instance.timeManager.timeScale;
				Color c = sprite.color;
				c.a = timer / this.time;
				sprite.color = c;
			}
			
			yield return null;
		}

		GameService.instance.dissolvingsManager.Remove(this);
		GameService.instance.oftenTemporaryObjectsManager.ReturnObject(TemporaryObjectTypes.Steps, gameObject);
	}

	private string GetSpriteName(EnemyUnit unit)
	{
		switch (unit.descriptor.type)
		{
		case EnemyType.footman:
			time = 2f;
			return "enemies_0";
		case EnemyType.doubleman:
			time = 2f;
			return "enemies_1";
		case EnemyType.bomber:
			time = 2f;
			return "enemies_1";
		case EnemyType.lazy:
			time = 5.5f;
			return "enemies_2";
		case EnemyType.car:
			time = 8f;
			return "enemies_2";
		case EnemyType.armored:
			time = 8f;
			return "enemies_2";
		default:
			// Any other type leaves time at its previous value and gets an empty sprite name.
			return string.Empty;
		}
	}
}
