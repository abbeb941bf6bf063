// Stand-in for UnityEngine's Vector4: a plain 4-component vector (only held in arrays by the game).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;
	}
}
