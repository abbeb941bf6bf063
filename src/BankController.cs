/*
 * A bank window that converts stars into lives or level money at fixed package rates. Init
 * initialises every button and fills the three counters, and while the window is open UpdateLabels
 * listens for StarsCountChanged. A purchase with enough stars adds the result, subtracts the price
 * and logs the spend. Otherwise the bank window switches to its buy-stars tab.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BankController : MainWindowScript
{
    public CounterLabel livesLabel;
    public CounterLabel starsLabel;
    public CounterLabel moneyLabel;
    public List<BaseBankButton> buttons;

    /// <summary>
    /// Each package is price then result: LivesPackage2 costs 50 stars for 10 lives.
    /// </summary>
    [HideInInspector]
    public Dictionary<BuyLivesPackages, PurchasePackage> livesPackages =
        new Dictionary<BuyLivesPackages, PurchasePackage>
        {
            {
                BuyLivesPackages.LivesPackage1, new PurchasePackage(25, 1)
            },
            {
                BuyLivesPackages.LivesPackage2, new PurchasePackage(50, 10)
            },
            {
                BuyLivesPackages.LivesPackage3, new PurchasePackage(250, 100)
            },
        };
    /// <summary>
    /// For example, MoneyPackage3 costs 50 stars for 650 money.
    /// </summary>
    [HideInInspector]
    public Dictionary<BuyMoneyPackages, PurchasePackage> moneyPackages =
        new Dictionary<BuyMoneyPackages, PurchasePackage>
    {
        {
            BuyMoneyPackages.MoneyPackage1, new PurchasePackage(5, 50)
        },
        {
            BuyMoneyPackages.MoneyPackage2, new PurchasePackage(20, 250)
        },
        {
            BuyMoneyPackages.MoneyPackage3, new PurchasePackage(50, 650)
        },
    };

    public override void Init()
    {
        foreach(var button in buttons)
        {
            button.Init();
        }
        UpdateLabels();
    }

    void UpdateLabels()
    {
        livesLabel.Count(ProfileService.instance.currentLevelData.lives);
        starsLabel.Count(ProfileService.instance.commonData.stars);
        moneyLabel.Count(ProfileService.instance.currentLevelData.money);
    }

    protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
    {
        if (_isOpened)
        {
            // Subscribing only while opened keeps the labels from being refreshed after the window
            // closes.
            EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, UpdateLabels);
        }
        else
        {
            EventDispatcher.instance.Unsubscribe(EventTypes.StarsCountChanged, UpdateLabels);
        }
    }

    public void BuyLivesButtonClick(BuyLivesPackages package)
    {
        // Example: with 30 stars, LivesPackage1 (25 for 1) leaves 5 stars and adds 1 life; with 20
        // stars the buy-stars tab opens instead. The float amounts are truncated by the int casts.
        if (ProfileService.instance.commonData.stars >= livesPackages[package].price)
        {
            ProfileService.instance.currentLevelData.lives += (int)livesPackages[package].result;
            ProfileService.instance.commonData.stars -= (int)livesPackages[package].price;
            EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", livesPackages[package].price.ToString() }, { "target", "convert_to_life_id" } });
        }
        else
        {
            // The bank window's script is cast to ZombieBank; if it is another type the cast
            // yields null.
            var bankController = WindowManager.instance.GetWindowController(WindowTypes.Bank);
            (bankController.mainWindowScript as ZombieBank).tabsController.ShowBuyStars();
        }
    }

    public void BuyMoneyButtonClick(BuyMoneyPackages package)
    {
		if (ProfileService.instance.commonData.stars >= moneyPackages [package].price) {
			ProfileService.instance.currentLevelData.money += (int)moneyPackages [package].result;
			ProfileService.instance.commonData.stars -= (int)moneyPackages [package].price;
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", moneyPackages[package].price.ToString() }, { "target", "convert_to_money_id" } });
		} else {
			var bankController = WindowManager.instance.GetWindowController (WindowTypes.Bank);
			(bankController.mainWindowScript as ZombieBank).tabsController.ShowBuyStars ();
		}
    }

    public void BuyStarsButtonClick()
    {
        // Opens the bank 2 units nearer the camera than this window and shows the buy-stars view;
        // GetStarsButtonClick does the same.
        var bankController = WindowManager.instance.OpenWindow(WindowTypes.Bank, this.cachedTransform.position + new Vector3(0, 0, -2));
        var bankScript = bankController.mainWindowScript as ZombieBank;
        bankScript.InitAsBuyStars();
    }

    public void GetStarsButtonClick()
    {
        var bankController = WindowManager.instance.OpenWindow(WindowTypes.Bank, this.cachedTransform.position + new Vector3(0, 0, -2));
        var bankScript = bankController.mainWindowScript as ZombieBank;
        bankScript.InitAsBuyStars();
    }

    public void Close()
    {
        
    }
}
/// <summary>
/// Holds a price in stars and the amount granted, both as floats that are cast to int when applied.
/// </summary>
internal class PurchasePackage
{
    public float price;
    public float result;

    public PurchasePackage(float _price, float _result)
    {
        price = _price;
        result = _result;
    }
}
