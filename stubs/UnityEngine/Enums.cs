// Stand-in for UnityEngine's enums KeyCode, SystemLanguage, DeviceOrientation, ScreenOrientation, NetworkReachability and TouchScreenKeyboardType (the values the game names, with Unity's numbers).
namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace = 8,
		Escape = 27
	}

	public enum SystemLanguage
	{
		English = 10,
		Russian = 30
	}

	public enum DeviceOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0
	}
}
