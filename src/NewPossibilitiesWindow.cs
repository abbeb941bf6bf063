/*
 * Shows a newly unlocked bonus and grants it on Init. The profile's item for that bonus gets
 * unlockBonus added to its count and is marked bought, and then the labels and icon are filled
 * from the descriptor.
 */
using UnityEngine;

class NewPossibilitiesWindow : MainWindowScript
{
    public tk2dSprite sprite;
    public tk2dTextMesh countLabel;

    public tk2dTextMesh possName;
    public tk2dTextMesh possDescription;

    BonusDescriptor bonusDescriptor;

    public void Init(BonusDescriptor _bonusDescriptor)
    {
        bonusDescriptor = _bonusDescriptor;

        // Init changes saved purchase data, so each call adds the unlock amount again; for
        // example, unlockBonus 2 on a count of 1 gives 3, and the label shows "+2".
        ProfileService.instance.purchasesData.GetBonusItem(bonusDescriptor.type).count += bonusDescriptor.unlockBonus;
        ProfileService.instance.purchasesData.GetBonusItem(bonusDescriptor.type).bought = true;

        countLabel.text = "+" + bonusDescriptor.unlockBonus.ToString();
        possName.text = bonusDescriptor.name;
        possDescription.text = bonusDescriptor.GetDescription(LevelTypes.Level_1);
        sprite.SetSprite(GetSpriteName());
    }

    public string GetSpriteName()
    {
        // Bonus types without a case here get an empty sprite name.
        switch (bonusDescriptor.type)
        {
            case BonusTypes.Repair:
                return "infobar_35";
            case BonusTypes.Ressurection:
                return "infobar_37";
            case BonusTypes.ProtectiveBarrage:
                return "infobar_38";
            case BonusTypes.Squashing:
                return "infobar_36";
            default:
                return string.Empty;
        }
    }
}
