/*
 * Shows the double-purchases offer button with an hh:mm:ss countdown from PurchaseManager's timer.
 * The button hides itself when the timer runs out, and clicking it opens a one-button dialog with
 * the double_bon text and no handlers.
 */
using System;
using UnityEngine;

class DoublePurchasesItem : BaseBehaviour
{
	public tk2dTextMesh timeLabel;
	
	public void Init()
	{
		cachedGameObject.SetActive(true);
	}
	
	void Update()
	{
		// Unlike the beginner pack item, only the timer decides visibility.
		if (PurchaseManager.instance.doublePurchasesTimer <= 0)
		{
			cachedGameObject.SetActive(false);
		}
		
		// Whole seconds split into hours, minutes and seconds: 59 gives "00:00:59".
		int totalSeconds = (int)PurchaseManager.instance.doublePurchasesTimer;
					
		int hours = totalSeconds / 3600;
		int minutes = (totalSeconds - hours * 3600) / 60;
		int seconds = (totalSeconds - hours * 3600 - minutes * 60);
		
		timeLabel.text = (hours > 9 ? String.Empty : "0") + hours.ToString() + ":" +
			(minutes > 9 ? String.Empty : "0") + minutes.ToString() + ":" +
			(seconds > 9 ? String.Empty : "0") + seconds.ToString();
	}
	
	public void Click()
	{
		WindowPanelController window = WindowManager.instance.OpenWindow(WindowTypes.Dialog);
		(window.mainWindowScript as Dialog).InitAsOneButton(null, null, DialogButtonTextTypes.Ok, DialogTextTypes.double_bon);
	}
}
