/*
 * One entry in the attackers list: an enemy-type icon with the remaining count for one wave. Init
 * sets the icon and dims entries of future waves, SetActive restores full opacity, and
 * AttackerDeath counts down and removes the entry when it reaches zero.
 */
using UnityEngine;
using System.Collections;

class WaveAttackersBlockItem : BaseBehaviour
{
	public int count;
	public tk2dTextMesh countLabel;
	public EnemyType enemyType;
	public int waveIndex;
	public tk2dSprite icon;
	public tk2dSprite table;
	public tk2dSprite light;
	
	public void Init(int _waveIndex, EnemyType _enemyType, int _count)
	{
		enemyType = _enemyType;
		waveIndex = _waveIndex;
		count = _count;
		countLabel.text = count.ToString();
		
		// An enemy type not listed here keeps whatever icon the item showed before.
		switch (enemyType)
		{
		case EnemyType.footman:
			icon.SetSprite("zombs_Icons9");
			break;
		case EnemyType.doubleman:
			icon.SetSprite("zombs_Icons1");
			break;
		case EnemyType.bomber:
			icon.SetSprite("zombs_Icons8");
			break;
		case EnemyType.lazy:
			icon.SetSprite("zombs_Icons4");
			break;
		case EnemyType.car:
			icon.SetSprite("zombs_Icons5");
			break;
		case EnemyType.armored:
			icon.SetSprite("zombs_Icons7");
			break;
		case EnemyType.rider:
			icon.SetSprite("zombs_Icons6");
			break;
		case EnemyType.zeppelin:
			icon.SetSprite("zombs_Icons2");
			break;
		case EnemyType.battleship:
			icon.SetSprite("zombs_Icons3");
			break;
		}
		
		// Waves after the current one are shown at half opacity until SetActive is called.
		if (waveIndex > GameService.instance.levelManager.waveManager.waveIndex)
		{
			Color color = new Color(1f, 1f, 1f, 0.5f);
			icon.color = color;
			table.color = color;
			light.color = color;
			countLabel.color = color;
		}
	}
	
	public void SetActive()
	{
		Color color = new Color(1f, 1f, 1f, 1f);
		icon.color = color;
		table.color = color;
		light.color = color;
		countLabel.color = color;
	}
	
	public void AttackerDeath()
	{
		count -= 1;
		countLabel.text = count.ToString();
		if (count == 0)
		{
			// A fade coroutine can only run on an active object; an inactive one has its icon
			// alpha zeroed, is deactivated and the table is repositioned straight away.
			if (gameObject.activeSelf)
				StartCoroutine(RemoveThisCoroutine());
			else
			{
				icon.color -= new Color(0, 0, 0, icon.color.a);
				cachedGameObject.SetActive(false);
				GameService.instance.screenUIController.waveAttackersBlock.table.Reposition();
			}
		}
	}
	
	IEnumerator RemoveThisCoroutine()
	{
		// Alpha drops by deltaTime each frame, so a full-opacity entry fades in about one second.
		// The loop checks only the icon's alpha.
		while (icon.color.a > 0)
		{
			icon.color -= new Color(0, 0, 0, Time.deltaTime);
			table.color -= new Color(0, 0, 0, Time.deltaTime);
            light.color -= new Color(0, 0, 0, Time.deltaTime);
            countLabel.color -= new Color(0, 0, 0, Time.deltaTime);	
			yield return null;
		}
		
		cachedGameObject.SetActive(false);
		// The table is repositioned after deactivation so the remaining entries close the gap.
		GameService.instance.screenUIController.waveAttackersBlock.table.Reposition();
	}
}
