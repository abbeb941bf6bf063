/*
 * Holds the owned supply of one bonus type: how many remain, its level and whether it counts as
 * bought. Saving writes short keys, and reading accepts long or short names.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class BonusItem : ISerializable
{
	public BonusTypes bonusType;
	public LevelTypes _levelType;
	/// <summary>
	/// Both levelType and count fire BonusItemCountChanged on every set, even when the value is
	/// unchanged.
	/// </summary>
	public LevelTypes levelType
	{
		get { return _levelType; }
		set
		{
			_levelType = value;
			EventDispatcher.instance.FireEvent(EventTypes.BonusItemCountChanged);
		}
	}
	public int _count;
	public int count
	{
		get { return _count; }
		set
		{
			_count = value;
			EventDispatcher.instance.FireEvent(EventTypes.BonusItemCountChanged);
		}
	}

	public bool bought = true;

	public BonusItem()
	{
	}

	public BonusDescriptor GetDescriptor()
	{
		return GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bonusType);
	}

	#region ISerializable members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("bt", (int)bonusType);
		info.AddValue("lt", (int)levelType);
		info.AddValue("_c", _count);
		info.AddValue("b", bought);
	}

	public BonusItem(SerializationInfo info, StreamingContext context)
	{
		if (info.Contains("bonusType"))
		{
			bonusType = (BonusTypes)info.GetInt32("bonusType");
			// levelType is set through its property here, so loading fires BonusItemCountChanged
			// once per item. _count is written to the field directly and fires nothing.
			levelType = (LevelTypes)info.GetInt32("levelType");
			_count = info.GetInt32("_count");
			bought = info.GetBoolean("bought");
		}
		else
		{
			bonusType = (BonusTypes)info.GetInt32("bt");
			levelType = (LevelTypes)info.GetInt32("lt");
			_count = info.GetInt32("_c");
			bought = info.GetBoolean("b");
		}
	}

	#endregion
}
