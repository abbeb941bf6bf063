// Stand-in for UnityEngine's Time: a simulated clock that the player loop advances by a fixed frame time times timeScale.
namespace UnityEngine
{
	public static class Time
	{
		private static float timeScaleValue = 1f;

		public static float deltaTime { get; internal set; }
		// The clock is kept in double so that a run of frames adds up without drift.
		internal static double clock;

		public static float time
		{
			get { return (float)clock; }
		}
		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return timeScaleValue; }
			set { timeScaleValue = value; }
		}
	}
}
