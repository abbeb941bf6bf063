// Stand-in for UnityEngine's TouchScreenKeyboard: there is no on-screen keyboard here, so one opens already done, with the text it was given
// (unless a test sets NoKeyboardForTests: a platform where Open gives no keyboard, null).
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }
		public static bool NoKeyboardForTests;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
		{
			if (NoKeyboardForTests)
			{
				return null;
			}
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard();
			keyboard.text = text;
			keyboard.done = true;
			return keyboard;
		}
	}
}
