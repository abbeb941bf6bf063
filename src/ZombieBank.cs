/*
 * Bank window that slides its content up into view and opens on a chosen tab. Each InitAs method
 * calls Init, which sets up the tabs and starts the slide-in, then fast-switches to one tab.
 * CustomClose slides the content down and closes the window only after the slide finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class ZombieBank : MainWindowScript {
	public ZombieBankTabsController tabsController;
	public Vector3 openPos;
	public Vector3 closePos;
	public Transform content;
	public float speed = 100.0f;
	
	/// <summary>
	/// fromLevel is passed straight on to the tabs controller.
	/// </summary>
	public void Init(bool fromLevel = true) {
		tabsController.Init(fromLevel);
		StartCoroutine(ShowCoroutine());
	}
	
	public void InitAsBuyStars() {
		// For the stars and silver pages, the flag reflects whether a level is currently loaded.
		// The other pages always pass true.
		Init(ProfileService.instance.currentLevelData != null);
		tabsController.ShowBuyStars();
	}
	
	public void InitAsSilverPage() {
		Init(ProfileService.instance.currentLevelData != null);
		tabsController.ShowSilverPage();
	}
	
	public void InitAsLivesPage() {
		Init(true);
		tabsController.ShowLivesPage();
	}
	
	public void InitAsCrystallsPage() {
		Init(true);
		tabsController.ShowCrystallsPage();
	}
	
	public void InitAsBonusPage(BonusTypes bonusType) {
		Init(true);
		tabsController.ShowBonus(bonusType);
	}
	
	private IEnumerator ShowCoroutine() {
		while(true) {
			// Moves up at speed units per second and snaps to openPos when the next step would
			// pass it. At 100 units/s and 60 fps that is about 1.7 units per frame.
			if(content.localPosition.y + speed * Time.deltaTime > openPos.y) {
				content.localPosition = openPos;
				break;
			}		
			content.Translate(0, speed * Time.deltaTime, 0);		
			yield return null;
		}
	}
	
	public void CustomClose() {
		// Stops the slide-in so it cannot fight the slide-out.
		StopAllCoroutines();
		StartCoroutine(CloseCoroutine());
	}
	
	private IEnumerator CloseCoroutine() {
		while(true) {
			if(content.localPosition.y - speed * Time.deltaTime < closePos.y) {
				content.localPosition = closePos;
				break;
			}		
			content.Translate(0, -speed * Time.deltaTime, 0);
	  		yield return null;
		}
		// The window closes only after the content reaches closePos.
		windowController.Close();
	}
}
