// Stand-in for UnityEngine's Physics: ray casts against every enabled collider of the active objects in the scene.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		// The nearest hit within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit hit in Cast(ray, distance))
			{
				if (!any || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					any = true;
				}
			}
			return any;
		}

		public static bool Raycast(Ray ray, float distance)
		{
			return Cast(ray, distance).Count > 0;
		}

		// Every hit, in no particular order.
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray, float.PositiveInfinity).ToArray();
		}

		private static List<RaycastHit> Cast(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in PlayerLoop.LiveObjects())
			{
				foreach (Component c in go.components.ToArray())
				{
					Collider collider = c as Collider;
					RaycastHit hit;
					if (collider != null && collider.Raycast(ray, out hit, distance))
					{
						hits.Add(hit);
					}
				}
			}
			return hits;
		}
	}
}
