// Stand-in for UnityEngine's Camera: an orthographic camera whose screen point is the world x, y (so a click at a world point casts a ray along +z there).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;

		// The enabled cameras of the active objects, in the order they were made.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject go in PlayerLoop.LiveObjects())
				{
					if (!go.activeInHierarchy)
					{
						continue;
					}
					foreach (Component c in go.components)
					{
						Camera camera = c as Camera;
						if (camera != null && camera.enabled && !camera.destroyed)
						{
							cameras.Add(camera);
						}
					}
				}
				return cameras.ToArray();
			}
		}

		// Nothing is rendered here, so the camera "being rendered" is the first one.
		public static Camera current
		{
			get
			{
				Camera[] cameras = allCameras;
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		// A ray along +z from the camera's plane through the world point (x, y).
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0f, 0f, 1f));
		}

		// z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x, position.y, transform.position.z + position.z);
		}
	}
}
