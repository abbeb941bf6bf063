/*
 * Holds a profile's purchase state: bonus supplies, upgrade items, bought slots, special offer,
 * unlocked castle level, and beginner-pack and double-purchase timing. The buy and add methods
 * change the lists, log analytics through EventsService, then call SaveLoader.Save. The
 * next-upgrade lookups walk one type's items in level order. Setting beginnerPackShowTime or
 * doublePurchasesTime calls into PurchaseManager, also while a save is being loaded.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class PurchasesData : ISerializable
{
    /// <summary>
    /// Seven slots by default, with only the first bought. A loaded save replaces this list with
    /// its own count of entries.
    /// </summary>
    public List<bool> boughtSlots = new List<bool>() { true, false, false, false, false, false, false};

    public List<BonusItem> bonuses;
    public List<PurchaseItem> items;
    public SpecialOfferData specialOfferData;

    /// <summary>
    /// Неизвестно, но влияет на показ beginnerPack
    /// </summary>
   public long _beginnerPackShowTime = -1;
    public long beginnerPackShowTime
    {
        get { return _beginnerPackShowTime; }
        set
        {
            _beginnerPackShowTime = value;
            // Only a positive time starts the beginner pack; the default -1 and 0 do nothing.
            if (_beginnerPackShowTime > 0)
            {
                PurchaseManager.instance.InitBeginnerPack();
            }
        }
    }

    public bool beginnerPackBuyed = false;

    public long doublePurchasesStartTime = 0;
    public long doublePurchasesEndTime = 0;
    public bool _doublePurchasesTime = false;
    /// <summary>
    /// Удвоить покупки
    /// </summary>
    /// <value>
    /// The double purchases time.
    /// </value>
    public bool doublePurchasesTime
    {
        get { return _doublePurchasesTime; }
        set
        {
            _doublePurchasesTime = value;
            // Only true calls InitDoublePurchasesBonus; setting false just stores the flag.
            if (_doublePurchasesTime == true)
            {
                PurchaseManager.instance.InitDoublePurchasesBonus();
            }
        }
    }

    public LevelTypes _enabledCastleLevel = LevelTypes.Level1_2;
    public LevelTypes enabledCastleLevel
	{
        get { return _enabledCastleLevel; }
        set 
        {
            // The event fires only on an actual change, so assigning the default Level1_2 fires
            // nothing.
            if (_enabledCastleLevel != value)
            {
                _enabledCastleLevel = value;
                EventDispatcher.instance.FireEvent(EventTypes.EnabledCastleLevelChanged);
            }
        }
	}

	/// <summary>
	/// Builds a new profile's bonus and upgrade lists from the shop descriptor collection. The
	/// deserialization constructor does not run this one, so a loaded profile gets its lists only
	/// from the saved entries.
	/// </summary>
	public PurchasesData()
	{
		if(bonuses == null)
		{
			bonuses = GameService.instance.shopDescriptorCollection.InitBonuses();
		}
		if(items == null)
		{
			items = GameService.instance.shopDescriptorCollection.InitUpgrades();
		}
	}

    public PurchaseItem GetPurchaseItem(UpgradeTypes type, UpgradeLevels level)
    {
        return items.AsEnumerable().FirstOrDefault(a => a.type == type && a.upgradeLevel==level);
    }

    public List<PurchaseItem> GetPurchaseItems()
    {
        return items;
    }

    public UpgradeDescriptor GetNextUpgradeDescriptor(UpgradeTypes type)
    {
        // Takes one type's items sorted by level, lowest first, and returns the first one not
        // bought. If L1 is bought and L2 is not, L2's descriptor comes back. If all are bought,
        // the highest level's descriptor comes back. Last() throws when the type has no items.
        var upgrades = items.AsEnumerable().Where(a => a.type == type).OrderBy(b => b.upgradeLevel);
        foreach(var a in upgrades)
        {
            if(!a.bought)
            {
                return a.GetDescriptor();
            }
        }
        return upgrades.Last().GetDescriptor();
    }

	public PurchaseItem GetNextPurchaseItem(UpgradeTypes type)
	{
		// Same walk as GetNextUpgradeDescriptor but returns the item itself. With no items of that
		// type, LastOrDefault gives null instead of throwing.
		var upgrades = items.AsEnumerable().Where(a => a.type == type).OrderBy(b => b.upgradeLevel);
		foreach (var a in upgrades)
		{
			if (!a.bought)
			{
				return a;
			}
		}
		return upgrades.LastOrDefault();
	}

	public BonusItem GetBonusItem(BonusTypes type)
	{
		return bonuses.AsEnumerable().FirstOrDefault(a => a.bonusType == type);
	}

    /// <summary>
    /// Throws if the profile has no BonusItem of that type. A supply given (a gift, a pack) is the
    /// player's as one bought is.
    /// </summary>
    public void AddBonus(BonusTypes type, int _count)
    {       
            GetBonusItem(type).count += _count;
            GetBonusItem(type).bought = true;
        SaveLoader.Save();
    }

	public bool BuyUpgrade(UpgradeDescriptor descriptor)
	{
		// An upgrade matches only on both type and level. No match returns false with nothing
		// logged or saved.
		var item = items.AsEnumerable().FirstOrDefault(a => a.type == descriptor.type && a.upgradeLevel == descriptor.upgradeLevel);
		if (item != null)
		{
			EventsService.Instance.LogEvent(FlurryLogs.BuyUpgrade, new Dictionary<string, object> { { "upgrade_id", descriptor.type.ToString()}, { "sub_level", descriptor.upgradeLevel.ToString()} });
			// Counted before item.bought is set, so the logged total leaves out this purchase:
			// with three already owned, "3" is sent.
			EventsService.Instance.LogEvent(FlurryLogs.UpgradesCount, new Dictionary<string, object> { { "count", ((items.AsEnumerable().Where(a => a.bought == true))).Count().ToString() } });
			item.bought = true;
			SaveLoader.Save();
			return true;
		}
		return false;
	}

	public void BuyBonusUpgrade(BonusTypes bonusType, LevelTypes levelType)
	{
		// First() throws when no bonus of this type exists. The level is set through the setter,
		// which fires BonusItemCountChanged, and then UpgradeBonus fires with the type.
		var bonusItem = bonuses.AsEnumerable().First(a => a.bonusType == bonusType);
		bonusItem.levelType = levelType;
		EventDispatcher.instance.FireEvent(EventTypes.UpgradeBonus, bonusType);

		SaveLoader.Save();
	}

    /// <summary>
    /// addit adds pack2_count, unlock adds unlockBonus, otherwise pack1_count; the spend event
    /// reports pack1_price for the first pack, else pack2_price.
    /// </summary>
    public bool BuyBonus(BonusDescriptor descriptor, bool addit, bool unlock)
    {
        var item = bonuses.AsEnumerable().FirstOrDefault(a => a.bonusType == descriptor.type);
        if (item != null)
        {
            // Marked bought before the count changes, on every branch. "from" is "mission" when
            // the loaded scene is named StartScene, else "game". Each count increase goes through
            // the setter and fires BonusItemCountChanged.
            item.bought = true;
            if (addit)
            {
				EventsService.Instance.LogEvent(FlurryLogs.BuySupply, new Dictionary<string, object> {{"supply", descriptor.name}, {"from", Application.loadedLevelName == "StartScene" ? "mission" : "game" } });

				EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", descriptor.pack2_price.ToString() }, { "target", "supply_" + descriptor.name } });

                item.count += descriptor.pack2_count;
            }
            else if (unlock)
            {
                item.count += descriptor.unlockBonus;

				EventsService.Instance.LogEvent("unlock_supply", new Dictionary<string, object> { { "supply", descriptor.name }, { "finished_mission_count", ProfileService.instance.commonData.completedLevels.ToString() } });

				EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", descriptor.pack2_price.ToString() }, { "target", "supply_" + descriptor.name } });
			}
            else
            {
				EventsService.Instance.LogEvent(FlurryLogs.BuySupply, new Dictionary<string, object> { { "supply", descriptor.name }, { "from", Application.loadedLevelName == "StartScene" ? "mission" : "game" } });

				EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", descriptor.pack1_price.ToString() }, { "target", "supply_" + descriptor.name } });

				item.count += descriptor.pack1_count;
            }
            SaveLoader.Save();
            return true;
        }
        return false;
    }

    public SpecialOfferData GetSpecialOfferData()
	{
		// An offer with no time left counts as absent: null comes back both for a missing offer
		// and for seconds of zero or less.
		if (specialOfferData == null || specialOfferData.seconds <= 0)
		{
            return null;
		}
		else
		{
            return specialOfferData;
		}
	}

	#region ISerializable members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Each list is written as its count followed by indexed entries; two bonuses give bc = 2,
		// then b0 and b1. The reader fetches exactly that many.
		info.AddValue("bc", bonuses.Count);
		for (int i = 0; i < bonuses.Count; i++)
		{
			info.AddValue("b" + i, bonuses[i]);
		}
		info.AddValue("ic", items.Count);
		for (int i = 0; i < items.Count; i++)
		{
			info.AddValue("i" + i, items[i]);
		}
		info.AddValue("bsc", boughtSlots.Count);
		for (int i = 0; i < boughtSlots.Count; i++)
		{
			info.AddValue("bs" + i, boughtSlots[i]);
		}
		info.AddValue("sod", specialOfferData);
        info.AddValue("ecl", (int)enabledCastleLevel);

        // A newly built PurchaseManagerSaveData is written under "cpmd", not one held by this
        // object.
        info.AddValue("cpmd", new PurchaseManagerSaveData());

        info.AddValue("bpst", beginnerPackShowTime);
        info.AddValue("bpd", beginnerPackBuyed);

        info.AddValue("dpt", doublePurchasesTime);
        info.AddValue("dpst", doublePurchasesStartTime);
        info.AddValue("dpet", doublePurchasesEndTime);
    }

	/// <summary>
	/// Field initializers run here but the parameterless constructor does not, so bonuses and items
	/// come only from the saved entries. "bonuses.count" selects the long key names; in that branch
	/// the beginner-pack and double-purchase fields keep their defaults.
	/// </summary>
	public PurchasesData(SerializationInfo info, StreamingContext context)
	{
		if (info.Contains("bonuses.count"))
		{
			int bonCount = info.GetInt32("bonuses.count");
			bonuses = new List<BonusItem>();
			for (int i = 0; i < bonCount; i++)
			{
				bonuses.Add((BonusItem)info.GetValue("bonuses[" + i + "]", typeof(BonusItem)));
			}
			int iC = info.GetInt32("items.count");
			items = new List<PurchaseItem>();
			for (int i = 0; i < iC; i++)
			{
				items.Add((PurchaseItem)info.GetValue("items[" + i + "]", typeof(PurchaseItem)));
			}
			int bsC = info.GetInt32("boughtSlots.count");
			boughtSlots = new List<bool>();
			for (int i = 0; i < bsC; i++)
			{
				boughtSlots.Add(info.GetBoolean("boughtSlots[" + i + "]"));
			}
			specialOfferData = (SpecialOfferData)info.GetValue("specialOfferData", typeof(SpecialOfferData));
            enabledCastleLevel = (LevelTypes)info.GetInt32("enabledCastleLevel");
            var purchaseManagerData = (PurchaseManagerSaveData)info.GetValue("currentPurchaseManagerData", typeof(PurchaseManagerSaveData));
        }
		else
		{
			int bC = info.GetInt32("bc");
			bonuses = new List<BonusItem>();
			for (int i = 0; i < bC; i++)
			{
				bonuses.Add((BonusItem)info.GetValue("b" + i, typeof(BonusItem)));
			}
			int iC = info.GetInt32("ic");
			items = new List<PurchaseItem>();
			for (int i = 0; i < iC; i++)
			{
				items.Add((PurchaseItem)info.GetValue("i" + i, typeof(PurchaseItem)));
			}
			int bsC = info.GetInt32("bsc");
			boughtSlots = new List<bool>();
			for (int i = 0; i < bsC; i++)
			{
				boughtSlots.Add(info.GetBoolean("bs" + i));
			}
			specialOfferData = (SpecialOfferData)info.GetValue("sod", typeof(SpecialOfferData));
            enabledCastleLevel = (LevelTypes)info.GetInt32("ecl");

            var purchaseManagerData = (PurchaseManagerSaveData)info.GetValue("cpmd", typeof(PurchaseManagerSaveData));

            // Saves without "bpd" keep the defaults for all five pack and double-purchase fields.
            // The show time and the flag are set through their setters, so a positive time or a
            // true flag calls PurchaseManager during loading.
            if (info.Contains("bpd"))
            {
                beginnerPackBuyed = info.GetBoolean("bpd");
                beginnerPackShowTime = info.GetInt64("bpst");

                doublePurchasesTime = info.GetBoolean("dpt");
                doublePurchasesStartTime = info.GetInt64("dpst");
                doublePurchasesEndTime = info.GetInt64("dpet");
            }
		}
	}

	#endregion
}
