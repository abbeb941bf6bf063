/*
 * Runs timed shop purchases, with at most one tower upgrade and one bonus upgrade counting down at
 * a time. Each runs as a coroutine that, when its timer reaches zero, clears its slot, applies the
 * purchase to the profile and refreshes an open upgrades shop. Start times are kept as DateTime
 * ticks, so Init can resume a saved purchase and OnApplicationFocus can recompute the remaining
 * seconds from the clock. PurchaseManagerSaveData saves and restores these fields. Display
 * countdowns for the beginner pack and the double-purchases offer are restarted on each focus
 * gain.
 */
using UnityEngine;
using System.Collections;

class PurchaseManager : BaseBehaviour
{
	public UpgradeDescriptor towerDescriptor = null;
	public long towerStartTime;
	public float towerTimer;
	
	public BonusDescriptor bonusDescriptor = null;
	public long bonusStartTime;
	public float bonusTimer;
	
	public double beginnerPackTimer;
	
	public double doublePurchasesTimer;

	static PurchaseManager _instance = null;
	/// <summary>
	/// The instance is found lazily on the main workflow's object and then cached.
	/// </summary>
	public static PurchaseManager instance {
		get {
			if (_instance == null)
				_instance = GameService.instance.mainWorkflow.GetComponent<PurchaseManager>();
			return _instance;
		}
	}
	
    /// <summary>
    /// Returns false without changes while a tower upgrade is pending. A negative start time means
    /// a new purchase; otherwise it resumes one. For example, with buyUpgrTime 600 and a start
    /// 250.7 s ago, integer division by ten million ticks per second gives 250, so the timer is
    /// 350. A purchase that expired while away gets a timer at or below zero.
    /// </summary>
    public bool Init(UpgradeDescriptor _descriptor, long _startTime = -1) {
        if (towerDescriptor != null)
            return false;

        towerDescriptor = _descriptor;
		
		if (_startTime < 0) {
            towerStartTime = System.DateTime.Now.Ticks;
            towerTimer = towerDescriptor.buyUpgrTime;
		} else {
			towerStartTime = _startTime;
			long shift = (System.DateTime.Now - new System.TimeSpan(towerStartTime)).Ticks;
			towerTimer = towerDescriptor.buyUpgrTime - shift/10000000;
		}
		
		// It is started by name so that Reset can stop it by name.
		StartCoroutine("TowerCoroutine");
		
        return true;
	}
	
	public bool Init(BonusDescriptor _descriptor, long _startTime = -1) {
        if (bonusDescriptor != null)
            return false;
		
		bonusDescriptor = _descriptor;
		// The duration is the one for the level after the profile's current one, so the profile
		// must already be loaded.
		int index = (int)(ProfileService.instance.purchasesData.GetBonusItem(bonusDescriptor.type).levelType) + 1;
		float t = bonusDescriptor.upgrTime[index];
		
		if(_startTime < 0) {
			bonusStartTime = System.DateTime.Now.Ticks;
			bonusTimer = t;
		} else {
			bonusStartTime = _startTime;
			long shift = (System.DateTime.Now - new System.TimeSpan(bonusStartTime)).Ticks;
			bonusTimer = t - shift / 10000000;
		}
		
		StartCoroutine("BonusCoroutine");

		return true;
	}
	
	public void InitBeginnerPack() {
		StopCoroutine("BeginnerPackCoroutine");
		StartCoroutine("BeginnerPackCoroutine");
	}
	
	public void InitDoublePurchasesBonus() {
		StopCoroutine("DoublePurchasesCoroutine");
		StartCoroutine("DoublePurchasesCoroutine");
	}

    IEnumerator TowerCoroutine() {
		
		// This first phase always lasts about 0.1 s of frames, even when the timer is already at
		// or below zero.
		float tempTimer = 0.1f;
		while(tempTimer > 0) {
			tempTimer -= Time.deltaTime;
			towerTimer -= Time.deltaTime;
			yield return null;
		}
		
        while(towerTimer > 0) {
            towerTimer -= Time.deltaTime;
            yield return null;
		}
		
        if (GameService.instance.mainWorkflow.parameters.freeVersion)
            yield return null;

        UpgradeDescriptor ud = towerDescriptor;
        // The slot is cleared before applying, so a new Init is accepted and a save no longer
        // lists this upgrade.
        towerDescriptor = null;
        ProfileService.instance.purchasesData.BuyUpgrade(ud);

        WindowPanelController wpc = WindowManager.instance.GetWindowController(WindowTypes.UpgradesShop);
        if (wpc != null)
            (wpc.mainWindowScript as ZombieShop).tabsController.ReinitUpgrades();

        EventDispatcher.instance.FireEvent(EventTypes.BuyUpgrade);
		EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", ud.shopPrice.ToString() }, { "target", "upgrade_" + ud.type.ToString() } });
    }
	
