/*
 * One tab of the bank window. Show and Hide fade the tab's sprites and text meshes in or out over
 * the controller's showHideTime, and FastShow and FastHide switch the content instantly. Each
 * opening subscribes the balance labels to their change events and initializes the page script,
 * and each hiding unsubscribes them. The alpha field carries the fade level between calls so that
 * an interrupted fade resumes from where it stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class ZombieBankTab : BaseBehaviour {
	public ZombieBankTabsController controller;
	public tk2dTextMesh starsBalanse;
	public tk2dTextMesh moneyBalanse;
	public tk2dTextMesh livesBalanse;
	public WindowTypes type;
	
	public MainWindowScript pageScript;
	public tk2dButton titleButton;
	public GameObject content;
	public List<tk2dBaseSprite> sprites = new List<tk2dBaseSprite>();
	public List<tk2dTextMesh> textMeshes = new List<tk2dTextMesh>();
	public List<ShopBuyElement> elements = new List<ShopBuyElement>();
	
	/// <summary>
	/// Starts fully visible, so ShowProcess does nothing until a HideProcess has lowered it.
	/// </summary>
	private float alpha = 1.0f;
	
	public void Click() {
		controller.TabClicked(this);
	}
	
	public void Show() {	
		// Stopping the running fade first keeps a hide and a show from changing alpha at the same
		// time.
		StopAllCoroutines();
		StartCoroutine(ShowProcess());
		CustomShow();
		SubscribeHandlers(true);
		pageScript.Init();
	}
	
	/// <summary>
	/// Override point for subclasses, run on animated show only.
	/// </summary>
	public virtual void CustomShow() { }
	
	public void Hide() {
		StopAllCoroutines();
		StartCoroutine(HideProcess());
		SubscribeHandlers(false);
	}
	
	/// <summary>
	/// Hides the content immediately without changing subscriptions or alpha.
	/// </summary>
	public void Close() {
		StopAllCoroutines();
		content.SetActive(false);
	}

	public virtual void BonusElementClicked(BankBonusElement clickedElement) { }
	
	public void UpgradeElementClicked(ShopUpgradeElement clickedElement) { }

	private IEnumerator ShowProcess() {
		// Alpha change per second. A showHideTime of 0.5 gives 2 per second, about 0.033 per frame
		// at 60 fps, so roughly 30 frames from 0 to 1.
		float step = 1f / controller.showHideTime;
		// Each step takes its own frame's delta, so the fade lasts showHideTime.
		float deltaTime = Time.deltaTime;

		content.SetActive(true);

		// Alpha can overshoot 1 slightly on the last frame because the step is not clamped.
		while(alpha < 1.0f) {
			deltaTime = Time.deltaTime;
			alpha += step * deltaTime;
			foreach(tk2dBaseSprite sprite in sprites) {
				// Null entries in the inspector lists are skipped.
				if(sprite == null) continue;
				Color c = sprite.color;
				c.a = alpha;
				sprite.color = c;
			}
			foreach(tk2dTextMesh textMesh in textMeshes) {
				if(textMesh == null) continue;
				Color c = textMesh.color;
				c.a = alpha;
				textMesh.color = c;
				// Commit is needed so the text mesh rebuilds with the new color.
				textMesh.Commit();
			}
			yield return null;
		}
	}
	
	private IEnumerator HideProcess() {
		float step = 1f / controller.showHideTime;
		float deltaTime = Time.deltaTime;
		
		while(alpha > 0.0f) {
			deltaTime = Time.deltaTime;
			foreach(tk2dBaseSprite sprite in sprites) {
				if(sprite == null) continue;
                Color c = sprite.color;
                // Each element's own alpha is lowered by the step, rather than set from the field,
                // so elements starting below 1 fade from their own level.
                c.a -= step * deltaTime;
				sprite.color = c;
			}
			foreach(tk2dTextMesh textMesh in textMeshes) {
				if(textMesh == null) continue;
				Color c = textMesh.color;
				c.a -= step * deltaTime;
				textMesh.color = c;
				textMesh.Commit();
			}
			alpha -= step * deltaTime;
			yield return null;
		}
		// Content is deactivated only after alpha reaches zero or below.
		content.SetActive(false);
	}

	public void FastShow() {
		content.SetActive(true);
		SubscribeHandlers(true);
		pageScript.Init();
	}
	
	public void FastHide() {
		content.SetActive(false);
		SubscribeHandlers(false);
	}

	/// <summary>
	/// Each label present gets a subscription, and each handler is called at once so the label
	/// shows the current value before any event fires. Passing false removes the same
	/// subscriptions.
	/// </summary>
	protected void SubscribeHandlers(bool _isOpened) {
		if(_isOpened) {
			if(starsBalanse != null) {
				EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, StarsChangedHandler);
				StarsChangedHandler();
			}
			if(moneyBalanse != null) {
				EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged, MoneyChangedHandler);
				MoneyChangedHandler();
			}
			if(livesBalanse != null) {
				EventDispatcher.instance.Subscribe(EventTypes.LivesCountChanged, LivesChangedHandler);
				LivesChangedHandler();
			}
		} else {
			if(starsBalanse != null) {
				EventDispatcher.instance.Unsubscribe(EventTypes.StarsCountChanged, StarsChangedHandler);
			}
			if(moneyBalanse != null) {
				EventDispatcher.instance.Unsubscribe(EventTypes.LevelMoneyCountChanged, MoneyChangedHandler);
			}
			if(livesBalanse != null) {
				EventDispatcher.instance.Unsubscribe(EventTypes.LivesCountChanged, LivesChangedHandler);
			}
		}
	}
	
	private void StarsChangedHandler() {
		starsBalanse.text = ProfileService.instance.commonData.stars.ToString();
	}
	
	private void MoneyChangedHandler() {
		// Money and lives belong to the current level, so "-" is shown when no level is loaded.
		if(ProfileService.instance.currentLevelData == null) {
			moneyBalanse.text = "-";
		} else {
			moneyBalanse.text = ProfileService.instance.currentLevelData.money.ToString();
		}
	}
	
	private void LivesChangedHandler() {
		if(ProfileService.instance.currentLevelData == null) {
			livesBalanse.text = "-";
		} else {
			livesBalanse.text = ProfileService.instance.currentLevelData.lives.ToString();
		}
	}
}
