/*
 * Wraps a sprite that shows a first sprite name and can Switch to a second one; InitAsMap makes it
 * fully transparent, and SetAlpha fades it.
 */
using UnityEngine;

class FirstTimeMapElement : BaseBehaviour 
{
	public tk2dSprite sprite;
	string firstName;
	string secondName;
	
	public void InitAsMap()
	{
		sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	public void Init(string _firstName, string _secondName)
	{
		firstName = _firstName;
		secondName = _secondName;
		sprite.SetSprite(firstName);
	}
	
	public void Switch()
	{
		sprite.SetSprite(secondName);
	}
	
	public void SetAlpha (float alpha)
	{
		sprite.SetAlpha(alpha);
	}
}
