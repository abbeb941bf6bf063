/*
 * An enemy projectile with no visible flight. In Play mode it counts its remaining distance down
 * at speed in scaled time. Then it damages every tower within range plus that tower's own radius
 * around the goal's position offset by correctPos, plays its sound and destroys itself.
 */
using System;
using UnityEngine;

internal class VirtualEnemyBullet : BaseEnemyBullet
{
	protected override void Update()
	{
		if (GameService.instance.mode != GameModes.Play)
			return;

		if (distance > 0)
		{
			float shift = speed * Time.deltaTime * GameService.instance.timeManager.timeScale;
			if (distance < shift)
			{
				shift = distance;
				distance = 0;
			}
			distance -= shift;
		}
		else 
		{
			foreach (BaseTower tower in GameService.instance.levelManager.towers)
			{
				float dstMax = range + tower.GetSelfRadius;
				// The impact point is the goal's current position plus correctPos, so it follows
				// the goal during the flight.
				float dstx = Math.Abs(tower.cachedTransform.position.x - (goal.cachedTransform.position.x + correctPos.x));
				float dsty = Math.Abs(tower.cachedTransform.position.y - (goal.cachedTransform.position.y + correctPos.y));

				if (dstx < dstMax && dsty < dstMax)
				{
					float distance = (float)Math.Sqrt((dstx * dstx) + (dsty * dsty));
					if (distance < dstMax)
					{
						// Damage falls off linearly: a tower at half of dstMax takes half damage,
						// and one at the edge takes none.
						float getDmgCoef = 1f - (distance / dstMax);
						tower.GetDamage(this.damage * getDmgCoef);
					}
				}
			}
			PlaySound();
			Destroy(gameObject);
		}
	}
}
