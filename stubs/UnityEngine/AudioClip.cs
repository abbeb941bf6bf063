// Stand-in for UnityEngine's AudioClip: a silent clip of fixed length (sound files are not written).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// The length of a blank clip, in seconds.
		internal const float BlankLength = 1f;

		public float length
		{
			get { return BlankLength; }
		}

		public bool isReadyToPlay
		{
			get { return true; }
		}
	}
}
