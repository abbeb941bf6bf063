/*
 * A single rotating cannon of a flamethrower tower. PublicUpdate re-sorts the wave's attackers and
 * takes the first one that the tower can hit, that no cannon of the tower already targets, and
 * that lies within attack radius plus the enemy's own radius. RotateToAttackObj then turns the
 * cannon toward that enemy. Once the cannon is aimed, Attack fires if the cooldown has run out;
 * only UpdateTimer counts that cooldown down. Shoot takes a pooled bullet, puts it at the tower's
 * bullet position and hands it the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class FlamethrowerCannon : BaseBehaviour
{
	public FlamethrowerTower tower;
	private float shootTimer;
	public EnemyUnit goal;
	private Vector3 thisPos;

	public void Init(UpgradeDescriptor descr)
	{
		gameObject.SetActive(true);
		// The tower position is read once here and reused for every range and angle check later
		// on.
		thisPos = tower.cachedTransform.position;

		if (tower.shootEffectName2 != string.Empty)
		{
			GameObject effectBullet2 = GameService.instance.effectManager.PlayEffect(tower.shootEffectName2);
			if (effectBullet2 != null)
			{
				effectBullet2.transform.parent = cachedTransform;
				effectBullet2.transform.localPosition = tower.bulletPos[0] + new Vector3(0f, 0f, -0.5f);
			}
		}
	}

	public void PublicUpdate()
	{
		// Clearing goal first keeps this cannon's own previous target from counting as taken in
		// isFreeGoal.
		goal = null;
		// The loop stops at the first match, so which enemy is chosen depends on the order
		// UpdateSorting leaves.
		GameService.instance.levelManager.waveManager.UpdateSorting();
		List<EnemyUnit>.Enumerator enumerator = GameService.instance.levelManager.waveManager.attackers.GetEnumerator();
		while (enumerator.MoveNext())
		{
			EnemyUnit current = enumerator.Current;
			if (tower.descriptor.GetHitCoefficient(current.descriptor.type) != 0f && tower.isFreeGoal(current))
			{
				Vector3 unitPos = current.cachedTransform.position;
				
				// This per-axis box test rejects far units before the square root; with radius 3
				// and self radius 1, anything more than 4 away in x or y is skipped.
				if (Math.Abs(unitPos.x - thisPos.x) > (tower.descriptor.attackRadius + current.GetSelfRadius) || Math.Abs(unitPos.y - thisPos.y) > (tower.descriptor.attackRadius + current.GetSelfRadius))
					continue;

				float distance = (float)Math.Sqrt(Math.Pow(thisPos.x - unitPos.x, 2) + Math.Pow(thisPos.y - unitPos.y, 2));
				if (distance < (tower.descriptor.attackRadius + current.GetSelfRadius))
				{
					goal = current;
					RotateToAttackObj(current, distance);
					break;
				}
			}
		}
	}

	public void UpdateTimer()
	{
		shootTimer -= Time.deltaTime * GameService.instance.timeManager.timeScale;
	}

	public void RotateToAttackObj(EnemyUnit eu, float distance)
	{
		// The step is in degrees per frame: rotationSpeed times scaled frame time times 15.
		float speed = tower.descriptor.rotationSpeed * Time.deltaTime * GameService.instance.timeManager.timeScale * 15f;
		Vector3 v = eu.cachedTransform.position;
		// Atan alone covers -90 to 90 degrees, and adding 180 handles targets on the left.
		// Example: an offset of (-1, 1) gives -45 + 180 = 135.
		float targetAngle = (float)(Math.Atan((v.y - thisPos.y) / (v.x - thisPos.x)) * 180.0 / Math.PI);
		if (v.x < thisPos.x)
			targetAngle += 180f;
		// eulerAngles.z lies in 0..360 and targetAngle in -90..270, so the difference can drop
		// below -360 until the loop lifts it.
		float angleDelta = targetAngle - cachedTransform.rotation.eulerAngles.z;
		while (angleDelta < -360f)
			angleDelta += 360f;
		Quaternion rotation = cachedTransform.rotation;
		// The cannon fires only when it is within one step of the target, and it then snaps
		// exactly onto the target angle.
		if (Math.Abs(angleDelta) < speed)
		{
			rotation.eulerAngles = new Vector3(0f, 0f, targetAngle);
			Attack(eu, distance);
		}
		else if (angleDelta > 180f || (angleDelta < 0f && angleDelta > -180f))
		{
			rotation.eulerAngles -= new Vector3(0f, 0f, speed);
		}
		else
		{
			rotation.eulerAngles += new Vector3(0f, 0f, speed);
		}
		cachedTransform.rotation = rotation;
	}

	protected void Attack(EnemyUnit eu, float distance)
	{
		if (shootTimer <= 0f)
		{
			// The cooldown is 1/attackSpeed seconds of scaled time, so attackSpeed 2 gives 0.5
			// seconds.
			shootTimer = 1f / tower.descriptor.attackSpeed;
			Shoot(eu, distance);
		}
	}

	protected void Shoot(EnemyUnit eu, float distance)
	{
		GameObject instanceBullet = GameService.instance.oftenTemporaryObjectsManager.GetObject(TemporaryObjectTypes.TowerBullet);
		GameObject shootEffect = GameService.instance.effectManager.PlayEffect(tower.shootEffectName);
		TowerBullet towerBullet = instanceBullet.GetComponent<TowerBullet>();
		if (shootEffect != null)
		{
			shootEffect.transform.rotation = cachedTransform.rotation;
			shootEffect.transform.parent = cachedTransform;
			shootEffect.transform.localPosition = tower.bulletPos[0] + new Vector3(-9f, 0f, -20f);
		}
		towerBullet.fireBullet = true;
		towerBullet.cachedTransform.rotation = cachedTransform.rotation;
		// Parenting to the cannon first makes bulletPos apply in the cannon's rotated frame.
		// Setting the parent back to null keeps the resulting world position.
		towerBullet.cachedTransform.parent = cachedTransform;
		towerBullet.cachedTransform.localPosition = tower.bulletPos[0];
		towerBullet.cachedTransform.parent = null;
		// This adds -3 - z, which sets world z to exactly -3 whatever z the parenting produced.
		towerBullet.cachedTransform.position = towerBullet.cachedTransform.position + new Vector3(0f, 0f, -3f - towerBullet.cachedTransform.position.z);
		towerBullet.Init(tower, eu, tower.descriptor);
		if (GameService.instance.timeManager.timeScale > 1f)
			GameService.instance.soundManager.PlaySoundOr("fire_tower_b_fast", "fire_tower_b");
		else
			GameService.instance.soundManager.PlaySound("fire_tower_b");
	}
}
