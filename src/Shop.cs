/*
 * Runs the shop window in two modes: Init for a plain opening, and InitAfterFinish after a level.
 * InitAfterFinish turns the close button into a next-level step and may offer a bonus pack once.
 * While the window is open, it keeps the star balance label current by subscribing to star-count
 * changes. A bank window opened from its star buttons fires OpenShop again when it closes.
 */
using UnityEngine;
using System;

class Shop : MainWindowScript
{
    public tk2dTextMesh balanseText;
    public ShopTabsController tabsController;

    public GameObject nextButton;
    public tk2dButton closeButton;

    public GameObject buyStarsButtonEffect;

    // The close button's own message, which InitAfterFinish replaces.
    private string closeMessage;

    protected override void Awake()
    {
        base.Awake();
        // The message is captured once in Awake, before InitAfterFinish can overwrite it, so Init
        // can put the close button's own message back.
        closeMessage = closeButton.messageName;
    }

    /// <summary>
    /// Plain opening from the game; the next button stays hidden, the close button just closes and
    /// the buy-stars highlight is on.
    /// </summary>
    public override void Init()
    {
        tabsController.Init();
        nextButton.SetActive(false);
        closeButton.messageName = closeMessage;

        buyStarsButtonEffect.SetActive(true);
        tabsController.shopElementInfo.buyUpgradeButton.GetComponent<tk2dSprite>().StopLight();

        EventDispatcher.instance.FireEvent(EventTypes.OpenShop);
    }

    /// <summary>
    /// Opening after a finished level: closing the shop now calls NextLevelButtonClick instead of
    /// merely closing it, until a plain Init.
    /// </summary>
    public void InitAfterFinish()
    {
        tabsController.Init();
        tabsController.ShowUpgrade(UpgradeTypes.BulletsTower);
        nextButton.SetActive(true);
        closeButton.messageName = "NextLevelButtonClick";
        tabsController.shopElementInfo.buyUpgradeButton.GetComponent<tk2dSprite>().StopLight();

        // The offer appears only on a finish where exactly 3 levels are completed, nothing has
        // been paid and the pack has not yet been shown; the flag set after opening keeps it from
        // appearing again.
        if (ProfileService.instance.commonData.completedLevels == 3 && ProfileService.instance.commonData.paidMoney == 0 &&
            !ProfileService.instance.commonData.ressurectionBonusPackShowed)
        {
            // The pack window opens at the shop's position offset by -1 in z, the same offset the
            // bank windows use.
            WindowPanelController wpc1 = WindowManager.instance.OpenWindow(WindowTypes.BonusPackWindow, cachedTransform.position + new Vector3(0, 0, -1));
            (wpc1.mainWindowScript as BonusWindow).Init(new BonusPack(BonusPackTypes.RessurectionPack, 3));
            ProfileService.instance.commonData.ressurectionBonusPackShowed = true;
        }

        buyStarsButtonEffect.SetActive(false);

        EventDispatcher.instance.FireEvent(EventTypes.OpenShop);
    }

    public void ShowBonus(BonusTypes bonusType)
    {
        tabsController.ShowBonus(bonusType);
    }

    protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
    {
        // Subscribing on open and unsubscribing on close ties the handler to the open state; the
        // direct call fills the label at once instead of waiting for the next change.
        if (_isOpened)
        {
            EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, StarsChangedHandler);
            StarsChangedHandler();
        }
        else
        {
            EventDispatcher.instance.Unsubscribe(EventTypes.StarsCountChanged, StarsChangedHandler);
        }
    }

    private void StarsChangedHandler()
    {
        // The char and the strings join into one text, so 150 stars shows as "© 150".
        balanseText.text = '©' + " " + ProfileService.instance.commonData.stars.ToString();
    }

    public void BuyStarsButtonClick()
    {
        IWFlurryWrapper.instance.LogEvent("tap_buy_stars_in_shop");

        WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.Bank, cachedTransform.position + new Vector3(0, 0, -1));
        (wpc.mainWindowScript as ZombieBank).InitAsBuyStars();
        wpc.onChangeState += WpcChangeStateHandler;
    }

    public void GetFreeStarsButtonClick()
    {
        IWFlurryWrapper.instance.LogEvent("tap_get_stars_in_shop");

        // This matches BuyStarsButtonClick apart from the logged event name; both open the bank in
        // buy-stars mode.
        WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.Bank, cachedTransform.position + new Vector3(0, 0, -1));
        (wpc.mainWindowScript as ZombieBank).InitAsBuyStars();
        wpc.onChangeState += WpcChangeStateHandler;
    }

    private void WpcChangeStateHandler(bool isOpened, bool isShowed)
    {
        // Closing the bank fires OpenShop again, the same event that both of the shop's init
        // methods fire.
        if (!isOpened)
        {
            EventDispatcher.instance.FireEvent(EventTypes.OpenShop);
        }
    }

    public void NextLevelButtonClick()
    {
        // This is reached from the next button and, after InitAfterFinish, from the close button
        // through its message name.
        GameService.instance.mainWorkflow.ToNextLevel();
    }

    
}
