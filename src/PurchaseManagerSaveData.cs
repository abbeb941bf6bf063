/*
 * Saves and restores PurchaseManager's pending purchases through ISerializable. GetObjectData
 * writes, under short keys, whether a tower purchase and a bonus purchase are active, their types,
 * the tower's level and their start ticks. The constructor reads either that layout or a long-key
 * layout, recognized by the "isTowerActive" key. It then looks up the descriptors and restarts
 * them through PurchaseManager.Init with the saved start ticks, so elapsed time is counted.
 */
using System.Runtime.Serialization;
using System;

using UnityEngine;

[Serializable()]
class PurchaseManagerSaveData : ISerializable
{
    public PurchaseManagerSaveData() {}

    public PurchaseManagerSaveData(SerializationInfo info, StreamingContext context)
    {
        if (info.Contains("isTowerActive")) {
            bool isTowerActive = info.GetBoolean("isTowerActive");
		
            if (isTowerActive) {
                UpgradeTypes tdt = (UpgradeTypes)info.GetInt32("towerDescriptor.type");
                UpgradeLevels tdul = (UpgradeLevels)info.GetInt32("towerDescriptor.upgradeLevel");
                long tst = info.GetInt64("towerStartTime");

                UpgradeDescriptor td = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(tdt, tdul);
                // Init refuses while a tower purchase is already pending, and its result is not
                // checked, so in that case the saved purchase is not applied.
                PurchaseManager.instance.Init(td, tst);
            }
			
            bool isBonusActive = info.GetBoolean("isBonusActive");
		
			if (isBonusActive) {
                BonusTypes bdt = (BonusTypes)info.GetInt32("bonusDescriptor.type");
                long bst = info.GetInt64("bonusStartTime");

                BonusDescriptor bd = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bdt);
                // In this layout the bonus Init runs at once and reads the bonus level from the
                // profile as it is at that moment.
                PurchaseManager.instance.Init(bd, bst);
			}
        }
        else {
            bool isTowerActive = info.GetBoolean("ita");
		
            if (isTowerActive) {
                UpgradeTypes tdt = (UpgradeTypes)info.GetInt32("tdt");
                UpgradeLevels tdul = (UpgradeLevels)info.GetInt32("tdul");
                long tst = info.GetInt64("tst");

                UpgradeDescriptor td = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(tdt, tdul);
                PurchaseManager.instance.Init(td, tst);
            }
			
            bool isBonusActive = info.GetBoolean("iba");
		
			if (isBonusActive) {
                BonusTypes bdt = (BonusTypes)info.GetInt32("bdt");
                long bst = info.GetInt64("bst");

                BonusDescriptor bd = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bdt);
                // Init reads the bonus level from the profile, so it waits until the profile is loaded.
                EventDispatcher.EventDelegate init = null;
                // The handler removes itself on its first call, so the saved bonus starts once, on
                // the first LoadProfile; declaring init beforehand lets the lambda refer to
                // itself.
                init = () => { EventDispatcher.instance.Unsubscribe(EventTypes.LoadProfile, init); PurchaseManager.instance.Init(bd, bst); };
                EventDispatcher.instance.Subscribe(EventTypes.LoadProfile, init);
			}
        }
    }
	
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        bool isTowerActive = (PurchaseManager.instance.towerDescriptor != null);
        info.AddValue("ita", isTowerActive);
        if (isTowerActive) {
            info.AddValue("tdt", (int)PurchaseManager.instance.towerDescriptor.type);
            info.AddValue("tdul", (int)PurchaseManager.instance.towerDescriptor.upgradeLevel);
            // Start ticks are stored rather than the remaining time, so time passing between save
            // and load is counted.
            info.AddValue("tst", PurchaseManager.instance.towerStartTime);
        }

        // Only the bonus type is written, because Init takes the level from the profile when
        // restoring.
        bool isBonusActive = (PurchaseManager.instance.bonusDescriptor != null);
        info.AddValue("iba", isBonusActive);
        if (isBonusActive) {
            info.AddValue("bdt", (int)PurchaseManager.instance.bonusDescriptor.type);
            info.AddValue("bst", PurchaseManager.instance.bonusStartTime);
        }
    }
}
