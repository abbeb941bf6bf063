/*
 * Drifts the object randomly for a given number of seconds, choosing a new random velocity every
 * 0.5 to 1 seconds.
 */
using UnityEngine;
using System.Collections;

class Tornado : BaseBehaviour
{
	public void StartMoving(float time)
	{
		StartCoroutine(ProcessCoroutine(time));
	}
	
	IEnumerator ProcessCoroutine(float time)
	{
		float globalTimer = time;
		// Starting at -1 forces a velocity to be picked on the first frame.
		float timer = -1;
		float xSpeed = 0;
		float ySpeed = 0;
		
		while (true)
		{
			if (timer < 0)
			{
				timer = Random.Range(0.5f, 1f);
				// The integer overload of Random.Range excludes its maximum, so xSpeed runs from
				// -100 to 99 units per second.
				xSpeed = Random.Range(-100, 100);
				ySpeed = Random.Range(-70, 70);
			}
			timer -= Time.deltaTime;
			globalTimer -= Time.deltaTime;
			// The coroutine ends once the total time runs out, and the object stays wherever it
			// stopped.
			if (globalTimer < 0)
				break;
			
			cachedTransform.Translate(xSpeed * Time.deltaTime, ySpeed * Time.deltaTime, 0);
			
			yield return null;
		}
	}
}
