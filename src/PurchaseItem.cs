/*
 * Records one shop upgrade at a given level and whether the player owns it. GetDescriptor looks up
 * its shop description by type and level. Saving writes short keys; reading accepts long or short
 * names.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class PurchaseItem : ISerializable
{
	public UpgradeTypes type;
	public UpgradeLevels upgradeLevel;
	public bool bought = false;

	public PurchaseItem()
	{
	}

	public UpgradeDescriptor GetDescriptor()
	{
		return GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(type, upgradeLevel);
	}

	#region ISerializable members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("t", (int)type);
		info.AddValue("ul", (int)upgradeLevel);
		info.AddValue("b", bought);
	}

	public PurchaseItem(SerializationInfo info, StreamingContext context)
	{
		// If "type" is present the long key names are read; otherwise "t", "ul" and "b".
		if (info.Contains("type"))
		{
			type = (UpgradeTypes)info.GetInt32("type");
			upgradeLevel = (UpgradeLevels)info.GetInt32("upgradeLevel");
			bought = info.GetBoolean("bought");
		}
		else
		{
			type = (UpgradeTypes)info.GetInt32("t");
			upgradeLevel = (UpgradeLevels)info.GetInt32("ul");
			bought = info.GetBoolean("b");
		}
	}

	#endregion
}
