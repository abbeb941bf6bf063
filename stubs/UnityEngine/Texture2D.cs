// Stand-in for UnityEngine's Texture2D: a blank image (art is not written; downloads give one too).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
	}
}
