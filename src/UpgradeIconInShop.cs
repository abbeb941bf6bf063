/*
 * Shows the tower purchase PurchaseManager is running as an icon and progress bar, and only in the
 * free version. Update refreshes the icon when its object was hidden, or after Init sets
 * forceUpdate. The bar updates every frame while a purchase runs.
 */
using System.Linq;

internal class UpgradeIconInShop : BaseBehaviour
{
    public ShopTab shopTab;

    public tk2dSprite icon;

    public UnityEngine.GameObject iconGO;

    public tk2dUIProgressBar progressBar;

    protected bool forceUpdate;

    private void Awake()
    {
        // Outside the free version, the whole object is switched off at start.
        if (!GameService.instance.mainWorkflow.parameters.freeVersion)
        {
            this.cachedGameObject.SetActive(false);
        }
    }

    public void Init()
    {
        this.forceUpdate = true;
    }

    protected virtual void Update()
    {
        if (!GameService.instance.mainWorkflow.parameters.freeVersion)
        {
            return;
        }
        if (PurchaseManager.instance.towerDescriptor == null)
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
                // Without shopTab the icon sprite stays as it is, but the bar still updates.
                if (this.shopTab != null)
                {
                    ShopBuyElement shopBuyElement = null;
                    foreach (ShopUpgradesRow row in (this.shopTab.tabController as UpgradesTabsController).rows)
                    {
                        shopBuyElement = row.elements.FirstOrDefault((ShopBuyElement a) => (a as ShopUpgradeElement).upgradeType == PurchaseManager.instance.towerDescriptor.type);
                        if (shopBuyElement != null)
                        {
                            break;
                        }
                    }
                    this.icon.SetSprite(shopBuyElement.icon.spriteId);
                }
            }
            // A buyUpgrTime of 3600 with towerTimer at 900 gives 0.75, and the value rises as
            // towerTimer falls.
            this.progressBar.Value = 1f - PurchaseManager.instance.towerTimer / PurchaseManager.instance.towerDescriptor.buyUpgrTime;
        }
    }
}
