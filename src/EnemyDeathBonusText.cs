/*
 * Shows a bonus string in opaque white, fades it out frame by frame, then hands its object back to
 * the temporary-object pool.
 */
using System.Collections;
using UnityEngine;

class EnemyDeathBonusText : BaseBehaviour
{
	// Public members
	public tk2dTextMesh text;

	// Methods
	public void Init(string str)
	{
		text.text = str;
		text.color = new Color(1f, 1f, 1f, 1f);
		StartCoroutine("Moving");
	}

	// Coroutines
	IEnumerator Moving()
	{
		while (text.color.a > 0f)
		{
			// Alpha drops by deltaTime times the time scale, so the fade from 1 takes about one
			// second at scale 1 and half that at scale 2.
			text.color -= new Color(0f, 0f, 0f, Time.deltaTime * GameService.instance.timeManager.timeScale);
			yield return null;
		}
		GameService.instance.oftenTemporaryObjectsManager.ReturnObject(TemporaryObjectTypes.EnemyDeathBonus, gameObject);
	}
}
