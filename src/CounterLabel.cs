/*
 * Label that animates an integer value towards a new target over about 0.3 seconds, with text
 * before and after the number.
 */
using UnityEngine;
using System.Collections;

class CounterLabel : BaseBehaviour {
	public tk2dTextMesh textMesh;
	public string before;
	public string after;
	
	/// <summary>
	/// -1 marks "never set": the first Count shows its value at once without animating.
	/// </summary>
	private float curValue = -1;
	private float timerMax = 0.3f;
	
	public void Count(int nextValue) {
		if(curValue == -1) {
			curValue = nextValue;
			textMesh.text = before + ((int)curValue).ToString() + after;
		} else {
			// Stops any running count so that only the newest target animates. An inactive object
			// cannot start coroutines, so it skips the animation.
			StopAllCoroutines();
			if(gameObject.activeSelf) {
				StartCoroutine(CountCoroutine(nextValue));        
			}
		}
	}
	
	private IEnumerator CountCoroutine(int nextValue) {
		float timer = timerMax;
		// Rate per second. Going from 10 to 40 gives 30 / 0.3 = 100 per second, about 1.7 per
		// frame at 60 fps.
		float step = (nextValue - curValue) / timerMax;
		while(timer > 0) {
			float nextCurValue = curValue + step * Time.deltaTime;
			// A negative product means this frame would step past the target, so the loop stops
			// and the final lines snap to it.
			if((curValue - nextValue) * (nextCurValue - nextValue) < 0) {
				break;
			}
			textMesh.text = before + ((int)nextCurValue).ToString() + after;
			curValue = nextCurValue;
			timer -= Time.deltaTime;	
			yield return null;
		}
		curValue = nextValue;
		textMesh.text = before + ((int)curValue).ToString() + after;
	}
}
