/*
 * Stores three upgrade levels for a friend bot and persists them through .NET custom
 * serialization, writing short keys and accepting either long or short keys on read.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class FriendBotInfo : ISerializable
{

    #region Properties
    public int firerateBonusLevel;
    public int damageBonusLevel;
    public int rangeBonusLevel;

    #endregion

    #region Constructors



    public FriendBotInfo()
    {

    }
    #endregion

    #region SerializationMethods




    public FriendBotInfo(SerializationInfo info, StreamingContext context)
    {

        // When "firerateLvl" is present, all three levels are read from the long key names;
        // otherwise the short keys are required.
        if (SerializationExtents.Contains(info, "firerateLvl"))
        {
        firerateBonusLevel = info.GetInt32("firerateLvl");
        damageBonusLevel = info.GetInt32("damageLvl");
        rangeBonusLevel = info.GetInt32("rangeLvl");
        }
        else
        {
            firerateBonusLevel = info.GetInt32("fbl");
            damageBonusLevel = info.GetInt32("dbl");
            rangeBonusLevel = info.GetInt32("rbl");
        }
    }

    /// <summary>
    /// Only the short keys are written, so data saved here is read back through the else branch.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {

        info.AddValue("fbl", firerateBonusLevel);
        info.AddValue("dbl", damageBonusLevel);
        info.AddValue("rbl", rangeBonusLevel);

    }
    #endregion

}
