using System.Runtime.Serialization;
using System;
using System.Linq;

/// <summary>
/// Completes once the shop upgrades of one tower are bought up to the top (checked on BuyUpgrade):
/// every item of its tree, or with anyBranch the top of any one branch (levels are bought in order).
/// </summary>
[System.Serializable]
class BuyAllMaxUpgradesForTowerAchievement : BaseAchievement
{
	UpgradeTypes towerType;
	bool anyBranch;

	public BuyAllMaxUpgradesForTowerAchievement(AchievementTypes _type, int _count, int _award, UpgradeTypes _towerType, bool _anyBranch)
	: base(_type, _count, _award)
	{
		towerType = _towerType;
		anyBranch = _anyBranch;
	}

	// De-serialization Ctor.
	public BuyAllMaxUpgradesForTowerAchievement(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		towerType = (UpgradeTypes)info.GetInt32("ut");
		anyBranch = info.GetBoolean("ab");
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("ut", (int)towerType);
		info.AddValue("ab", anyBranch);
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
		var tree = ProfileService.instance.purchasesData.GetPurchaseItems().Where(a => a.GetDescriptor().root.type == towerType);
		if (anyBranch ? tree.Any(a => a.bought && a.GetDescriptor().next.Count == 0) : tree.All(a => a.bought))
		{
			UpdateCounter(1);
		}
	}
}
