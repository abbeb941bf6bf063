/*
 * Loading indicator dot: On lights it fully and fades it out at 2 alpha per second, which takes
 * about half a second, and calling On again restarts the fade.
 */
using UnityEngine;
using System.Collections;

class LoadingPoint : BaseBehaviour
{
	public tk2dSprite pointer;
	
	public void Off()
	{
		pointer.SetAlpha(0.0f);
	}
	
	public void On()
	{
		StopAllCoroutines();
		StartCoroutine(LightCoroutine());
	}
	
	IEnumerator LightCoroutine()
	{
		pointer.SetAlpha(1.0f);
		while (pointer.color.a > 0.0f) {
			pointer.SetAlpha(pointer.color.a - Time.deltaTime * 2.0f);
			yield return null;
		}
		
		Off();
		yield break;
	}	
}
