// Stand-in for UnityEngine's Renderer: draws its object; here it keeps whether it is shown, its material and the box its drawing covers.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool enabledValue = true;
		private Material materialValue;

		// The box the drawing covers in the transform's own space; the drawing's owner (a tk2d sprite or text) sets it.
		internal Bounds localBounds;

		public bool enabled
		{
			get { return enabledValue; }
			set { enabledValue = value; }
		}

		public Material material
		{
			get
			{
				if (materialValue == null)
				{
					materialValue = new Material();
					materialValue.name = name;
				}
				return materialValue;
			}
			set { materialValue = value; }
		}

		// The world box: localBounds placed with the transform's world position and scale.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 scale = t.lossyScale;
				Bounds b = new Bounds();
				b.center = t.position + Vector3.Scale(scale, localBounds.center);
				b.extents = new Vector3(Math.Abs(localBounds.extents.x * scale.x), Math.Abs(localBounds.extents.y * scale.y), Math.Abs(localBounds.extents.z * scale.z));
				return b;
			}
		}
	}
}
