/*
 * Fires through the base tower logic and adds the cannon shot sound, using a fast variant while
 * game time runs faster than normal.
 */
using UnityEngine;

internal class CannonTower : BaseTower
{
	protected override void Shoot(EnemyUnit eu, float distance)
	{
		base.Shoot(eu, distance);
		
		if (GameService.instance.timeManager.timeScale > 1f)
			GameService.instance.soundManager.PlaySoundOr("fire_tower_c_fast", "fire_tower_c");
		else
			GameService.instance.soundManager.PlaySound("fire_tower_c");
	}
}
