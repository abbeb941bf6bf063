/*
 * Places the tower slot menu panel over a chosen slot. The slot's world position is converted into
 * GUI coordinates relative to the scale camera and raised by 2000 on y. The result is clamped
 * inside the screen minus per-edge margins, and then the menu is initialized for that slot. Only
 * one slot is bound at a time: BeforeOpen closes a panel still bound to a slot, and Close(slot)
 * acts only for the bound slot. Both lifecycle hooks are overridden as empty, so this panel
 * neither pauses nor resumes the game.
 */
using UnityEngine;

internal class TowerSlotMenuPanelController : WindowPanelController
{
	private TowerTargetPlace towerTargetPlace;
	
	/// <summary>
	/// Screen-edge margins in GUI units, in the order left, right, bottom, top.
	/// </summary>
	public float[] borderDelta = new float[4];
	
	private void Awake()
	{
		gameObject.SetActive(false);
		WindowManager.instance.InitWindow(WindowTypes.TowerSlotMenu, this);
	}
	
	public void SetTowerSlot(TowerTargetPlace _towerTargetPlace)
	{
		towerTargetPlace = _towerTargetPlace;
		
		// Example: slot x 300, camera x 100 and curScale 2 give x = 100.
		cachedTransform.position = new Vector3(
			(towerTargetPlace.cachedTransform.position.x - GameService.instance.worldScaling.scaleCamera.transform.position.x) / GameService.instance.worldScaling.curScale,
			(towerTargetPlace.cachedTransform.position.y - GameService.instance.worldScaling.scaleCamera.transform.position.y) / GameService.instance.worldScaling.curScale + 2000.0f,
			-8.0f);
		// The shadow's world position is captured after the panel moves and written back after
		// Init, so any change Init makes to it is undone.
		Vector3 towerShadowPosition = ((TowerSlotMenu)mainWindowScript).towerShadow.transform.position;
		// The GUI height always works out to 768. The width follows the aspect ratio: 1024x768 and
		// 2048x1536 screens both give 1024.
		float GUIscaleFactor = 768.0f / Screen.height;
		float curHeight = GUIscaleFactor * Screen.height;
		float curWidth = GUIscaleFactor * Screen.width;
		Vector3 newPos = cachedTransform.position;
		// Example: with a width of 1024 and a left margin of 100, x cannot go below -412. The y
		// limits carry the same +2000 offset as the position.
		newPos.x = Mathf.Max(newPos.x, -curWidth / 2.0f + borderDelta[0]);
		newPos.x = Mathf.Min(newPos.x, curWidth / 2.0f - borderDelta[1]);
		newPos.y = Mathf.Max(newPos.y, -curHeight / 2.0f + borderDelta[2] + 2000.0f);
		newPos.y = Mathf.Min(newPos.y, curHeight / 2.0f - borderDelta[3] + 2000.0f);
		cachedTransform.position = newPos;
		((TowerSlotMenu)mainWindowScript).Init(towerTargetPlace);
		((TowerSlotMenu)mainWindowScript).towerShadow.transform.position = towerShadowPosition;
	}
	
	public override void BeforeOpen()
	{
		// Closing runs Hide, the empty AfterClose and the window manager's close, and then unbinds
		// the slot.
		if (towerTargetPlace != null)
		{
			Close();
			towerTargetPlace = null;
		}
	}
	
	public override void AfterOpen()
	{
	}
	
	public override void AfterClose()
	{
	}
	
	public void Close(TowerTargetPlace _towerTargetPlace)
	{
		// A request for any slot other than the bound one is ignored. A matching close also hides
		// the heroes panel and recentres the shadow.
		if (towerTargetPlace == _towerTargetPlace)
		{
			Close();
			GameService.instance.screenUIController.HideHeroesPanel();
			((TowerSlotMenu)mainWindowScript).towerShadow.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			towerTargetPlace = null;
		}
	}
}
