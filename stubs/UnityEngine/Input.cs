// Stand-in for UnityEngine's Input: the mouse as the host's `click X Y` (button down for that one frame) and `drag` (held while it moves) set it, the two fingers of its `pinch` (touches), and the key the host's `key NAME` presses (down for one frame).
namespace UnityEngine
{
	public static class Input
	{
		// The frame in which the button went down (PlayerLoop.Click).
		internal static int mouseDownFrame = -1;
		// The last frame in which the button is still held (PlayerLoop.Drag); the release is seen the frame after.
		internal static int mouseHeldUntilFrame = -1;
		// The key that went down and its frame (PlayerLoop.PressKey).
		internal static KeyCode keyDown;
		internal static int keyDownFrame = -1;

		public static Vector3 mousePosition { get; internal set; }

		// The fingers on the screen this frame (PlayerLoop.Pinch).
		internal static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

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
			return button == 0 && mouseDownFrame <= Time.frameCount && Time.frameCount <= System.Math.Max(mouseDownFrame, mouseHeldUntilFrame);
		}

		public static bool GetKey(KeyCode key)
		{
			return GetKeyDown(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == keyDown && keyDownFrame == Time.frameCount;
		}
	}

	// A finger on the screen: where it is and how far it moved since the last frame.
	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
	}
}
