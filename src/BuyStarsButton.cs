/*
 * Shows one bank package with its store price and reward amount, and runs the purchase flow when
 * tapped. Init gets the product from the controller and fixes the reward count. BuyPackage later
 * hands that count either to the deferred-payment list or straight to the controller's static
 * crediting method. Init must run before BuyPackage, because package and resCount are only set
 * there.
 */
using UnityEngine;
using System.Collections;

class BuyStarsButton : BaseBankButton
{
	public BuyStarsController controller;
	public PurchasePackages packageType;
	public tk2dTextMesh price;
	public tk2dTextMesh result;
	/// <summary>
	/// This is the amount credited on success. Init has already doubled it if the double-purchase
	/// period is active.
	/// </summary>
	private int resCount;
	public GameObject plane;
	private IWIAPProduct package;

	public override void Init()
	{
		package = controller.GetPackage(packageType);
		price.text = package.currencyCode + " " + package.price;

		// Maps each package to its reward. For example, CrystallsPackage2 gives 1200, or 2400 with
		// doubling on.
		switch (packageType)
		{
			case PurchasePackages.StarsPackage1:
				resCount = 1000;
				break;
			case PurchasePackages.StarsPackage2:
				resCount = 3000;
				break;
			case PurchasePackages.StarsPackage3:
				resCount = 6000;
				break;
			case PurchasePackages.StarsPackage4:
				resCount = 12000;
				break;
			case PurchasePackages.StarsPackage5:
				resCount = 25000;
				break;
			case PurchasePackages.CrystallsPackage1:
				resCount = 500;
				break;
			case PurchasePackages.CrystallsPackage2:
				resCount = 1200;
				break;
			case PurchasePackages.CrystallsPackage3:
				resCount = 2500;
				break;
			case PurchasePackages.CrystallsPackage4:
				resCount = 6500;
				break;
		}

		// Relies on enum order: every value from CrystallsPackage1 onward gets the "~" prefix, and
		// earlier values get the other prefix.
		if (packageType >= PurchasePackages.CrystallsPackage1)
			result.text = "~" + resCount.ToString();
		else
			result.text = '©' + resCount.ToString();

		// The label shows the base amount plus an "x2" tag, while resCount itself is doubled, so
		// the amount credited is twice the number printed.
		if (ProfileService.instance.purchasesData.doublePurchasesTime)
		{
			result.text += "   x2";
			resCount *= 2;
		}
	}

	public void BuyPackage()
	{
		ProfileService.instance.ph.LogEvent(packageType.ToString() + ": Buy Button Click");

		ConnectChecker.CheckAndDo(delegate(bool res1)
		{
			// plane is shown while the store request is pending. It is hidden either by the
			// response or by the coroutine after 15 seconds, whichever comes first.
			plane.SetActive(true);
			StartCoroutine(PlaneOffCoroutine());

			ProfileService.instance.ph.LogEvent(packageType.ToString() + ": Request");

			IWIAPManager.Instance.PurchaseConsumableProduct(package.productId, delegate(bool res, FBDeferredPayment deferredPayment)
			{
				ProfileService.instance.ph.LogEvent(packageType.ToString() + ": Response " + res.ToString());
				plane.SetActive(false);

				if (res)
				{
					// On success, a deferred payment is given the package and reward, queued, and
					// followed by a fetch of payment info; otherwise the reward is credited at
					// once. The profile is saved in either case, but only when res is true.
					if (deferredPayment != null)
					{
						deferredPayment.package = package;
						deferredPayment.rewardValue = resCount;
						ProfileService.instance.facebookPayments.AddDeferredPayment(deferredPayment);
						IWIAPManager.Instance.GrabPaymentsInfo();
					}
					else
					{
						BuyStarsController.BuyPackage(package, resCount);
					}
					SaveLoader.Save();
				}
			});
		});
	}

	IEnumerator PlaneOffCoroutine()
	{
		yield return new WaitForSeconds(15f);
		plane.SetActive(false);
	}
}
