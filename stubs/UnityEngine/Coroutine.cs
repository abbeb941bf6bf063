// Stand-in for UnityEngine's Coroutine: a running coroutine (a stack of IEnumerators); yielding it waits until it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		// What the coroutine waits for, the frame in which it yielded, and the time a WaitForSeconds ends.
		internal object waitFor;
		internal int yieldFrame;
		internal double resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}
}
