/*
 * Shows the beginner-pack offer button with a live hh:mm:ss countdown read from PurchaseManager's
 * timer each frame. The button hides itself once the timer runs out or the pack is bought, and
 * clicking it opens and initializes the pack window.
 */
using System;
using UnityEngine;

class BeginnerPackItem : BaseBehaviour
{
	public tk2dTextMesh timeLabel;
	
	public void Init()
	{
		Debug.Log("BeginnerPackItem.Init");
		cachedGameObject.SetActive(true);
	}
	
	/// <summary>
	/// Hides the item when the offer timer reaches zero or the profile marks the pack as bought;
	/// otherwise it redraws the countdown.
	/// </summary>
	void Update()
	{
		if (PurchaseManager.instance.beginnerPackTimer <= 0 || ProfileService.instance.purchasesData.beginnerPackBuyed) {
			cachedGameObject.SetActive(false);
		}
		
		// Truncates the float timer to whole seconds. For example, 3725 gives 1 hour, (3725 -
		// 3600) / 60 = 2 minutes and 5 seconds, shown as "01:02:05".
		int totalSeconds = (int)PurchaseManager.instance.beginnerPackTimer;
					
		int hours = totalSeconds / 3600;
		int minutes = (totalSeconds - hours * 3600) / 60;
		int seconds = (totalSeconds - hours * 3600 - minutes * 60);
		
		timeLabel.text = (hours > 9 ? String.Empty : "0") + hours.ToString() + ":" +
			(minutes > 9 ? String.Empty : "0") + minutes.ToString() + ":" +
			(seconds > 9 ? String.Empty : "0") + seconds.ToString();
	}
	
	public void Click()
	{
		WindowPanelController window = WindowManager.instance.OpenWindow(WindowTypes.BeginnerPackWindow);
		(window.mainWindowScript as BeginnerPackWindow).Init();
	}
}
