// Stand-in for UnityEngine's SleepTimeout: the special values of Screen.sleepTimeout.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
