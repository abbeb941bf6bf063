/*
 * A tower slot on the map that reacts to clicks from its own team. An empty slot opens the tower
 * slot menu unless the level is finished and not in infinity wave, and a filled slot passes the
 * click on to its tower. After a click, while the level runs and lives remain, the slot subscribes
 * to global mouse-down so that a later click elsewhere can close the menu or reach the tower as a
 * missclick. CloseMenu unsubscribes and closes the menu.
 */
using UnityEngine;

public class TowerTargetPlace : BaseBehaviour
{
	public tk2dSprite sprite;
	public BaseTower tower;
	public int id;
	public MouseEventReceiver receiver;
	public bool free = true;
	public Teams team = Teams.Team1;

	public void Awake()
	{
		receiver.onClick += ClickHandler;
	}

	public void Set(BaseTower _tower)
	{
		if (tower != null)
		{
			// Placing a new tower first removes the one already in the slot.
			tower.Remove();
		}
		tower = _tower;
		// Clicks on the tower's sprite go to this slot's handler as well, so tower and slot share
		// one click path.
		tower.spriteMouseEventReceiver.onClick += this.ClickHandler;
	}

	public void Reset()
	{
		// Only the reference is dropped; the tower and its click subscription are left alone.
		tower = null;
	}

	private void ClickHandler(Vector3 pos)
	{
		// Clicks on slots that belong to the other team are ignored.
		if (team != NetworkManager.Team) return;

		if (tower == null)
		{
			if (ProfileService.instance.currentLevelData.finished && !ProfileService.instance.currentLevelData.infinityWave)
				return;
				
			TowerSlotMenuPanelController towerMenu = WindowManager.instance.OpenWindow(WindowTypes.TowerSlotMenu) as TowerSlotMenuPanelController;
			towerMenu.SetTowerSlot(this);
		}
		else
		{
           tower.ClickHandler(pos);
		}

		if (!ProfileService.instance.currentLevelData.finished || ProfileService.instance.currentLevelData.infinityWave)
		{
			if(ProfileService.instance.currentLevelData.lives > 0)
				MouseDispatcher.instance.onMouseDown += MissclickHandler;
		}
	}

	private void MissclickHandler(int button, Vector3 pos, MouseEventReceiver mer)
	{
		if (tower == null)
		{
			TowerSlotMenuPanelController towerMenu = WindowManager.instance.GetWindowController(WindowTypes.TowerSlotMenu) as TowerSlotMenuPanelController;
			// The menu closes only when the click hits a receiver whose parent is not the menu and
			// the menu hasn't set noClose. A click where mer is null leaves the menu open.
			if (mer != null && mer.cachedTransform.parent != towerMenu.cachedTransform && !(towerMenu.mainWindowScript as TowerSlotMenu).noClose)
			{
				CloseMenu();
			}
		}
		else
		{
			// A click on this slot's own receiver is not passed to the tower as a missclick.
			if (mer != receiver)
			{
				tower.MissclickHandler(button, pos, mer);
			}
		}
	}

	public void CloseMenu()
	{
		MouseDispatcher.instance.onMouseDown -= MissclickHandler;
		TowerSlotMenuPanelController towerMenu = WindowManager.instance.GetWindowController(WindowTypes.TowerSlotMenu) as TowerSlotMenuPanelController;
		towerMenu.Close(this);
	}
}
