using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's helpers for 2D Toolkit sprites: setting the alpha alone, and a pulsing highlight
/// (Light) that draws the eye to a button until StopLight.
/// </summary>
static class tk2dSpriteExtends
{
	// The sprites that are lit, each with the colour it had before.
	private static Dictionary<tk2dSprite, Color> litSprites = new Dictionary<tk2dSprite, Color>();

	public static void SetAlpha(this tk2dSprite sprite, float alpha)
	{
		Color c = sprite.color;
		c.a = alpha;
		sprite.color = c;
	}

	/// <summary>
	/// Pulses in every game mode, once a second.
	/// </summary>
	public static void Light(this tk2dSprite sprite, Color color)
	{
		Light(sprite, null, color, 1f);
	}

	/// <summary>
	/// The sprite's colour pulses between color and half its brightness, speed times a second, while
	/// the game is in one of the modes (any mode when modes is null); in other modes it keeps its own
	/// colour. Lighting a lit sprite starts it anew.
	/// </summary>
	public static void Light(this tk2dSprite sprite, List<GameModes> modes, Color color, float speed)
	{
		StopLight(sprite);
		litSprites[sprite] = sprite.color;
		sprite.StartCoroutine(LightCoroutine(sprite, modes, color, speed, sprite.color));
	}

	/// <summary>
	/// Ends the pulse and gives the sprite back the colour it had before Light.
	/// </summary>
	public static void StopLight(this tk2dSprite sprite)
	{
		Color normal;
		if (litSprites.TryGetValue(sprite, out normal))
		{
			litSprites.Remove(sprite);
			sprite.StopAllCoroutines();
			sprite.color = normal;
		}
	}

	private static IEnumerator LightCoroutine(tk2dSprite sprite, List<GameModes> modes, Color color, float speed, Color normal)
	{
		float time = 0f;
		while (true)
		{
			if (modes == null || modes.Contains(GameService.instance.mode))
			{
				time += Time.deltaTime * speed;
				// 1 at the start of each period, 0.5 in the middle.
				float k = 0.75f + 0.25f * (float)Math.Cos(time * 2f * Math.PI);
				sprite.color = new Color(color.r * k, color.g * k, color.b * k, color.a);
			}
			else
			{
				sprite.color = normal;
			}
			yield return null;
		}
	}
}
