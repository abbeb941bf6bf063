/*
 * Shows one of two configured sprite names on a map point, chosen by Switch.
 */
using UnityEngine;

class MapPoint : BaseBehaviour 
{
	public tk2dSprite sprite;
	public string switchOnSpriteName;
	public string switchOffSpriteName;
	
	public void Switch(bool on)
	{
		if (on)
			sprite.SetSprite(switchOnSpriteName);
		else
			sprite.SetSprite(switchOffSpriteName);
	}
}
