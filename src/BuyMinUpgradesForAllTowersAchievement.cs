using System.Runtime.Serialization;
using System;
using System.Linq;

/// <summary>
/// Completes once every tower has at least one upgrade bought in the shop (checked on BuyUpgrade).
/// </summary>
[System.Serializable]
class BuyMinUpgradesForAllTowersAchievement : BaseAchievement
{
	static UpgradeTypes[] towerTypes = new UpgradeTypes[] { UpgradeTypes.BulletsTower, UpgradeTypes.PoisonTower, UpgradeTypes.ElectricTower, UpgradeTypes.FireTower };

	public BuyMinUpgradesForAllTowersAchievement(AchievementTypes _type, int _count, int _award)
	: base(_type, _count, _award)
	{
	}

	// De-serialization Ctor.
	public BuyMinUpgradesForAllTowersAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
	}

	protected override void Subscribe()
	{
		EventDispatcher.instance.Subscribe(EventTypes.BuyUpgrade, Handler);
	}

	protected override void Unsubscribe()
	{
		EventDispatcher.instance.Unsubscribe(EventTypes.BuyUpgrade, Handler);
	}

	void Handler()
	{
		// The root of a tree is the tower itself; an upgrade is any level above it.
		var items = ProfileService.instance.purchasesData.GetPurchaseItems();
		if (towerTypes.All(tower => items.Any(a => a.bought && a.GetDescriptor().generation > 0 && a.GetDescriptor().root.type == tower)))
		{
			UpdateCounter(1);
		}
	}
}
