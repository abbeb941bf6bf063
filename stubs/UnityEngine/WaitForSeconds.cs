// Stand-in for UnityEngine's WaitForSeconds: a coroutine yielding it resumes once that much game time (Time.time, scaled) has passed.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
