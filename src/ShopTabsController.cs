/*
 * Switches between the shop's tabs and routes element clicks to the shared ShopElementInfo panel.
 * currentTabIndex tracks the one current tab. TabClicked fades the old tab out and the new one in
 * and logs which tab opened. ShowUpgrade swaps tabs instantly to jump to one upgrade. Several
 * methods address tabs by fixed index, so the tabs list must hold at least five entries in the
 * expected order.
 */
using System.Linq;

internal class ShopTabsController : BaseBehaviour
{
    /// <summary>
    /// Seconds for a full fade. Each ShopTab reads it to derive its alpha step per second.
    /// </summary>
    public float showHideTime;

    private int currentTabIndex;

    public ShopElementInfo shopElementInfo;

    public UnityEngine.GameObject forceUpgradeButtonPlane;

    public System.Collections.Generic.List<ShopTab> tabs = new System.Collections.Generic.List<ShopTab>();

    /// <summary>
    /// Initializes the first tab's elements. Every later tab is closed instantly and its
    /// controller, if any, initialized.
    /// </summary>
    public void Init()
    {
        if (this.tabs.Count > 0)
        {
            this.TabClicked(this.tabs[0]);
            foreach (ShopBuyElement element in this.tabs[0].elements)
            {
                element.Init();
            }
            for (int i = 1; i < this.tabs.Count; i++)
            {
                this.tabs[i].Close();
                if (this.tabs[i].tabController != null)
                {
                    this.tabs[i].tabController.Init();
                }
            }
        }
    }

    public void ReinitUpgrades()
    {
        // Index 0 is the tab logged as Upgrades. It is refreshed only while its object is active,
        // and ReinitBonuses does the same for index 2.
        if (this.tabs[0].cachedGameObject.activeSelf)
        {
            this.tabs[0].tabController.Reinit();
        }
    }

    public void ReinitBonuses()
    {
        if (this.tabs[2].cachedGameObject.activeSelf)
        {
            this.tabs[2].tabController.Reinit();
        }
    }

    public void ShowBonus(BonusTypes bonusType)
    {
    }

    public void ShowBonusTab()
    {
        this.TabClicked(this.tabs[2]);
    }

    /// <summary>
    /// Picks the tab by enum order: values from Tower onward go to tab 4, from BarrelSize to tab 3,
    /// from ExtraCrystalsAmount to tab 2, and the rest to tab 1. Reordering or inserting enum
    /// members changes where they land.
    /// </summary>
    public void ShowUpgrade(UpgradeTypes upgradeType)
    {
        ShopTab tab = null;
        if (upgradeType >= UpgradeTypes.Tower)
        {
            tab = this.tabs[4];
        }
        else if (upgradeType >= UpgradeTypes.BarrelSize)
        {
            tab = this.tabs[3];
        }
        else if (upgradeType >= UpgradeTypes.ExtraCrystalsAmount)
        {
            tab = this.tabs[2];
        }
        else
        {
            tab = this.tabs[1];
        }
        this.tabs[this.currentTabIndex].FastHide();
        this.currentTabIndex = this.tabs.IndexOf(tab);
        tab.FastShow();
        // First throws if no element in the tab has this upgradeType. Every element checked is
        // cast to ShopUpgradeElement.
        ShopBuyElement shopBuyElement = tab.elements.AsEnumerable<ShopBuyElement>().First((ShopBuyElement a) => (a as ShopUpgradeElement).upgradeType == upgradeType);
        this.UpgradeElementClicked(shopBuyElement as ShopUpgradeElement);
        shopBuyElement.Click();
    }

    public void TabClicked(ShopTab clickedTab)
    {
        int clickedIndex = this.tabs.IndexOf(clickedTab);
        // Clicking the current tab does nothing, not even a log event.
        if (this.currentTabIndex != clickedIndex)
        {
            this.tabs[this.currentTabIndex].Hide();
            clickedTab.Show();
            this.currentTabIndex = clickedIndex;
            string tabParam;
            switch (clickedIndex)
            {
            case 0:
                tabParam = "Upgrades";
                break;
            case 1:
                tabParam = "Base";
                break;
            case 2:
                tabParam = "Bonus";
                break;
            case 3:
                tabParam = "Friends";
                break;
            // Tab 4 and any other index are logged as Upgrades.
            default:
                tabParam = "Upgrades";
                break;
            }
            EventsService.Instance.LogEvent(FlurryLogs.ShowShop, new System.Collections.Generic.Dictionary<string, object>
			{
				{
					FlurryLogs.TabParam,
					tabParam
				}
			});
        }
    }

    public void BonusElementClicked(BankBonusElement clickedElement)
    {
        BonusDescriptor bonusDescriptor = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(clickedElement.bonusType);
        if (bonusDescriptor != null)
        {
            this.shopElementInfo.Init(bonusDescriptor, clickedElement);
        }
    }

    /// <summary>
    /// Uses the player's next descriptor for the type. If there is none, the panel keeps its
    /// previous content.
    /// </summary>
    public void UpgradeElementClicked(ShopUpgradeElement clickedElement)
    {
        UpgradeDescriptor nextUpgradeDescriptor = ProfileService.instance.purchasesData.GetNextUpgradeDescriptor(clickedElement.upgradeType);
        if (nextUpgradeDescriptor != null)
        {
            this.shopElementInfo.Init(nextUpgradeDescriptor, clickedElement);
        }
    }
}
