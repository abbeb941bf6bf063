// Stand-in for UnityEngine's Texture: an image, blank here.
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
