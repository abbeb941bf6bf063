// Stand-in for UnityEngine's Screen: a fixed 1024x768 window of unknown dpi.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1024; }
		}

		public static int height
		{
			get { return 768; }
		}

		// 0 when the density is not known, as on a desktop.
		public static float dpi
		{
			get { return 0f; }
		}

		public static bool fullScreen { get; set; }

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static int sleepTimeout { get; set; }
	}
}
