// Stand-in for UnityEngine's MeshFilter: holds the mesh its object draws.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}
}
