/*
 * Window that sells the beginner pack. Init records when the offer was first shown and fills the
 * price from the store product whose id the IAP config lists for BeginnerPack. The buy button
 * checks connectivity, shows a processing overlay, then requests a consumable purchase. A
 * confirmed, non-deferred purchase grants the pack's contents, and any successful response saves
 * the profile and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class BeginnerPackWindow : MainWindowScript
{
	private IWIAPProduct package;
	private PurchasePackages packageType;
	public tk2dTextMesh timeLabel;
	public tk2dTextMesh priceLabel;
	public GameObject procPlane;
	
	public void Init()
	{
		// A negative show time means "not yet shown", so the first Init stamps the current ticks
		// and later calls keep that value.
		if(ProfileService.instance.purchasesData.beginnerPackShowTime < 0)
			ProfileService.instance.purchasesData.beginnerPackShowTime = DateTime.Now.Ticks;
		
		// The product is looked up only after the store's product list has loaded. First throws if
		// the config holds no BeginnerPack entry.
		if(GameService.instance.purchases != null && GameService.instance.purchases.Count > 0)
		{
			package = GameService.instance.GetProductById(GameService.instance.mainWorkflow.parameters.IAPConfig.First (a => a.package == PurchasePackages.BeginnerPack).id);
		}
		// Without a product the price label keeps whatever text it already had.
		if(package != null)
		{
			priceLabel.text = package.currencyCode + " " + package.price.ToString();
		}
	}
	
	void Update()
	{
		// Same hh:mm:ss formatting as the offer button: hours over 99 simply print more digits.
		int totalSeconds = (int)PurchaseManager.instance.beginnerPackTimer;
					
		int hours = totalSeconds / 3600;
		int minutes = (totalSeconds - hours * 3600) / 60;
		int seconds = (totalSeconds - hours * 3600 - minutes * 60);
		
		timeLabel.text = (hours > 9 ? String.Empty : "0") + hours.ToString() + ":" +
			(minutes > 9 ? String.Empty : "0") + minutes.ToString() + ":" +
			(seconds > 9 ? String.Empty : "0") + seconds.ToString();
	}
	
	public void GetButtonClick()
	{
		// The purchase starts only when the connectivity check reports true. Otherwise nothing
		// happens and no overlay appears.
		ConnectChecker.CheckAndDo(res1 => 
		{
			if(res1)
			{
				ProfileService.instance.ph.LogEvent(packageType.ToString() + ": Request");
				
				// The overlay blocks input while the store responds, for at most 30 seconds.
				StartCoroutine(ProcPlaneCoroutine());
				
				IWIAPManager.Instance.PurchaseConsumableProduct(package.productId, (res, deferredPayment) => 
				{
					ProfileService.instance.ph.LogEvent(packageType.ToString() + ": Response " + res.ToString());
					
					if(res)
					{
						// A deferred payment grants nothing here. The window still saves and
						// closes, so the rewards depend on the deferred flow completing elsewhere.
						if(deferredPayment == null)
						{
							ProfileService.instance.purchasesData.beginnerPackBuyed = true;
							ProfileService.instance.purchasesData.AddBonus (BonusTypes.Freezing, 2);
							ProfileService.instance.purchasesData.AddBonus (BonusTypes.FireStorm, 2);
                            ProfileService.instance.commonData.crystalls += 200;
                            ProfileService.instance.commonData.stars += 2000;
							ProfileService.instance.ph.LogEvent(packageType.ToString() + ": begPack was added.");
						}
						// Saving runs before closing so the granted bonuses and currencies
						// persist.
						SaveLoader.Save();
						windowController.Close();
					}
					// Runs on both success and failure, hiding the overlay as soon as the store
					// answers, even before the coroutine's 30 seconds elapse.
					procPlane.SetActive(false);
				});
			}			
		});
	}
	
	private IEnumerator ProcPlaneCoroutine()
	{
		procPlane.SetActive(true);
		var timer = 30.0f;
		while(timer > 0)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		procPlane.SetActive(false);
	}
}
