// Stand-in for UnityEngine's MonoBehaviour: the base of the game's scripts; the player loop sends its messages by reflection, and it runs coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine, null);
		}

		// Starts the IEnumerator method of that name (any access); StopCoroutine(name) can stop it.
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = PlayerLoop.FindMethod(GetType(), methodName, 0);
			IEnumerator routine = method == null ? null : method.Invoke(this, null) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine, methodName);
		}

		// Stops the coroutines of this behaviour started by that method name.
		public void StopCoroutine(string methodName)
		{
			PlayerLoop.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, null);
		}
	}
}
