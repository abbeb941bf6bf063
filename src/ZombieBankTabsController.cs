/*
 * Controls the bank window's tabs and tracks which one is current. Init initializes every tab's
 * buy elements, shows the first tab and closes the rest. TabClicked and FastTabClicked hide the
 * current tab and show the clicked one, with or without fading. The Show methods jump to a tab by
 * its window type and log a ShowBank event for stars, silver, lives and bonus.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

class ZombieBankTabsController : BaseBehaviour {
	public List<ZombieBankTab> tabs = new List<ZombieBankTab>();
	public float showHideTime = 0.5f;
	
	/// <summary>
	/// Index into tabs of the visible tab. It starts at 0, matching Init showing the first tab.
	/// </summary>
	private int currentTabIndex = 0;
	
	public void Init(bool fromLevel) {
		if(tabs.Count > 0) {
			// When another tab is current this fades it out and starts fading tab 0 in. FastShow
			// then makes tab 0 visible and subscribed right away.
			TabClicked(tabs[0]);
			tabs[0].FastShow();
			foreach(ShopBuyElement a in tabs[0].elements) {
				a.Init();
			}
			for(int i = 1; i < tabs.Count; i++) {
				foreach(ShopBuyElement a in tabs[i].elements) {
					a.Init();
				}
				tabs[i].Close();
			}
			// Assumes at least three tabs and a BonusTabController on the third one.
			tabs[2].GetComponent<BonusTabController>().Init();
		}
	}
	
	public void TabClicked(ZombieBankTab clickedTab) {
		// Clicking the current tab does nothing. A tab missing from the list gives index -1.
		int index = tabs.IndexOf(clickedTab);
		if(currentTabIndex != index) {
			tabs[currentTabIndex].Hide();
			clickedTab.Show();
			currentTabIndex = index;
		}
	}
	
	public void FastTabClicked(ZombieBankTab clickedTab) {
		int index = tabs.IndexOf(clickedTab);
		if(currentTabIndex != index) {
			tabs[currentTabIndex].FastHide();
			clickedTab.FastShow();
			currentTabIndex = index;
		}
	}
	
	public void ShowBuyStars() {
		// First throws if no tab has the requested type.
		FastTabClicked(tabs.First(a => a.type == WindowTypes.BuyStars));
		EventsService.Instance.LogEvent(FlurryLogs.ShowBank, new Dictionary<string, object>{{FlurryLogs.TabParam, "stars"}});
	}
	
	public void ShowSilverPage() {
		FastTabClicked(tabs.First(a => a.type == WindowTypes.GetFreeStars));
		EventsService.Instance.LogEvent(FlurryLogs.ShowBank, new Dictionary<string, object>{{FlurryLogs.TabParam, "silver"}});
	}
	
	public void ShowLivesPage() {
		FastTabClicked(tabs.First(a => a.type == WindowTypes.Bank));
		EventsService.Instance.LogEvent(FlurryLogs.ShowBank, new Dictionary<string, object>{{FlurryLogs.TabParam, "lives"}});
	}
	
	public void ShowCrystallsPage() {
		FastTabClicked(tabs.First(a => a.type == WindowTypes.BuyCrystalls));
	}
	
	public void ShowBonus(BonusTypes bonusType) {
		FastTabClicked(tabs.First(a => a.type == WindowTypes.BonusPackWindow));
		// The bonus selection always goes to the third tab's controller, whichever tab matched the
		// type.
		tabs[2].GetComponent<BonusTabController>().ShowBonus(bonusType);
		EventsService.Instance.LogEvent(FlurryLogs.ShowBank, new Dictionary<string, object>{{FlurryLogs.TabParam, "bonus"}});
	}
}
