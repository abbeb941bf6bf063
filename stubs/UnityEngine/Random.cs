// Stand-in for UnityEngine's Random: seedable pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random();

		// Restarts the sequence from a seed, so a run can be repeated.
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// min inclusive, max exclusive; when max <= min the bounds swap roles (min itself when equal).
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return generator.Next(min, max);
			}
			if (min == max)
			{
				return min;
			}
			return max + 1 + generator.Next(0, min - max);
		}

		// Both bounds inclusive.
		public static float Range(float min, float max)
		{
			float t = (float)(generator.Next() / (double)(int.MaxValue - 1));
			return min + (max - min) * t;
		}
	}
}
