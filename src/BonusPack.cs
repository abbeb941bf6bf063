/*
 * Describes one bonus pack. The constructor maps the pack type to its bonus type, sprite name,
 * localization tag and a duration in seconds. GetBonus adds the pack's count to the profile's
 * bonuses.
 */
using UnityEngine;

public class BonusPack
{
	public BonusPackTypes bonusPackType;
	public BonusTypes bonusType;
	public int count;
	public string spriteName;
	public string textTag;
    public long seconds;
	
	public BonusPack(BonusPackTypes _bonusPackType, int _count)
	{
		bonusPackType = _bonusPackType;
		count = _count;
		
		switch(bonusPackType)
		{
		case BonusPackTypes.FirestormPack:
			bonusType = BonusTypes.FireStorm;
			spriteName = "Spells_part11";
			textTag = "bon_2";
			// 518400 seconds is six days.
			seconds = 518400;
			break;
		
		case BonusPackTypes.FreezePack:
			bonusType = BonusTypes.Freezing;
			spriteName = "Spells_part10";
			textTag = "bon_1";
			// 259200 seconds is three days.
			seconds = 259200;
			break;

		// This case sets no seconds, so the field stays 0.
		case BonusPackTypes.RessurectionPack:
			bonusType = BonusTypes.Ressurection;
			spriteName = "infobar_37";
			textTag = "bon_3";
			break;
		}
	}
	
	public void GetBonus()
	{
		ProfileService.instance.purchasesData.AddBonus(bonusType, count);
	}
}
