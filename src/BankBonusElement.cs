/*
 * A shop card for one pack of a bonus. Init fills the icon, border, pack count, price and title
 * from the bonus descriptor and the pack index. Click spends stars and adds the pack's count to
 * the owned bonus item.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BankBonusElement : BaseBehaviour
{
    public BonusTabController tab;
    public tk2dSprite icon;
    public tk2dSprite border;
    public BonusTypes bonusType;
    public tk2dTextMesh priceLabel;
    public tk2dTextMesh countLabel;
    public tk2dTextMesh titleLabel;
    public tk2dTextMesh descriptionLabel;

    private int count;
    private int price;

    private GameObject particleObject;
    public string particleName;
    public Vector3 particlePos;

    public void Init(BonusTypes _bonusType, int index)
    {
        bonusType = _bonusType;

        var bonusDesc = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bonusType);
        // A type outside these four cases leaves the icon sprite unchanged.
        switch (bonusType)
        {
            case BonusTypes.FireStorm:
                icon.SetSprite("Spells_part11");
                break;
            case BonusTypes.Epidemic:
                icon.SetSprite("Spells_part12");
                break;
            case BonusTypes.Freezing:
                icon.SetSprite("Spells_part10");
                break;
            case BonusTypes.Repair:
                icon.SetSprite("Spells_part9");
                break;
        }
        var bonusItem = ProfileService.instance.purchasesData.GetBonusItem(bonusType);
        border.SetSprite("Spells_part" + ((int)bonusItem.levelType + 1).ToString());

        // Index 0 to 2 selects pack 1 to 3; any other index leaves count and price at their
        // previous values, which are 0 on a new component.
        switch (index)
        {
            case 0:
                count = bonusDesc.pack1_count;
                price = bonusDesc.pack1_price;
                break;
            case 1:
                count = bonusDesc.pack2_count;
                price = bonusDesc.pack2_price;
                break;
            case 2:
                count = bonusDesc.pack3_count;
                price = bonusDesc.pack3_price;
                break;
        }
        countLabel.text = "+" + count;
        priceLabel.text = "©" + " " + price;
        titleLabel.text = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bonusType).name;
        descriptionLabel.text = string.Empty;
    }

    public void Click()
    {
        // The count is added and the spend logged only when TrySpendStars reports success.
        if (ProfileService.instance.commonData.TrySpendStars(price, true))
        {
            ProfileService.instance.purchasesData.GetBonusItem(bonusType).count += count;
            EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", price.ToString() }, { "target", "bank_bonus_element" } });
        }
    }
}
