/// <summary>
/// Fills one shop detail panel for the upgrade or bonus element selected last, and carries out
/// purchases from it. Each Init stores the descriptor and element in currentDescriptor and
/// currentElement and writes the texts. It then shows or hides the buy button, stat label, timer,
/// in-progress block and warning, based on the player's saved purchases and the purchase
/// PurchaseManager is running. The buy handlers read those two fields back, so the last Init
/// decides what a button buys. Init also raises a flag that Update uses to reposition the layout
/// tables.
/// </summary>
internal class ShopElementInfo : BaseBehaviour
{
    public UnityEngine.GameObject rifleGoal;

    public UnityEngine.GameObject machineGoal;

    public UnityEngine.GameObject airGoal;

    public tk2dTextMesh elName;

    public tk2dTextMesh description;

    public tk2dTextMesh paramsLabel;

    public tk2dTextMesh warning;

    public tk2dTextMesh price;

    public tk2dTextMesh timeString;

    public UnityEngine.GameObject buyUpgradeButton;

    public Table goalsTable;

    public Table commonTable;

    private bool reposit;

    private bool repositNextStep;

    public UpgradeProcessBlock upgradeProcessBlock;

    public string needLevel;

    public string unlockImmed;

    /// <summary>
    /// Shared by the Init overloads and the buy handlers. The handlers cast it back to
    /// UpgradeDescriptor or BonusDescriptor, so a handler only works after the matching Init has
    /// run.
    /// </summary>
    private IShopDescriptor currentDescriptor;

    private ShopBuyElement currentElement;

    public ShopTab shopTab;

    public UnityEngine.Color disableArrowColor = new UnityEngine.Color(0.60546875f, 0.73828125f, 0.58203125f, 1f);