	IEnumerator BonusCoroutine() {
		
		float tempTimer = 0.1f;
		while(tempTimer > 0) {
			tempTimer -= Time.deltaTime;
			bonusTimer -= Time.deltaTime;
			yield return null;
		}
		
		while(bonusTimer > 0) {
			bonusTimer -= Time.deltaTime;
			yield return null;
		}
		
		if (GameService.instance.mainWorkflow.parameters.freeVersion)
			yield return null;

		BonusDescriptor bd = bonusDescriptor;
		bonusDescriptor = null;
		
		// Raises the bonus by one level from the profile's current level.
		ProfileService.instance.purchasesData.BuyBonusUpgrade(bd.type, ProfileService.instance.purchasesData.GetBonusItem(bd.type).levelType + 1);

		WindowPanelController wpc = WindowManager.instance.GetWindowController(WindowTypes.UpgradesShop);
        if (wpc != null)
            (wpc.mainWindowScript as ZombieShop).tabsController.ReinitBonuses();
	}
	
	IEnumerator BeginnerPackCoroutine() {
		yield return null;
		// At start the focus comes before the loading screen has loaded the profile.
		while (!ProfileService.created)
			yield return null;
		
		if(ProfileService.instance.purchasesData.beginnerPackShowTime > 0L && !ProfileService.instance.purchasesData.beginnerPackBuyed) {
			// This is the remaining seconds of a 24-hour window from the show time, so a pack
			// shown 3600 s ago leaves 82800. The loop also ends once the pack is bought.
			beginnerPackTimer = 3600 * 24 - ((System.DateTime.Now.Ticks - ProfileService.instance.purchasesData.beginnerPackShowTime) / 10000000);
			while(beginnerPackTimer > 0 && !ProfileService.instance.purchasesData.beginnerPackBuyed) {
				beginnerPackTimer -= Time.deltaTime;
				yield return null;
			}
		}
	}
	
	IEnumerator DoublePurchasesCoroutine() {
		yield return null;
		// At start the focus comes before the loading screen has loaded the profile.
		while (!ProfileService.created)
			yield return null;
		
		if(ProfileService.instance.purchasesData.doublePurchasesTime && ProfileService.instance.purchasesData.doublePurchasesEndTime > 0L) {
			// This is the whole seconds until the end time. If the end time has already passed,
			// the loop is skipped and the flag is cleared at once.
			doublePurchasesTimer = (ProfileService.instance.purchasesData.doublePurchasesEndTime - System.DateTime.Now.Ticks) / 10000000;
			while(doublePurchasesTimer > 0) {
				doublePurchasesTimer -= Time.deltaTime;
				yield return null;
			}
			
			ProfileService.instance.purchasesData.doublePurchasesTime = false;
		}
	}

    public void Reset() {
        // The running countdowns end with their upgrades.
        StopCoroutine("TowerCoroutine");
        StopCoroutine("BonusCoroutine");
        // With both slots empty, Init accepts new purchases again.
        towerDescriptor = null;
        bonusDescriptor = null;
    }
	
	void OnApplicationFocus(bool val) {
		if(val) {
			// Recomputes from the stored start ticks as Init does, so time spent without focus is
			// counted from the clock.
			if(towerDescriptor != null) {
				long shift = (System.DateTime.Now - new System.TimeSpan(towerStartTime)).Ticks;
				towerTimer = towerDescriptor.buyUpgrTime - shift / 10000000;
			}
			
			if(bonusDescriptor != null) {
				int index = (int)(ProfileService.instance.purchasesData.GetBonusItem(bonusDescriptor.type).levelType) + 1;
				float t = bonusDescriptor.upgrTime[index];
				long shift = (System.DateTime.Now - new System.TimeSpan(bonusStartTime)).Ticks;
				bonusTimer = t - shift / 10000000;
			}
			
			// Restarting reruns the profile checks and recomputes the offer timers from the clock.
			StopCoroutine("BeginnerPackCoroutine");
			StartCoroutine("BeginnerPackCoroutine");
			
			StopCoroutine("DoublePurchasesCoroutine");
			StartCoroutine("DoublePurchasesCoroutine");
		}
	}
	
	void OnApplicationPause(bool val) {
	}
}
