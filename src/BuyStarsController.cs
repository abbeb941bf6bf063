/*
 * Drives the bank window. When opened it refreshes its buttons and balance counters; it also
 * resolves a store product for each package, credits completed real-money purchases, trades stars
 * for lives or money, and scrolls the row of slots. GetPackage uses the store catalogue when one
 * is loaded, and otherwise builds a local product with a fixed USD price. BuyPackage is static and
 * reads only the profile and game services, so purchase callbacks can credit rewards through it
 * without an instance. Both star-trade methods go through TrySpendStars and change nothing when it
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class BuyStarsController : MainWindowScript
{
	public CounterLabel goldText;
	public CounterLabel silverText;
	public CounterLabel livesText;
	public List<BaseBankButton> buttons;
	public tk2dTextMesh timer;
    public SpecialOfferBlock specialOfferBlock;

	public Transform title;

    /// <summary>
    /// Title position used when SpecialOfferBlock.Init returns false. The next vector, 225 units
    /// further right, is used when it returns true.
    /// </summary>
    Vector3 titlePos = new Vector3(0, 210, -0.01f);
    Vector3 titlePosWithOffer = new Vector3(225, 210, -0.01f);

    public Transform slotsParent;
    public int openedSlotsCount;


	/// <summary>
	/// BuyLivesButtonClick reads each entry's price as the stars spent and its result as the lives
	/// gained.
	/// </summary>
	[HideInInspector]
	public Dictionary<BuyLivesPackages, PurchasePackage> livesPackages = new Dictionary<BuyLivesPackages, PurchasePackage>
	{
		{BuyLivesPackages.LivesPackage1, new PurchasePackage(50, 1)}, 
		{BuyLivesPackages.LivesPackage2, new PurchasePackage(100, 10)},
		{BuyLivesPackages.LivesPackage3, new PurchasePackage(500, 100)}
	};

	/// <summary>
	/// BuyMoneyButtonClick reads these entries. In PvP multiplayer the result field, not the price,
	/// becomes the star cost.
	/// </summary>
	[HideInInspector]
	public Dictionary<BuyMoneyPackages, PurchasePackage> moneyPackages = new Dictionary<BuyMoneyPackages, PurchasePackage>
	{
		{BuyMoneyPackages.MoneyPackage1, new PurchasePackage(25, 50)},
		{BuyMoneyPackages.MoneyPackage2, new PurchasePackage(125, 250)},
		{BuyMoneyPackages.MoneyPackage3, new PurchasePackage(325, 650)}
	};
	
	/// <summary>
	/// Re-initialises on every open, so the prices, counters and offer state match the current
	/// profile.
	/// </summary>
	protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
	{
		if (_isOpened)
			Init ();
	}
	
	/// <summary>
	/// Each counter is optional and skipped when unassigned. The title only moves when
	/// specialOfferBlock exists, and that block's Init also shows or hides the block itself.
	/// </summary>
	public override void Init ()
	{
		foreach(var button in buttons)
		{
			button.Init();	
		}

	    if(livesText != null)
			livesText.Count(ProfileService.instance.currentLevelData.lives);
		if(goldText != null)
			goldText.Count(ProfileService.instance.commonData.stars);
		if(silverText != null)
			silverText.Count(ProfileService.instance.currentLevelData.money); 
		if(specialOfferBlock != null)
			title.localPosition = specialOfferBlock.Init() ? titlePosWithOffer : titlePos;
	}

	
	/// <summary>
	/// With a non-empty store catalogue, the package's IAPConfig entry supplies the id to look up,
	/// and First throws if the package has no entry. Without a catalogue, a local product is built
	/// from the configured id (empty if there is none) and a hard-coded USD price. A package
	/// missing from the switch returns null.
	/// </summary>
	public IWIAPProduct GetPackage(PurchasePackages package)
	{
        IWIAPProduct res = null;
		
        Debug.Log("IAPConfig: " + GameService.instance.mainWorkflow.parameters.IAPConfig.Count + "  " + package);
        if (GameService.instance.purchases != null && GameService.instance.purchases.Count > 0)
        {
            return GameService.instance.GetProductById(GameService.instance.mainWorkflow.parameters.IAPConfig.First(a => a.package == package).id);
        }
        else
        {
            
            PurchaseDefinition purchase = GameService.instance.mainWorkflow.parameters.IAPConfig.FirstOrDefault(a => a.package == package);
            string purchaseId = string.Empty;
            if (purchase != null)
                purchaseId = purchase.id;
            
			switch(package)
			{
				case PurchasePackages.StarsPackage1:
                    res = new IWIAPProduct(purchaseId, string.Empty, "0.99", string.Empty, "USD");
					break;
				case PurchasePackages.StarsPackage2:
                    res = new IWIAPProduct(purchaseId, string.Empty, "2.99", string.Empty, "USD");
					break;
				case PurchasePackages.StarsPackage3:
                    res = new IWIAPProduct(purchaseId, string.Empty, "4.99", string.Empty, "USD");
					break;
				case PurchasePackages.StarsPackage4:
                    res = new IWIAPProduct(purchaseId, string.Empty, "9.99", string.Empty, "USD");
					break;
				case PurchasePackages.StarsPackage5:
                    res = new IWIAPProduct(purchaseId, string.Empty, "19.99", string.Empty, "USD");
					break;
                case PurchasePackages.StarsPackage6:
                    res = new IWIAPProduct(purchaseId, string.Empty, "99.99", string.Empty, "USD");
                    break;
				case PurchasePackages.CrystallsPackage1:
                    res = new IWIAPProduct(purchaseId, string.Empty, "1.99", string.Empty, "USD");
					break;
				case PurchasePackages.CrystallsPackage2:
                    res = new IWIAPProduct(purchaseId, string.Empty, "4.99", string.Empty, "USD");
					break;
				case PurchasePackages.CrystallsPackage3:
                    res = new IWIAPProduct(purchaseId, string.Empty, "10.99", string.Empty, "USD");
					break;
				case PurchasePackages.CrystallsPackage4:
                    res = new IWIAPProduct(purchaseId, string.Empty, "99.99", string.Empty, "USD");
					break;
			}
		    
		}
	    return res;

	}
	
	/// <summary>
	/// Credits res units for a completed purchase. paidMoney counts purchases: a value of zero logs
	/// the separate first-purchase event, and the count is incremented after crediting.
	/// </summary>
	public static void BuyPackage(IWIAPProduct package, int res)
	{
		if (ProfileService.instance.commonData.paidMoney == 0)
		{
			EventsService.Instance.LogEvent(FlurryLogs.PurchaseFirst, new Dictionary<string, object>{{"mission", ProfileService.instance.commonData.completedLevels.ToString()}, {"package", package.productId}});
		}

	    EventsService.Instance.LogEvent(FlurryLogs.AnyPurchase, new Dictionary<string, object> {{"count", ProfileService.instance.commonData.paidMoney.ToString()}, {"package", package.productId}});

        if(GameService.instance.levelManager != null && GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament)
		{
            EventsService.Instance.LogEvent("tournament_tap_buy_package" + res + "_stars");
		}
		else
		{
            EventsService.Instance.LogEvent("tap_buy_package" + res + "_stars");
		}

        // The product id is mapped back to its package. First throws if no IAPConfig entry
        // matches, which happens before any balance changes.
        PurchasePackages type = GameService.instance.mainWorkflow.parameters.IAPConfig.First(x => x.id.Equals(package.productId)).package;

	    // Package names containing "Crystalls" add to crystals; every other package adds to stars.
	    if (type.ToString().Contains("Crystalls"))
	    {
            ProfileService.instance.ph.LogEvent(res.ToString() + " crystalls was added.");
            ProfileService.instance.commonData.crystalls += res;
        }
        else
        {
            ProfileService.instance.ph.LogEvent(res.ToString() + " gold was added.");
            ProfileService.instance.commonData.stars += res;
        }
        ProfileService.instance.commonData.paidMoney++;
		
        EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>{{"summ", res.ToString()}, {"target", "buy_package_" + package.productId}});


        // Logs HackDetected when a purchase of 2000 or more leaves stars at no less than half of
        // res. For example, res 3000 needs stars >= 1500. Integer division means res 2001 needs
        // stars >= 1000.
        int val = 2000;
        if (res >= val && ProfileService.instance.commonData.stars >= res / 2)
		{
            EventsService.Instance.LogEvent(FlurryLogs.HackDetected, new Dictionary<string, object> { {"purchase_id", package.productId}, {"money", res.ToString()}, {"whereis", GameService.instance.mainWorkflow.GetWhereIsString()} });
        }

	}
	
	/// <summary>
	/// Lives are added and the spend is logged only when TrySpendStars succeeds for the package
	/// price.
	/// </summary>
	public void BuyLivesButtonClick(BuyLivesPackages package)
	{
		if (ProfileService.instance.commonData.TrySpendStars((int)livesPackages[package].price, true))
		{
			ProfileService.instance.currentLevelData.lives += (int)livesPackages[package].result;
			
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>{{"summ", livesPackages[package].price.ToString()}, {"target", "convert_to_life_id"}});
		}
	}

	/// <summary>
	/// For example, MoneyPackage2 costs 125 stars normally and 250 in PvP multiplayer, and gives
	/// 250 money either way. The logged summ always uses the price field.
	/// </summary>
	public void BuyMoneyButtonClick(BuyMoneyPackages package)
	{
        int price = 0; 
        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
            price = (int)moneyPackages[package].result;
        else
            price = (int)moneyPackages[package].price;

		if (ProfileService.instance.commonData.TrySpendStars(price, true))
		{
            ProfileService.instance.currentLevelData.money += (int)moneyPackages[package].result;

            EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>{{"summ", moneyPackages[package].price.ToString()}, {"target", "convert_to_money_id"}});
		}
	}



    /// <summary>
    /// Walks the opened slots from index openedSlotsCount-1 down to 1. The first button found left
    /// of world x=0 is moved to x=0 by shifting slotsParent; for example, a button at -300 moves
    /// the parent by +300. Slot 0 is never a target.
    /// </summary>
    public void OnLeft()
    {
        for (int i = openedSlotsCount - 1; i > 0; i--)
        {
            if (buttons[i].cachedTransform.position.x < 0)
            {
                slotsParent.Translate(-buttons[i].cachedTransform.position.x, 0, 0);
                break;
            }
        }
	}

    /// <summary>
    /// Walks indexes 1 to openedSlotsCount-2 upward and shifts the first button found right of x=0
    /// back to x=0. The last opened slot is never a target.
    /// </summary>
    public void OnRight()
    {
        for (int i = 1; i < openedSlotsCount - 1; i++)
        {
            if (buttons[i].cachedTransform.position.x > 0)
            {
                slotsParent.Translate(-buttons[i].cachedTransform.position.x, 0, 0);
                break;
            }
        }
	}

	
}