    public void Init(UpgradeDescriptor descriptor, ShopUpgradeElement element)
    {
        this.currentDescriptor = descriptor;
        this.currentElement = element;
        // When name or description is null, the enum name of descriptor.type is used instead.
        // Either string is then passed to LanguageDispatcher as a lookup key.
        this.elName.text = LanguageDispatcher.instance.GetString((descriptor.name != null) ? descriptor.name : descriptor.type.ToString());
        this.description.text = LanguageDispatcher.instance.GetString((descriptor.description != null) ? descriptor.description : descriptor.type.ToString());
        this.reposit = true;
        this.price.text = descriptor.shopPrice.ToString();
        // The saved next purchase for this type decides the state below, not the passed
        // descriptor. That purchase's descriptor may have a previous descriptor, whose purchase
        // must be bought first.
        PurchaseItem nextPurchaseItem = ProfileService.instance.purchasesData.GetNextPurchaseItem(descriptor.type);
        UpgradeDescriptor nextDescriptor = nextPurchaseItem.GetDescriptor();
        // The next item is already bought, so every control except name, description and price is
        // hidden.
        if (nextPurchaseItem.bought)
        {
            this.buyUpgradeButton.SetActive(false);
            this.paramsLabel.gameObject.SetActive(false);
            this.upgradeProcessBlock.cachedGameObject.SetActive(false);
            this.timeString.gameObject.SetActive(false);
            this.warning.gameObject.SetActive(false);
        }
        else if (nextDescriptor.previous == null || ProfileService.instance.purchasesData.GetPurchaseItem(nextDescriptor.previous.type, nextDescriptor.previous.upgradeLevel).bought)
        {
            // Another tower purchase or none is running, so the buy button is offered. BuyUpgrade
            // itself still refuses while any tower purchase runs.
            if (PurchaseManager.instance.towerDescriptor != descriptor)
            {
                this.upgradeProcessBlock.cachedGameObject.SetActive(false);
                // A buyUpgrTime of 0 hides the timer.
                if (descriptor.buyUpgrTime == 0)
                {
                    this.timeString.gameObject.SetActive(false);
                }
                else
                {
                    this.timeString.gameObject.SetActive(true);
                    // Formats seconds as HH:MM:SS with each part zero-padded to two digits. For
                    // 3725 the hours are 1, the minutes 62 - 60 = 2 and the seconds 5, giving
                    // "01:02:05"; hours above 99 simply grow wider.
                    string hoursText = ((descriptor.buyUpgrTime / 3600 <= 9) ? "0" : string.Empty) + (descriptor.buyUpgrTime / 3600).ToString();
                    int minutes = descriptor.buyUpgrTime / 60 - descriptor.buyUpgrTime / 3600 * 60;
                    string minutesText = ((minutes <= 9) ? "0" : string.Empty) + minutes.ToString();
                    string secondsText = ((descriptor.buyUpgrTime % 60 <= 9) ? "0" : string.Empty) + (descriptor.buyUpgrTime % 60).ToString();
                    this.timeString.text = hoursText + ":" + minutesText + ":" + secondsText;
                }
                this.paramsLabel.gameObject.SetActive(true);
                // The stats shown belong to nextDescriptor.previous and are compared with its
                // first next entry; see GetParamsText.
                this.paramsLabel.text = this.GetParamsText(nextDescriptor.previous);
                this.warning.gameObject.SetActive(false);
                this.buyUpgradeButton.SetActive(true);
            }
            else
            {
                // This descriptor is the running purchase. The stats stay visible, the buy button
                // and timer go away, and the progress block only appears in the free version.
                this.paramsLabel.gameObject.SetActive(true);
                this.paramsLabel.text = this.GetParamsText(nextDescriptor.previous);
                if (GameService.instance.mainWorkflow.parameters.freeVersion)
                {
                    this.upgradeProcessBlock.cachedGameObject.SetActive(true);
                    this.upgradeProcessBlock.Init(this.currentDescriptor as UpgradeDescriptor);
                }
                this.buyUpgradeButton.SetActive(false);
                this.timeString.gameObject.SetActive(false);
            }
        }
        else
        {
            // The previous purchase is not bought, so the warning replaces the buy controls.
            this.paramsLabel.gameObject.SetActive(true);
            this.paramsLabel.text = this.GetParamsText(nextDescriptor.previous);
            this.upgradeProcessBlock.cachedGameObject.SetActive(false);
            this.timeString.gameObject.SetActive(false);
            this.warning.gameObject.SetActive(true);
            this.buyUpgradeButton.SetActive(false);
        }
    }

    /// <summary>
    /// Вызывается из кода бонусов
    /// </summary>
    public void Init(BonusDescriptor descriptor, BankBonusElement element)
    {
    }

