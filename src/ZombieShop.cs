/*
 * Shop window that keeps the star and crystal balance labels current and forwards tab actions to
 * its tabs controller. It listens for balance events only while open, and Init fills the labels
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

class ZombieShop: MainWindowScript
{
	public ShopTabsController tabsController;
	public tk2dTextMesh starsBalanse;
	public tk2dTextMesh crystallsBalanse;

	protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
	{
		if (_isOpened)
		{
			// These subscriptions are paired with the unsubscribes on close, so the handlers don't
			// outlive the open window.
			EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, StarsCountChangedHandler);
			EventDispatcher.instance.Subscribe(EventTypes.CrystallsCountChanged, CrystallsCountChangedHandler);
		}
		else
		{
			EventDispatcher.instance.Unsubscribe(EventTypes.StarsCountChanged, StarsCountChangedHandler);
			EventDispatcher.instance.Unsubscribe(EventTypes.CrystallsCountChanged, CrystallsCountChangedHandler);
		}
	}

	public void Init()
	{
		tabsController.Init();
		// Called directly so the labels are right before any balance event arrives.
		StarsCountChangedHandler();
		CrystallsCountChangedHandler();
	}

	public void ShowBonusTab()
	{
		tabsController.ShowBonusTab();
	}

	/// <summary>
	/// Assumes the first tab's controller is an UpgradesTabsController; otherwise the as cast gives
	/// null and the call throws.
	/// </summary>
	public void ForceOnlyUpgradeButton()
	{
		(tabsController.tabs[0].tabController as UpgradesTabsController).info.buyUpgradeButton.GetComponent<tk2dSprite>().Light(new List<GameModes>(){GameModes.WindowPause}, new Color(1, 1, 1, 1.0f), 1.0f);
	}

	public void ForceOnlyUpgradeButtonOff()
	{
		(tabsController.tabs[0].tabController as UpgradesTabsController).info.buyUpgradeButton.GetComponent<tk2dSprite>().StopLight();
	}
	
	private void StarsCountChangedHandler()
	{
		starsBalanse.text = ProfileService.instance.commonData.stars.ToString();
	}
	
	private void CrystallsCountChangedHandler()
	{
		crystallsBalanse.text = ProfileService.instance.commonData.crystalls.ToString();
	}
	
	/// <summary>
	/// Opens the bank one unit lower on z than this window, on its stars page. BuyCrystalls does
	/// the same for the crystal page.
	/// </summary>
	private void BuyStars()
	{
		WindowPanelController bank = WindowManager.instance.OpenWindow(WindowTypes.Bank, 
		                                        cachedTransform.position + new Vector3(0.0f, 0.0f, -1.0f));
		(bank.mainWindowScript as ZombieBank).InitAsBuyStars();
	}
	
	private void BuyCrystalls()
	{
		WindowPanelController bank = WindowManager.instance.OpenWindow(WindowTypes.Bank, 
		                                        cachedTransform.position + new Vector3(0.0f, 0.0f, -1.0f));
		(bank.mainWindowScript as ZombieBank).InitAsCrystallsPage();
	}
}
