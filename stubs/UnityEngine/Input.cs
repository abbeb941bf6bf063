// Stand-in for UnityEngine's Input: the mouse as the host's `click X Y` sets it (button down for that one frame); no keys are pressed.
namespace UnityEngine
{
	public static class Input
	{
		// The frame in which the button went down (PlayerLoop.Click).
		internal static int mouseDownFrame = -1;

		public static Vector3 mousePosition { get; internal set; }

		public static DeviceOrientation deviceOrientation
		{
			get { return default(DeviceOrientation); }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDownFrame == Time.frameCount;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseDownFrame == Time.frameCount;
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}
}
