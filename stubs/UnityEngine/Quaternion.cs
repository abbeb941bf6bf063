// Stand-in for UnityEngine's Quaternion: a rotation with Unity's Euler-angle convention (degrees, Z then X then Y).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		// Angles in degrees, each in [0, 360).
		public Vector3 eulerAngles
		{
			get
			{
				float m00 = 1f - 2f * (y * y + z * z);
				float m02 = 2f * (x * z + y * w);
				float m10 = 2f * (x * y + z * w);
				float m11 = 1f - 2f * (x * x + z * z);
				float m12 = 2f * (y * z - x * w);
				float m20 = 2f * (x * z - y * w);
				float m22 = 1f - 2f * (x * x + y * y);
				double ex = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
				double ey;
				double ez;
				if (Math.Abs(m12) < 0.999999f)
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				return new Vector3(ToDegrees(ex), ToDegrees(ey), ToDegrees(ez));
			}
			set
			{
				this = Euler(value.x, value.y, value.z);
			}
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AxisHalf(0f, 1f, 0f, y) * AxisHalf(1f, 0f, 0f, x) * AxisHalf(0f, 0f, 1f, z);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// Rotates the point by this rotation.
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(p.x, p.y, p.z);
		}

		// As in Unity: the same rotation when the dot product is within 1e-6 of 1.
		public static bool operator ==(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
		}

		public static bool operator !=(Quaternion a, Quaternion b)
		{
			return !(a == b);
		}

		private static Quaternion AxisHalf(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		private static float ToDegrees(double radians)
		{
			float d = (float)(radians * 180.0 / Math.PI);
			// Adding 0 turns -0 into 0.
			d = d % 360f + 0f;
			if (d < 0f)
			{
				d += 360f;
			}
			return d;
		}
	}
}
