// Stand-in for UnityEngine's RaycastHit: what a ray hit, how far along it, and where.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 point { get; internal set; }
	}
}