    /// <summary>
    /// В магазине
    /// </summary>
    public void Init(BonusDescriptor descriptor, ShopUpgradeBonusElement element)
    {
        this.currentDescriptor = descriptor;
        this.currentElement = element;
        // Unlike the upgrade overload, name and description are used as given, not looked up
        // through LanguageDispatcher. The description depends on this element's level.
        this.elName.text = descriptor.name;
        this.description.text = descriptor.GetDescription(element.levelType);
        this.reposit = true;
        BonusItem bonusItem = ProfileService.instance.purchasesData.GetBonusItem(descriptor.type);
        // Levels compare as enum values. An element at a level the player already owns shows no
        // buy controls.
        if (bonusItem.levelType >= element.levelType)
        {
            this.buyUpgradeButton.SetActive(false);
            this.upgradeProcessBlock.cachedGameObject.SetActive(false);
            this.timeString.gameObject.SetActive(false);
            this.warning.gameObject.SetActive(false);
        }
        else if (bonusItem.levelType + 1 == element.levelType)
        {
            if (PurchaseManager.instance.bonusDescriptor != descriptor)
            {
                this.buyUpgradeButton.SetActive(true);
                // Price and time arrays are indexed by the level's int value. upgrTime is read at
                // owned + 1, which equals element.levelType in this branch.
                this.price.text = descriptor.upgrPrice[(int)element.levelType].ToString();
                this.upgradeProcessBlock.cachedGameObject.SetActive(false);
                if (descriptor.upgrTime[(int)(bonusItem.levelType + 1)] == 0)
                {
                    this.timeString.gameObject.SetActive(false);
                }
                else
                {
                    this.timeString.gameObject.SetActive(true);
                    string hoursText = ((descriptor.upgrTime[(int)(bonusItem.levelType + 1)] / 3600 <= 9) ? "0" : string.Empty) + (descriptor.upgrTime[(int)(bonusItem.levelType + 1)] / 3600).ToString();
                    int minutes = descriptor.upgrTime[(int)(bonusItem.levelType + 1)] / 60 - descriptor.upgrTime[(int)(bonusItem.levelType + 1)] / 3600 * 60;
                    string minutesText = ((minutes <= 9) ? "0" : string.Empty) + minutes.ToString();
                    string secondsText = ((descriptor.upgrTime[(int)(bonusItem.levelType + 1)] % 60 <= 9) ? "0" : string.Empty) + (descriptor.upgrTime[(int)(bonusItem.levelType + 1)] % 60).ToString();
                    this.timeString.text = hoursText + ":" + minutesText + ":" + secondsText;
                }
                this.warning.gameObject.SetActive(false);
            }
            else
            {
                // This bonus is the running purchase, so the buy button is hidden and the progress
                // block is shown only in the free version.
                this.buyUpgradeButton.SetActive(false);
                if (GameService.instance.mainWorkflow.parameters.freeVersion)
                {
                    this.upgradeProcessBlock.cachedGameObject.SetActive(true);
                    this.upgradeProcessBlock.Init(this.currentDescriptor as BonusDescriptor);
                }
                this.timeString.gameObject.SetActive(false);
                this.warning.gameObject.SetActive(false);
            }
        }
        else
        {
            // The element is two or more levels beyond the owned one, so only the warning shows.
            this.buyUpgradeButton.SetActive(false);
            this.upgradeProcessBlock.cachedGameObject.SetActive(false);
            this.timeString.gameObject.SetActive(false);
            this.warning.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Init sets reposit, and this call moves it to repositNextStep and repositions in the same
    /// frame, so the first reposition comes on the first Update after Init. repositNextStep is
    /// never cleared, so every later Update repositions too. goalsTable is optional; commonTable is
    /// not.
    /// </summary>
    private void Update()
    {
        if (this.reposit)
        {
            this.repositNextStep = true;
            this.reposit = false;
        }
        if (this.repositNextStep)
        {
            if (this.goalsTable != null)
            {
                this.goalsTable.Reposition();
            }
            this.commonTable.Reposition();
        }
    }

    /// <summary>
    /// Refreshes the selected element, if any, then asks the owning tab's controller to rebuild.
    /// shopTab and its tabController must be set.
    /// </summary>
    public void Reinit()
    {
        if (this.currentElement != null)
        {
            this.currentElement.ReInit();
        }
        this.shopTab.tabController.Reinit();
    }

    /// <summary>
    /// Builds four lines joined by \r\n, using the localized range, att, att_sp and health labels.
    /// Each line holds ud's value, then in parentheses after a plus sign the value of next[0] minus
    /// it, all through FloatParser.ToString with 1. Returns an empty string when ud is null or has
    /// no next entry, which covers a descriptor with no previous.
    /// </summary>
    private string GetParamsText(UpgradeDescriptor ud)
    {
        if (ud == null || ud.next == null || ud.next.Count == 0)
        {
            return string.Empty;
        }
        return LanguageDispatcher.instance.GetString("range") + ": " + FloatParser.ToString(ud.attackRadius, 1) + " (+" + FloatParser.ToString(ud.next[0].attackRadius - ud.attackRadius, 1) + ")\r\n" + LanguageDispatcher.instance.GetString("att") + ": " + FloatParser.ToString(ud.bulletPower, 1) + " (+" + FloatParser.ToString(ud.next[0].bulletPower - ud.bulletPower, 1) + ")\r\n" + LanguageDispatcher.instance.GetString("att_sp") + ": " + FloatParser.ToString(ud.attackSpeed, 1) + " (+" + FloatParser.ToString(ud.next[0].attackSpeed - ud.attackSpeed, 1) + ")\r\n" + LanguageDispatcher.instance.GetString("health") + ": " + FloatParser.ToString(ud.health, 1) + " (+" + FloatParser.ToString(ud.next[0].health - ud.health, 1) + ")";
    }

    /// <summary>
    /// Waits one frame, then repositions the optional goals table and the common table, the same
    /// work Update does.
    /// </summary>
    private System.Collections.IEnumerator RepositionCoroutine()
    {
        yield return null;
        if (this.goalsTable != null)
        {
            this.goalsTable.Reposition();
        }
        this.commonTable.Reposition();
    }

    /// <summary>
    /// Does nothing while any tower purchase is running. With enough stars it starts the purchase
    /// with -1 as the second argument and refreshes the element; otherwise it opens the bank
    /// window.
    /// </summary>
    public void BuyUpgrade()
    {
        if (PurchaseManager.instance.towerDescriptor == null)
        {
            if (ProfileService.instance.commonData.stars >= (this.currentDescriptor as UpgradeDescriptor).shopPrice)
            {
                PurchaseManager.instance.Init(this.currentDescriptor as UpgradeDescriptor, -1L);
                this.currentElement.ReInit();
                // Stars are deducted only after the purchase has started and the element was
                // refreshed. Stars equal to the price are enough.
                ProfileService.instance.commonData.stars -= (this.currentDescriptor as UpgradeDescriptor).shopPrice;
            }
            else
            {
                // The window's main script is cast to ZombieBank, so the bank window must carry
                // that script.
                WindowPanelController windowPanelController = WindowManager.instance.OpenWindow(WindowTypes.Bank);
                (windowPanelController.mainWindowScript as ZombieBank).InitAsBuyStars();
            }
        }
    }

    /// <summary>
    /// Works like BuyUpgrade for bonuses, with differences. The price comes from upgrPrice at the
    /// selected element's level, and nothing happens while a bonus purchase runs. Too few stars do
    /// nothing, rather than opening the bank.
    /// </summary>
    public void BuyBonusUpgrade()
    {
        if (PurchaseManager.instance.bonusDescriptor == null)
        {
            int upgradePrice = (this.currentDescriptor as BonusDescriptor).upgrPrice[(int)(this.currentElement as ShopUpgradeBonusElement).levelType];
            if (ProfileService.instance.commonData.stars >= upgradePrice)
            {
                PurchaseManager.instance.Init(this.currentDescriptor as BonusDescriptor, -1L);
                this.currentElement.ReInit();
                ProfileService.instance.commonData.stars -= upgradePrice;
                // Logs the spend with the amount and a target built from the enum names, in the
                // form buy_bonus_upgrade_<bonusType>_<levelType>.
                EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"summ",
					upgradePrice.ToString()
				},
				{
					"target",
					"buy_bonus_upgrade_" + (this.currentElement as ShopUpgradeBonusElement).bonusType.ToString() + "_" + (this.currentElement as ShopUpgradeBonusElement).levelType.ToString()
				}
			});
            }
        }
    }

    public void BuyBonusButtonClick()
    {
    }

    /// <summary>
    /// Buys a bonus pack at pack2_price through TrySpendStars, and only on success grants the bonus
    /// and refreshes the element. The last Init must have been a bonus one.
    /// </summary>
    public void BuyBonusButton1Click()
    {
        BonusDescriptor bonusDescriptor = this.currentDescriptor as BonusDescriptor;
        if (ProfileService.instance.commonData.TrySpendStars(bonusDescriptor.pack2_price, true))
        {
            ProfileService.instance.purchasesData.BuyBonus(bonusDescriptor, true, false);
            this.currentElement.ReInit();
        }
    }
}
