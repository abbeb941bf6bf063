// Stand-in for UnityEngine's Transform: position, rotation and scale relative to the parent, and the parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 localPositionValue;
		private Quaternion localRotationValue = Quaternion.identity;
		private Vector3 localScaleValue = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Inverse(parentValue.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			// Multiplies the local scales down the parent chain component by component and ignores
			// rotation, whereas Unity's lossyScale also accounts for a rotated parent with
			// non-uniform scale.
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null)
				{
					t = t.parentValue;
				}
				return t;
			}
		}

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if (parentValue == value)
				{
					return;
				}
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				bool wasActive = gameObjectValue.activeInHierarchy;
				if (parentValue != null)
				{
					parentValue.children.Remove(this);
				}
				parentValue = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value == null ? new Vector3(1f, 1f, 1f) : value.lossyScale;
				localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				bool isActive = gameObjectValue.activeInHierarchy;
				if (wasActive != isActive)
				{
					PlayerLoop.ActivationChanged(gameObjectValue, isActive);
				}
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index outside 0..childCount-1 throws the list's ArgumentOutOfRangeException here,
			// whereas Unity throws a UnityException.
			return children[index];
		}

		// Finds a child by name ("a/b" goes down a path); a placeholder gets a blank child for a name it lacks.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part && !child.destroyed)
					{
						found = child;
						break;
					}
				}
				if (found == null && t.gameObjectValue.placeholder)
				{
					found = Deserialiser.MakePlaceholderChild(t.gameObjectValue, part).transform;
				}
				if (found == null)
				{
					return null;
				}
				t = found;
			}
			return t;
		}

		// Moves along the transform's own axes.
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		// Turns about the transform's own axes, by degrees.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotationValue = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			p = Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
		}

		private static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// Copies the local placement of another transform (Instantiate).
		internal void CopyLocal(Transform other)
		{
			localPositionValue = other.localPositionValue;
			localRotationValue = other.localRotationValue;
			localScaleValue = other.localScaleValue;
		}
	}
}
