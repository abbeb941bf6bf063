/*
 * Shows the bonus purchase PurchaseManager is running, as an icon copied from the matching shop
 * element plus a progress bar. Both are hidden when no bonus purchase runs.
 */
using System.Linq;

internal class UpgradeBonusIconInShop : UpgradeIconInShop
{
    public tk2dSprite border;

    protected override void Update()
    {
        if (PurchaseManager.instance.bonusDescriptor == null)
        {
            if (this.iconGO.activeSelf)
            {
                this.iconGO.SetActive(false);
                this.progressBar.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!this.iconGO.activeSelf || this.forceUpdate)
            {
                this.forceUpdate = false;
                this.iconGO.SetActive(true);
                this.progressBar.gameObject.SetActive(true);
                ShopBuyElement shopBuyElement = null;
                // Searches every row of the tab's UpgradesTabsController for the element of the
                // running bonus type. Some row must hold one, and every element is cast to
                // ShopUpgradeBonusElement.
                foreach (ShopUpgradesRow row in (this.shopTab.tabController as UpgradesTabsController).rows)
                {
                    shopBuyElement = row.elements.FirstOrDefault((ShopBuyElement a) => (a as ShopUpgradeBonusElement).bonusType == PurchaseManager.instance.bonusDescriptor.type);
                    if (shopBuyElement != null)
                    {
                        break;
                    }
                }
                this.icon.SetSprite(shopBuyElement.icon.spriteId);
                BonusItem bonusItem = ProfileService.instance.purchasesData.GetBonusItem((shopBuyElement as ShopUpgradeBonusElement).bonusType);
                // The border sprite name is Spells_part followed by owned level + 2, so owned
                // level 1 gives Spells_part3.
                this.border.SetSprite("Spells_part" + ((int)bonusItem.levelType + 2).ToString());
            }
            BonusItem runningBonusItem = ProfileService.instance.purchasesData.GetBonusItem(PurchaseManager.instance.bonusDescriptor.type);
            // Progress is the elapsed share of the next level's time: an upgrTime of 600 with
            // bonusTimer at 150 gives 0.75.
            this.progressBar.Value = 1f - PurchaseManager.instance.bonusTimer / PurchaseManager.instance.bonusDescriptor.upgrTime[(int)(runningBonusItem.levelType + 1)];
        }
    }
}
