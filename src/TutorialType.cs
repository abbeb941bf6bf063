/// <summary>
/// Tutorial steps, one for each BaseTutorial subclass, in the order TutorialData lists them.
/// </summary>
public enum TutorialType
{
	BuyTower,
	ClickPlay,
	FastMode,
	RepairTower,
	FirstShop,
	CanBuyUpgradesFromLevel,
	UpgradeTower,
	SaveTower,
	BuySavedTower,
	BeetweenLevels,
	Friend,
	SlotMachine,
	Bonus
}
