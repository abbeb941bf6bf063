/*
 * Marks the end of one wave in the attackers list; it is dimmed for future waves and fades out
 * once its wave is over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class WaveAttackersSeparator : BaseBehaviour
{
	public int waveIndex;
	
	public List<tk2dSprite> sprites;
	
	public void Init(int _waveIndex)
	{
        waveIndex = _waveIndex;
        if (waveIndex > GameService.instance.levelManager.waveManager.waveIndex)
		{
			Color color = new Color(1f, 1f, 1f, 0.5f);
			foreach (tk2dSprite s in sprites)
			{
				s.color = color;
			}
		}
    }
    
    public void SetActive()
	{
        Color color = new Color(1f, 1f, 1f, 1f);
        foreach (tk2dSprite s in sprites)
        {
            s.color = color;
        }
    }
    
    public void Hide()
    {
        // Only an active separator fades; coroutines cannot start on an inactive object.
        if (cachedGameObject.activeSelf)
            StartCoroutine(RemoveThisCoroutine());
    }
    
    IEnumerator RemoveThisCoroutine()
	{
		// The fade ends when the first sprite's alpha reaches zero, and then the table is
		// repositioned.
		while (sprites[0].color.a > 0)
		{
            foreach (tk2dSprite sprite in sprites)
            {
                sprite.color -= new Color(0, 0, 0, Time.deltaTime);
            }		
			yield return null;
		}
		
		cachedGameObject.SetActive(false);
		GameService.instance.screenUIController.waveAttackersBlock.table.Reposition();
	}
}
