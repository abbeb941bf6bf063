using System;
using UnityEngine;

/// <summary>
/// A position that BinaryFormatter can save (Vector3 is not serialisable): a saved tower's place.
/// </summary>
[Serializable]
public class SerializableVector3
{
	public float x;
	public float y;
	public float z;

	public SerializableVector3(Vector3 v)
	{
		x = v.x;
		y = v.y;
		z = v.z;
	}

	public Vector3 ToVector3()
	{
		return new Vector3(x, y, z);
	}
}
