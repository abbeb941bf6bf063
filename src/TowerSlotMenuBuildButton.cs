/*
 * Drives one build button of the tower slot menu. Init hides the button when the level's slot
 * bonuses exclude its tower type. Otherwise it shows the level-1 price, reduced by 5 when the
 * towerCost bonus is set. While money is below that price, the button listens for money changes
 * and stops listening once the money reaches it. Click hands the button to the parent menu.
 */
using UnityEngine;

internal class TowerSlotMenuBuildButton : BaseBehaviour
{
	public GameObject icon;
	public UpgradeTypes type;
	public UpgradeDescriptor descriptor;
	public tk2dTextMesh label;
	public TowerSlotMenu parentMenu;
	
	public void Init()
	{
		// onlyPoison hides every type except PoisonTower, and withoutBullets hides only BulletGun.
		if ((ProfileService.instance.currentLevelData.curLevelSlotBonuses.onlyPoison && type != UpgradeTypes.PoisonTower) ||
			(ProfileService.instance.currentLevelData.curLevelSlotBonuses.withoutBullets && type == UpgradeTypes.BulletGun))
		{
			cachedGameObject.SetActive(false);
		}
		else
		{
			if (descriptor == null)
			{
				descriptor = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(type, UpgradeLevels.Level_1);
			}
			
			// Example: gamePrice 70 with the towerCost bonus shows 65.
			// LevelMoneyCountChangedHandler repeats this formula, so both places must stay in
			// step.
			int price = descriptor.gamePrice - (ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerCost ? 5 : 0);
			label.text = price.ToString();
			if (ProfileService.instance.currentLevelData.money < price)
			{
				EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged, LevelMoneyCountChangedHandler);
			}
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
		// Hiding also drops the money subscription, so a hidden button stops reacting to money
		// changes.
		EventDispatcher.instance.Unsubscribe(EventTypes.LevelMoneyCountChanged, LevelMoneyCountChangedHandler);
	}
	
	public void Click()
	{
		parentMenu.ClickButton(this);
	}
	
	private void LevelMoneyCountChangedHandler()
	{
		int price = descriptor.gamePrice - (ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerCost ? 5 : 0);
		// Reaching the price only removes the subscription; nothing else about the button changes
		// here.
		if (ProfileService.instance.currentLevelData.money >= price)
		{
			EventDispatcher.instance.Unsubscribe(EventTypes.LevelMoneyCountChanged, LevelMoneyCountChangedHandler);
		}
	}
}
