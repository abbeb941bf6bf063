using System;

/// <summary>
/// One extra parameter a built tower was upgraded in (attack, attack speed, range): the factor its
/// base value is multiplied by and how many times it was bought. Saved with the tower.
/// </summary>
[Serializable]
public class AdditTowerParameterDescriptor
{
	public float koef = 1f;
	public int count = 0;
}
