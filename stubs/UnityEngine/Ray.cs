// Stand-in for UnityEngine's Ray: an origin and a unit direction.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			this.direction = length > 1E-05f ? direction / length : Vector3.zero;
		}
	}
}
