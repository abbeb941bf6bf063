/// <summary>
/// Shows a shop entry for one level of one bonus type, whose icon shows whether the player already
/// owns that level. Init picks the sprite, ReInit runs Init and then clicks, and Click hands the
/// element to its ShopUpgradesRow. ShopElementInfo reads bonusType and levelType from it to price
/// and describe the purchase.
/// </summary>
internal class ShopUpgradeBonusElement : ShopBuyElement
{
    public BonusTypes bonusType;

    public LevelTypes levelType;

    private UnityEngine.GameObject particleObject;

    public string particleName;

    public UnityEngine.Vector3 particlePos;

    public ShopUpgradesRow row;

    public override void Init()
    {
        BonusItem bonusItem = ProfileService.instance.purchasesData.GetBonusItem(this.bonusType);
        // If this level or a higher one is owned, each of the four checked bonus types gets its
        // sprite from the first set; otherwise it gets the matching sprite from the second set.
        // Other bonus types keep their current sprite.
        if (bonusItem.levelType >= this.levelType)
        {
            if (this.bonusType != BonusTypes.Epidemic)
            {
                if (this.bonusType != BonusTypes.FireStorm)
                {
                    if (this.bonusType != BonusTypes.Freezing)
                    {
                        if (this.bonusType == BonusTypes.Repair)
                        {
                            this.icon.SetSprite("Spells_part9");
                        }
                    }
                    else
                    {
                        this.icon.SetSprite("Spells_part10");
                    }
                }
                else
                {
                    this.icon.SetSprite("Spells_part11");
                }
            }
            else
            {
                this.icon.SetSprite("Spells_part12");
            }
        }
        else
        {
            if (this.bonusType != BonusTypes.Epidemic)
            {
                if (this.bonusType != BonusTypes.FireStorm)
                {
                    if (this.bonusType != BonusTypes.Freezing)
                    {
                        if (this.bonusType == BonusTypes.Repair)
                        {
                            this.icon.SetSprite("Spells_part13");
                        }
                    }
                    else
                    {
                        this.icon.SetSprite("Spells_part14");
                    }
                }
                else
                {
                    this.icon.SetSprite("Spells_part15");
                }
            }
            else
            {
                this.icon.SetSprite("Spells_part16");
            }
        }
        // base.Init runs after the sprite is chosen, in both branches.
        base.Init();
    }

    /// <summary>
    /// Обновить иконку
    /// </summary>
    public override void ReInit()
    {
        this.Init();
        // ShopElementInfo calls ReInit after a purchase, so the row receives the click again with
        // the updated sprite.
        this.Click();
    }

    private bool EnableThis()
    {
        return true;
    }

    public override void Click()
    {
        this.row.ClickElement(this);
    }
}
