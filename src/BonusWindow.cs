/*
 * Window that offers one bonus pack. Init shows the pack's sprite, count and localized text, and
 * the button grants the pack and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

class BonusWindow : MainWindowScript
{
	private BonusPack bonusPack;
	
	/// <summary>
	/// Static list shared by every window instance and created once: FireStorm and Freeze packs
	/// with three each.
	/// </summary>
	public static List<BonusPack> packs = new List<BonusPack>(){new BonusPack(BonusPackTypes.FirestormPack, 3), new BonusPack(BonusPackTypes.FreezePack, 3)};
	
	public tk2dSprite bonusSprite;
	public tk2dTextMesh bonusCount;
	public tk2dTextMesh textMesh;
	
	public void Init(BonusPack pack)
	{
		bonusPack = pack;
		
		bonusSprite.SetSprite(pack.spriteName);
		bonusCount.text = pack.count.ToString();
		textMesh.text = LanguageDispatcher.instance.GetString(pack.textTag);
	}
	
	/// <summary>
	/// Requires Init to have run first, since bonusPack is otherwise null.
	/// </summary>
	public void GetButtonClick()
	{
		bonusPack.GetBonus();
		
		windowController.Close();
	}
}
