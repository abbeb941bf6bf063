/*
 * Delivers a tower's shot in one of two ways chosen by bulletType. Flow plays the cannon's effect
 * and applies the hit after distance/speed seconds through a coroutine carrying a VirtualBullet,
 * with no visible projectile. Bullet reuses a free TowerBullet from the list, or clones the first
 * one when all are busy, then detaches it and sends it at the enemy. ReturnBullet later stops the
 * bullet's effect and, in the callback, reattaches it at the default position and marks it free.
 * Init must run first to record that default position from the first bullet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TowerCannon : BaseBehaviour
{
	public BulletType bulletType;
	public EffectController effectController;
	private VirtualBullet bullet;
	public List<TowerBullet> towerBullets;
	private Vector3 defaultPos;

	public string explName;
	public string explSound;

	public void Init()
	{
		defaultPos = towerBullets[0].cachedTransform.localPosition;
	}

	public void Hit(BaseTower tower, EnemyUnit eu)
	{
		switch (this.bulletType)
		{
			case BulletType.Flow:
				this.effectController.Play();
				// Only one virtual bullet is held; each pending coroutine keeps the one of its own
				// shot.
				this.bullet = new VirtualBullet(tower, eu, tower.descriptor, explName, explSound);

				// Example: a distance of 10 at speed 5 gives a 2-second delay. The distance is
				// measured at firing time, and WaitForSeconds counts Unity's time, not the
				// timeManager scale.
				float distance = Vector3Ext.length(this.bullet.goal.cachedTransform.position - this.bullet.tower.cachedTransform.position);
				float time = distance / this.bullet.speed;
				StartCoroutine(this.DefferedHitCoroutine(time, this.bullet));

				break;

			case BulletType.Bullet:
				TowerBullet towerBullet = towerBullets.FirstOrDefault(a => a.free);
				if (towerBullet == null)
				{
					// A new clone is set up like a returned bullet and added to the list, so the
					// pool grows to the largest number of bullets in flight at once.
					towerBullet = (UnityEngine.Object.Instantiate(this.towerBullets[0].gameObject) as GameObject).GetComponent<TowerBullet>();
					towerBullet.explName = explName;
					towerBullet.cachedTransform.parent = cachedTransform;
					towerBullet.cachedTransform.localRotation = new Quaternion {eulerAngles = new Vector3(0, 0, 0)};
					towerBullet.cachedTransform.localPosition = this.defaultPos;
					this.towerBullets.Add(towerBullet);
				}
				towerBullet.explSound = explSound;
				towerBullet.cachedGameObject.SetActive(true);
				// Unparenting keeps the world position, so the bullet starts at the cannon and
				// then moves independently of it.
				towerBullet.cachedTransform.parent = null;
				towerBullet.Init(tower, eu, tower.descriptor);
				towerBullet.free = false;
				towerBullet.effectController.Play();
				break;
		}
	}

	public void ReturnBullet(TowerBullet _towerBullet)
	{
		_towerBullet.effectController.Stop(delegate(bool a)
			{
				// Unity's overloaded == treats a destroyed cannon as null. In that case the bullet
				// component is destroyed instead of being pooled.
				if (this == null)
				{
					Destroy(_towerBullet);
				}
				else
				{
					_towerBullet.cachedTransform.parent = cachedTransform;
					_towerBullet.cachedTransform.localRotation = new Quaternion { eulerAngles = new Vector3(0, 0, 0) };
					_towerBullet.cachedTransform.localPosition = defaultPos;
					_towerBullet.free = true;
					_towerBullet.cachedGameObject.SetActive(false);
				}	
			});
	}

	private IEnumerator DefferedHitCoroutine(float time, VirtualBullet bullet)
	{
		yield return new WaitForSeconds(time);
		TowerBullet.Hit(bullet);
	}
}
