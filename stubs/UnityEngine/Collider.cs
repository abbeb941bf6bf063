// Stand-in for UnityEngine's Collider: the part of an object that rays (clicks) can hit; it can be switched off.
namespace UnityEngine
{
	public class Collider : Component
	{
		private bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set { enabledValue = value; }
		}

		// Casts the ray against this collider only; a disabled collider or one on an inactive object is never hit.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabledValue || destroyed || !gameObjectValue.live || !gameObjectValue.activeInHierarchy)
			{
				return false;
			}
			float hitDistance;
			if (!Intersect(ray, out hitDistance) || hitDistance > distance)
			{
				return false;
			}
			hitInfo.collider = this;
			hitInfo.distance = hitDistance;
			hitInfo.point = ray.origin + ray.direction * hitDistance;
			return true;
		}

		// A plain collider has no shape.
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}
}
