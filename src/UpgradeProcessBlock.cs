/*
 * Shows the live countdown of a tower upgrade or bonus upgrade held by PurchaseManager, with
 * progress and a crystal price to finish it at once. Each Init overload sets which descriptor this
 * block follows and clears the other. Update refreshes the labels each frame while that descriptor
 * is the one in progress, and asks the parent info to rebuild once nothing is in progress.
 */
using UnityEngine;

class UpgradeProcessBlock : BaseBehaviour
{
	/// <summary>
	/// Seconds of remaining time bought by one crystal; prices round up.
	/// </summary>
	private static float crystCoef = 10f;
	private UpgradeDescriptor upgrDescriptor;
	public ShopElementInfo parentInfo;
	public tk2dTextMesh timeLabel;
	public tk2dTextMesh timeLabel1;
	public tk2dTextMesh crystallsLabel;
	public tk2dUIProgressBar progressBar;
	
	public void Init(UpgradeDescriptor _descriptor)
	{
		upgrDescriptor = _descriptor;
		bonusDescriptor = null;
	}

	private BonusDescriptor bonusDescriptor;
	public void Init(BonusDescriptor _descriptor)
	{
		upgrDescriptor = null;
		bonusDescriptor = _descriptor;
	}

	void Update()
	{
		if (upgrDescriptor != null)
		{
			if (upgrDescriptor == PurchaseManager.instance.towerDescriptor)
			{
				int time = (int)PurchaseManager.instance.towerTimer;
				
				// Formats whole seconds as hh:mm:ss, so 3725 gives 01:02:05. Hours above 99 print
				// all their digits.
				string h = ((time / 3600 > 9) ? string.Empty : "0") + (time / 3600).ToString();
				int mVal = time / 60 - time / 3600 * 60;
				string m = ((mVal > 9) ? string.Empty : "0") + mVal.ToString();
				string s = ((time % 60 > 9) ? string.Empty : "0") + (time % 60).ToString();
				
				timeLabel.text = h + ":" + m + ":" + s;
				timeLabel1.text = timeLabel.text;
				
				progressBar.Value = 1.0f - PurchaseManager.instance.towerTimer / PurchaseManager.instance.towerDescriptor.buyUpgrTime;
				
				// For example, 3725 s left costs Mathf.Ceil(372.5) = 373 crystals.
				crystallsLabel.text = Mathf.Ceil(PurchaseManager.instance.towerTimer / crystCoef).ToString();
			}
			
			// Checked every frame, so Reinit runs again on each frame while no tower upgrade is
			// running.
			if (PurchaseManager.instance.towerDescriptor == null)
			{
				parentInfo.Reinit();
			}
		}
		
		if (bonusDescriptor != null)
		{
			if (bonusDescriptor == PurchaseManager.instance.bonusDescriptor)
			{
				int time = (int)PurchaseManager.instance.bonusTimer;
				
				string h = ((time / 3600 > 9) ? string.Empty : "0") + (time / 3600).ToString();
				int mVal = time / 60 - time / 3600 * 60;
				string m = ((mVal > 9) ? string.Empty : "0") + mVal.ToString();
				string s = ((time % 60 > 9) ? string.Empty : "0") + (time % 60).ToString();
				
				timeLabel.text = h + ":" + m + ":" + s;
				timeLabel1.text = timeLabel.text;
				
				LevelTypes currLevel = ProfileService.instance.purchasesData.GetBonusItem(bonusDescriptor.type).levelType;
				// The duration is taken for the level after the bonus's current one.
				progressBar.Value = 1.0f - PurchaseManager.instance.bonusTimer	/ PurchaseManager.instance.bonusDescriptor.upgrTime[(int)currLevel + 1];
				
				crystallsLabel.text = Mathf.Ceil(PurchaseManager.instance.bonusTimer / crystCoef).ToString();
			}
			
			if (PurchaseManager.instance.bonusDescriptor == null)
			{
				parentInfo.Reinit();
			}
		}
	}
	
	public void ClickFast()
	{
		int price = (int)Mathf.Ceil(PurchaseManager.instance.towerTimer / crystCoef);
		if (ProfileService.instance.commonData.crystalls >= price)
		{
			ProfileService.instance.commonData.crystalls -= price;
			
			// Pays the same rounded price shown in the label, then pushes the timer below zero.
			// Without enough crystals, the bank opens on its crystal page.
			PurchaseManager.instance.towerTimer = -1.0f;
		}
		else
		{
			WindowPanelController bank = WindowManager.instance.OpenWindow(WindowTypes.Bank);
			(bank.mainWindowScript as ZombieBank).InitAsCrystallsPage();
		}
	}
	
	public void ClickBonusFast()
	{
		int price = (int)Mathf.Ceil(PurchaseManager.instance.bonusTimer / crystCoef);
		if (ProfileService.instance.commonData.crystalls >= price)
		{
			ProfileService.instance.commonData.crystalls -= price;
			
			PurchaseManager.instance.bonusTimer = -1.0f;
		}
		else
		{
			WindowPanelController bank = WindowManager.instance.OpenWindow(WindowTypes.Bank);
			(bank.mainWindowScript as ZombieBank).InitAsCrystallsPage();
		}
	}
}
