// Stand-in for UnityEngine's BoxCollider: a box given by centre and size in its transform's space (placed with the world position and scale, rotation ignored).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Rays are tested by the slab method against the box scaled and placed in world space, and a
	/// ray starting inside the box hits at distance 0.
	/// </summary>
	public class BoxCollider : Collider
	{
		private Vector3 centerValue;
		private Vector3 sizeValue = new Vector3(1f, 1f, 1f);

		public Vector3 center
		{
			get { return centerValue; }
			set { centerValue = value; }
		}

		public Vector3 size
		{
			get { return sizeValue; }
			set { sizeValue = value; }
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Vector3 c = t.position + Vector3.Scale(scale, centerValue);
			Vector3 half = new Vector3(Math.Abs(sizeValue.x * scale.x), Math.Abs(sizeValue.y * scale.y), Math.Abs(sizeValue.z * scale.z)) * 0.5f;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			distance = 0f;
			if (!Slab(ray.origin.x, ray.direction.x, c.x - half.x, c.x + half.x, ref near, ref far)
				|| !Slab(ray.origin.y, ray.direction.y, c.y - half.y, c.y + half.y, ref near, ref far)
				|| !Slab(ray.origin.z, ray.direction.z, c.z - half.z, c.z + half.z, ref near, ref far))
			{
				return false;
			}
			if (far < 0f)
			{
				return false;
			}
			distance = near < 0f ? 0f : near;
			return true;
		}

		private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(direction) < 1e-8f)
			{
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			if (t1 > t2)
			{
				float swap = t1;
				t1 = t2;
				t2 = swap;
			}
			near = Math.Max(near, t1);
			far = Math.Min(far, t2);
			return near <= far;
		}
	}
}
