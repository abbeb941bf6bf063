// Stand-in for UnityEngine's Object: names, Instantiate (a deep copy), Destroy at the end of the frame, DontDestroyOnLoad and Unity's == null for destroyed objects.
using System;

namespace UnityEngine
{
	public class Object
	{
		private string objectName = "";

		// Set when Destroy has taken effect; from then on the object compares equal to null.
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static Object Instantiate(Object original)
		{
			return Deserialiser.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Deserialiser.Instantiate(original, true, position, rotation);
		}

		// The object goes at the end of the current frame (or of the next one when called between frames).
		public static void Destroy(Object obj)
		{
			PlayerLoop.QueueDestroy(obj);
		}

		// Keeps the root of the object's hierarchy when another scene is loaded.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return (object)obj != null && !obj.destroyed;
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return destroyed;
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
