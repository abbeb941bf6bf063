using System;
using UnityEngine;

/// <summary>
/// A bar drawn by a shader that fills its sprite to Value (0..1): the attack marker's countdown.
/// The fill is kept as the sprite's scale along x.
/// </summary>
internal class ShaderBarController : BaseBehaviour
{
	public tk2dSprite sprite;
	private float _value = 1f;

	public float Value
	{
		get { return _value; }
		set
		{
			_value = Math.Max(0f, Math.Min(1f, value));
			if (sprite != null)
			{
				Vector3 scale = sprite.scale;
				scale.x = _value;
				sprite.scale = scale;
			}
		}
	}
}
