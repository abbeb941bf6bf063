/*
 * Shows a shop entry for one upgrade type. A level bar shows how many levels are bought, and a
 * particle effect stays on it while the type is unlocked. After a purchase it plays star effects
 * and marks the entries this type unlocks. A type is unlocked when its first level has no previous
 * descriptor or that previous purchase is bought.
 */
using System.Collections.Generic;
using System.Linq;

internal class ShopUpgradeElement : ShopBuyElement
{
    public UpgradeTypes upgradeType;

    public UpgradeLevelsProgressBar levelBar;

    private UnityEngine.GameObject particleObject;

    public string particleName;

    public UnityEngine.Vector3 particlePos;

    public ShopUpgradesRow row;

    public override void Init()
    {
        PurchaseItem nextPurchaseItem = ProfileService.instance.purchasesData.GetNextPurchaseItem(this.upgradeType);
        // With no next purchase item, the element is left untouched and base.Init is skipped.
        if (nextPurchaseItem == null)
        {
            return;
        }
        UpgradeDescriptor descriptor = nextPurchaseItem.GetDescriptor();
        if (nextPurchaseItem.bought)
        {
            // An already bought next item shows as 5 filled levels. Otherwise the bar shows one
            // less than the next level's int value.
            this.levelBar.Value = 5;
        }
        else
        {
            this.levelBar.Value = (int)descriptor.upgradeLevel - 1;
        }
        if (this.EnableThis())
        {
            // The effect is created once and parented to this element at particlePos. An empty
            // particleName means no effect.
            if (this.particleName != string.Empty && this.particleObject == null)
            {
                this.particleObject = GameService.instance.effectManager.PlayEffect(this.particleName);
                if (this.particleObject != null)
                {
                    this.particleObject.transform.parent = this.cachedTransform;
                    this.particleObject.transform.localPosition = this.particlePos;
                }
            }
        }
        else if (this.particleObject != null)
        {
            UnityEngine.Object.Destroy(this.particleObject);
        }
        base.Init();
    }

    /// <summary>
    /// Обновить иконку
    /// </summary>
    public override void ReInit()
    {
        this.Init();
        this.Click();
        UnityEngine.GameObject starsEffect = GameService.instance.effectManager.PlayEffect("shop_stars_effect");
        if (starsEffect != null)
        {
            // Sets layer 9 on the effect and its direct children only. Its x offset along the bar
            // is Value * 90 - 60, so Value 3 gives 210.
            starsEffect.layer = 9;
            for (int i = 0; i < starsEffect.transform.childCount; i++)
            {
                starsEffect.transform.GetChild(i).gameObject.layer = 9;
            }
            starsEffect.transform.position = this.levelBar.transform.position + new UnityEngine.Vector3(this.levelBar.Value * 90 - 60, 0f, -5f);
            // On a full bar, every element in the tab whose first level lists this type as
            // previous gets an icon effect, 0.5 lower on z than that element.
            if (this.levelBar.Value == 5)
            {
                IEnumerable<ShopBuyElement> dependentElements = this.tab.elements.AsEnumerable<ShopBuyElement>().Where(delegate(ShopBuyElement a)
                {
                    UpgradeDescriptor upgradeDescriptor = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor((a as ShopUpgradeElement).upgradeType, UpgradeLevels.Level_1);
                    return upgradeDescriptor.previous != null && upgradeDescriptor.previous.type == this.upgradeType;
                });
                foreach (ShopBuyElement element in dependentElements)
                {
                    UnityEngine.GameObject iconEffect = GameService.instance.effectManager.PlayEffect("shop_icons_effect");
                    if (iconEffect != null)
                    {
                        iconEffect.transform.position = element.cachedTransform.position + new UnityEngine.Vector3(0f, 0f, -0.5f);
                    }
                }
            }
        }
    }

    private bool EnableThis()
    {
        UpgradeDescriptor upgradeDescriptor = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(this.upgradeType, UpgradeLevels.Level_1);
        return upgradeDescriptor.previous == null || ProfileService.instance.purchasesData.GetPurchaseItem(upgradeDescriptor.previous.type, upgradeDescriptor.previous.upgradeLevel).bought;
    }

    public override void Click()
    {
        // The click goes through the row's DownHandler with a zero vector, not through
        // ClickElement as bonus elements do.
        this.row.DownHandler(new UnityEngine.Vector3(0f, 0f, 0f));
    }
}
