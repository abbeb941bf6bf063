/*
 * Holds the saved special-offer state and shows the icon for its bonus tier. SpecialOfferData
 * writes under the short keys "s" and "bt" but reads either those or "seconds"/"bonusType".
 * SpecialOfferBlock.Init shows or hides the block and returns whether an offer is active, which
 * BuyStarsController uses to place its title.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class SpecialOfferData: ISerializable
{
    public float seconds;
    public SpecialOfferTypes bonusType;

    public SpecialOfferData()
    {
    }

    /// <summary>
    /// Deserialisation constructor. If "seconds" is present, the long key names are used; otherwise
    /// both short keys must exist. Data written by GetObjectData always takes the second branch.
    /// </summary>
    public SpecialOfferData(SerializationInfo info, StreamingContext context)
    {
        if (info.Contains("seconds"))
        {
            seconds = info.GetSingle("seconds");
            bonusType = (SpecialOfferTypes)info.GetInt32("bonusType");
        }
        else
        {
            seconds = info.GetSingle("s");
            bonusType = (SpecialOfferTypes)info.GetInt32("bt");
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("s", seconds);
        info.AddValue("bt", (int)bonusType);
    }
}

class SpecialOfferBlock : MonoBehaviour 
{
    public tk2dSprite bonusSprite;
    public string bonusSpriteName30 = "bonus_icon_1";
    public string bonusSpriteName50 = "bonus_icon_2";
    public string bonusSpriteName80 = "bonus_icon_3";
    public string bonusSpriteName100 = "bonus_icon_4";

    /// <summary>
    /// A null result from GetSpecialOfferData hides the block and returns false. A bonus type
    /// outside the four cases keeps the sprite already set but still returns true.
    /// </summary>
    public bool Init()
    {
        SpecialOfferData data = ProfileService.instance.purchasesData.GetSpecialOfferData();

        if (data == null) // if no specOffer or time is out - hide icon and plate at BuyStars
        {
            gameObject.SetActive(false);
            return false;
        }
        gameObject.SetActive(true);

        switch (data.bonusType)
        {
            case SpecialOfferTypes.Bonus30:
                bonusSprite.SetSprite(bonusSpriteName30);
                break;
            case SpecialOfferTypes.Bonus50:
                bonusSprite.SetSprite(bonusSpriteName50);
                break;
            case SpecialOfferTypes.Bonus80:
                bonusSprite.SetSprite(bonusSpriteName80);
                break;
            case SpecialOfferTypes.Bonus100:
                bonusSprite.SetSprite(bonusSpriteName100);
                break;
        }
        return true;
    }
}
