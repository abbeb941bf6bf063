/*
 * A tower that owns a list of flamethrower cannons and, on Start, plays a static effect at its
 * bullet position. The cannons call isFreeGoal so that two of them don't pick the same enemy.
 * Shoot adds the normal or fast flame sound after the base shot, and the Upgrade and Update
 * overrides only pass through to the base.
 */
using System.Collections.Generic;
using UnityEngine;

internal class FlamethrowerTower : BaseTower
{
	public List<FlamethrowerCannon> cannons;
	private int cannonsCount = 1;
	private GameObject staticEffect;
	
	public void Start()
	{
		if (shootEffectName2 != string.Empty)
		{
			staticEffect = GameService.instance.effectManager.PlayEffect(shootEffectName2);
			if (staticEffect != null)
				staticEffect.transform.localPosition = bulletPos[0] + new Vector3(0f, 0f, -0.5f);
		}
	}
		
	public override void Upgrade(UpgradeDescriptor descr, bool withoutSound = false)
	{
		base.Upgrade(descr, withoutSound);
	}

	public bool isFreeGoal(EnemyUnit unit)
	{
		List<FlamethrowerCannon>.Enumerator enumerator = cannons.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// Units are compared by reference, so a null unit matches any cannon that has no goal.
			if (enumerator.Current.goal == unit)
			{
				return false;
			}
		}
		return true;
	}
		
	public override void Update()
	{
		base.Update();
	}

	protected override void Shoot(EnemyUnit eu, float distance)
	{
		base.Shoot(eu, distance);
		if (GameService.instance.timeManager.timeScale > 1f)
		{
			GameService.instance.soundManager.PlaySoundOr("fire_tower_b_fast", "fire_tower_b");
		}
		else
		{
			GameService.instance.soundManager.PlaySound("fire_tower_b");
		}
	}
}
