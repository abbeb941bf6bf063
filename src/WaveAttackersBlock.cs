/*
 * Builds the sidebar list of upcoming attackers: for each wave, one item per enemy type present,
 * followed by a separator, all placed in a Table and repositioned. The first Init builds from the
 * wave manager's waves; the second rebuilds from two wave lists, reusing or cloning items and
 * separators. Both then subscribe to wave-start and attacker-removal events, which brighten the
 * current wave's entries, fade out earlier separators, and count down the matching item as enemies
 * are removed. items[0] is the template for every cloned item, so the list must hold at least one
 * item in advance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

class WaveAttackersBlock : BaseBehaviour
{
	public GameObject separatorPrefab;
	
	public Table table;
	
	public List<WaveAttackersBlockItem> items = new List<WaveAttackersBlockItem>();
    public List<WaveAttackersSeparator> separators = new List<WaveAttackersSeparator>();
	
    public void Init(int startWaveIndex)
    {
        int currentItemIndex = 0;
        // Covers every wave from startWaveIndex to the wave manager's last wave.
        for (int waveIndex = startWaveIndex; waveIndex < GameService.instance.levelManager.waveManager.waves.Count; waveIndex++)
        {
            Wave wave = GameService.instance.levelManager.waveManager.waves[waveIndex];
            // Sums the subwave counts per enemy type across the nine slots: two subwaves of the
            // same type with 5 and 3 enemies give a single item showing 8.
            int[] enemiesCounts = new int[9];
            foreach (SubWave subWave in wave.subWaves)
            {
                enemiesCounts[(int)subWave.type] += subWave.count;
            }
            for (int i=0;i<enemiesCounts.Length;i++)
            {
                if (enemiesCounts[i] > 0)
                {
                    if (items.Count <= currentItemIndex)
                    {
                        // When the pool runs out, an item is cloned from items[0] and placed under
                        // the same parent and local position, so the table can lay it out beside
                        // the others.
                        GameObject item = Instantiate(items[0].cachedGameObject) as GameObject;
                        items.Add(item.GetComponent<WaveAttackersBlockItem>());
                        items[currentItemIndex].cachedTransform.parent = items[0].cachedTransform.parent;
                        items[currentItemIndex].cachedTransform.localPosition = items[0].cachedTransform.localPosition;
                        table.allChildren.Add(items[currentItemIndex].cachedTransform);
                    }
                    items[currentItemIndex].Init(waveIndex, (EnemyType)i, enemiesCounts[i]);
                    currentItemIndex++;
                }
            }
            // A separator is instantiated and added to the table for each wave, with no reuse.
            GameObject sep = Instantiate(separatorPrefab) as GameObject;
            sep.SetActive(true);
            separators.Add(sep.GetComponent<WaveAttackersSeparator>());
            separators[separators.Count-1].Init(waveIndex);
            separators[separators.Count-1].cachedTransform.parent = separatorPrefab.transform.parent;
            separators[separators.Count-1].cachedTransform.localPosition = separatorPrefab.transform.localPosition;
            table.allChildren.Add(separators[separators.Count-1].cachedTransform);
        }

        table.Reposition();
		
		EventDispatcher.instance.Subscribe(EventTypes.NextWaveStarted, NextWaveStartedHandler);
		EventDispatcher.instance.Subscribe(EventTypes.AttackerRemove, AttackerDeathHandler);
    }
    
    public void Init(List<Wave> curBlock, int startWaveIndex, List<Wave> nextBlock)
    {
        int currentItemIndex = 0;
        int currentSepIndex = 0;
        // A rebuild clears the table and deactivates the whole pool, then reactivates only the
        // entries it needs, so unused entries stay hidden.
        table.Clear();
        foreach (WaveAttackersBlockItem i in items)
        {
            i.cachedGameObject.SetActive(false);
        }
        foreach (WaveAttackersSeparator c in separators)
        {
            c.cachedGameObject.SetActive(false);
        }
        
        // Wave indices run over curBlock followed by nextBlock. With 5 waves in curBlock, 3 in
        // nextBlock and startWaveIndex 2, indices 2 to 7 are built, and 5 to 7 read nextBlock[0]
        // to nextBlock[2].
        for (int waveIndex = startWaveIndex; waveIndex < curBlock.Count + nextBlock.Count; waveIndex++)
        {
            Wave wave = null;
            if (waveIndex < curBlock.Count)
            {
                wave = curBlock[waveIndex];
            }
            else
            {
                wave = nextBlock[waveIndex - curBlock.Count];
            }
            int[] enemiesCounts = new int[9];
            foreach (SubWave subWave in wave.subWaves)
            {
                enemiesCounts[(int)subWave.type] += subWave.count;
            }
            for (int i=0;i<enemiesCounts.Length;i++)
            {
                if (enemiesCounts[i] > 0)
                {
                    if (items.Count <= currentItemIndex)
                    {
                        GameObject item = Instantiate(items[0].cachedGameObject) as GameObject;
                        items.Add(item.GetComponent<WaveAttackersBlockItem>());
                        items[currentItemIndex].cachedTransform.parent = items[0].cachedTransform.parent;
                        items[currentItemIndex].cachedTransform.localPosition = items[0].cachedTransform.localPosition;
                    }
                    else
                    {
                        items[currentItemIndex].cachedGameObject.SetActive(true);
                    }
                    items[currentItemIndex].Init(waveIndex, (EnemyType)i, enemiesCounts[i]);
                    // Reused and cloned items are both added to the cleared table here, so every
                    // shown item takes part in the layout.
                    table.allChildren.Add(items[currentItemIndex].cachedTransform);
                    currentItemIndex++;
                }
            }
            GameObject sep = null;
            // Separators are reused by position and cloned only when the pool is exhausted; after
            // Add, currentSepIndex points to the new entry.
            if (currentSepIndex >= separators.Count)
            {
                sep = Instantiate(separatorPrefab) as GameObject;
                separators.Add(sep.GetComponent<WaveAttackersSeparator>());
            }
            else
            {
                sep = separators[currentSepIndex].cachedGameObject;
            }
            sep.SetActive(true);
            separators[currentSepIndex].Init(waveIndex);
            separators[currentSepIndex].cachedTransform.parent = separatorPrefab.transform.parent;
            separators[currentSepIndex].cachedTransform.localPosition = separatorPrefab.transform.localPosition;
            table.allChildren.Add(separators[currentSepIndex].cachedTransform);
            currentSepIndex++;
        }

        table.Reposition();
		
		EventDispatcher.instance.Subscribe(EventTypes.NextWaveStarted, NextWaveStartedHandler);
		EventDispatcher.instance.Subscribe(EventTypes.AttackerRemove, AttackerDeathHandler);
    }
	
	void NextWaveStartedHandler()
	{
        // PvP multiplayer games leave the list untouched.
        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            return;
        }
		
		// Items of the wave that just started become fully opaque, separators of earlier waves
		// fade out, and the current wave's separator is brightened.
		int curWaveIndex = GameService.instance.levelManager.waveManager.waveIndex;
		foreach (WaveAttackersBlockItem item in items)
		{
			if (item.waveIndex == curWaveIndex)
			{
				item.SetActive();
			}
		}
        
        foreach (WaveAttackersSeparator sep in separators)
        {
            if (sep.waveIndex < curWaveIndex)
            {
                sep.Hide();
            }
            if (sep.waveIndex == curWaveIndex)
            {
                sep.SetActive();
            }
        }
	}
	
	void AttackerDeathHandler(object obj)
	{
        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            return;
        }
        
		// The event payload is assumed to be an EnemyUnit.
		EnemyUnit enemy = (EnemyUnit)obj;
		
		int curWaveIndex = GameService.instance.levelManager.waveManager.waveIndex;
		foreach (WaveAttackersBlockItem item in items)
		{
			// The first item in list order that belongs to the current or an earlier wave, still
			// has enemies left and matches the type is counted down. The break limits it to one
			// item per removed enemy.
			if (item.waveIndex <= curWaveIndex)
			{
				if (item.count > 0)
				{
					if (enemy.descriptor.type == item.enemyType)
					{
						item.AttackerDeath();
						break;
					}
				}
			}
		}
	}
}
