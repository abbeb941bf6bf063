// Stand-in for UnityEngine's Mesh: keeps the vertices, uvs, colours and triangles it is given.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public Color32[] colors32 { get; set; }
		public int[] triangles { get; set; }

		public void RecalculateBounds()
		{
		}
	}
}
