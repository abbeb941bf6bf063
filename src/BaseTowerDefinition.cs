/*
 * Holds a tower's upgrade type, level and experience in a serializable form and finds the matching
 * upgrade descriptor only when it is first needed. GetObjectData writes the short keys "t", "l"
 * and "e". The deserializing constructor also reads data stored under the long keys "type",
 * "level" and "experience". The other constructors copy from a descriptor, a live tower or another
 * definition.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class BaseTowerDefinition : ISerializable
{
    public UpgradeTypes type;

    public UpgradeLevels level;

    [NonSerialized]
    private UpgradeDescriptor _descriptor;

    public float experience = 0f;

    [NonSerialized]
    public BaseTower tower;

    public UpgradeDescriptor descriptor
    {
        get
        {
            // The descriptor is not serialized, so after deserialization it is null and gets
            // looked up from type and level on first read. A descriptor assigned through the
            // setter or a constructor is used as it is.
            if (this._descriptor == null)
            {
                this._descriptor = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(type, this.level);
            }
            return this._descriptor;
        }
        set { _descriptor = value; }
    }

    public UpgradeDescriptor root
    {
        get
        {
            // Walks the previous links back to the start of the upgrade chain. For example, a
            // Level_3 descriptor whose previous is Level_2, whose previous is Level_1, yields the
            // Level_1 descriptor.
            UpgradeDescriptor target = descriptor;
            while (target.previous != null)
            {
                target = target.previous;
            }
            return target;
        }
    }
    
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("t", (int)this.type);
        info.AddValue("l", (int)this.level);
        info.AddValue("e", this.experience);
    }

    public BaseTowerDefinition(SerializationInfo info, StreamingContext context)
    {
        // Data that has the long keys is read with them; anything else must carry the short keys.
        // SerializationInfo's Get calls throw when a key is missing.
        if (SerializationExtents.Contains(info, "type"))
        {
            this.type = (UpgradeTypes)info.GetInt32("type");
            this.level = (UpgradeLevels)info.GetInt32("level");
            this.experience = info.GetSingle("experience");
        }
        else
        {
            this.type = (UpgradeTypes)info.GetInt32("t");
            this.level = (UpgradeLevels)info.GetInt32("l");
            this.experience = info.GetSingle("e");
        }
    }

    /// <summary>
    /// Type and level are taken from the descriptor, so GetObjectData saves them.
    /// </summary>
    public BaseTowerDefinition(UpgradeDescriptor _descr, float _exp)
    {
        this.descriptor = _descr;
        this.experience = _exp;
        this.type = _descr.type;
        this.level = _descr.upgradeLevel;
    }

    public BaseTowerDefinition(BaseTower _tower)
    {
        this.descriptor = _tower.descriptor;
        this.experience = _tower.experience;
        this.type = this.descriptor.type;
        this.level = this.descriptor.upgradeLevel;
        this.tower = _tower;
    }

    public BaseTowerDefinition(BaseTowerDefinition _towerDef)
    {
        this.descriptor = _towerDef.descriptor;
        this.experience = _towerDef.experience;
        this.type = _towerDef.type;
        this.level = _towerDef.level;
        // The live tower reference is shared with the source definition, not cloned.
        this.tower = _towerDef.tower;
    }
}
