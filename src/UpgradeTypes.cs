/// <summary>
/// Upgrade trees of the shop, named as the data files and the "Z_" tower prefabs spell them. The order
/// counts: the shop picks its tab by range (Tower and up, BarrelSize and up, ExtraCrystalsAmount and
/// up, the rest with the towers), the bot never sells BulletsTower..KaBOOM or
/// HillardAnnihilator..Healing, and the tower menu numbers a tree's types from its root. The save
/// files keep the numbers. BulletGun is the bullets tower under its build-menu name.
/// </summary>
public enum UpgradeTypes
{
	BulletsTower,
	BulletGun = BulletsTower,
	KaBOOM,
	PoisonTower,
	ElectricTower,
	FireTower,
	HillardAnnihilator,
	Healing,
	ExtraCrystalsAmount,
	BarrelSize,
	Tower
}
