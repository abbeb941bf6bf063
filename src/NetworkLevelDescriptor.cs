/*
 * Serializable level settings for network matches: world, level type and bet. The coop variant
 * adds starting lives and money and three prize amounts, and the PvP variant adds no fields of its
 * own.
 */
using System;

[Serializable]
public class NetworkLevelDescriptor
{
    public WorldTypes world;
    public LevelTypes level;
    public int bet;

    public NetworkLevelDescriptor(WorldTypes world, LevelTypes level, int bet)
    {
        this.world = world;
        this.level = level;
        this.bet = bet;
    }
}

[Serializable]
public class NetworkCoopLevelDescriptor : NetworkLevelDescriptor
{
    public int startLives;
    public int startMoney;
    public int bronzePrise;
    public int silverPrise;
    public int goldPrise;

    /// <summary>
    /// The first three arguments go to the base constructor; the rest fill the coop fields in the
    /// order given.
    /// </summary>
    public NetworkCoopLevelDescriptor(WorldTypes world, LevelTypes level, int bet,
                                      int startLives, int startMoney, int bronzePrise, int silverPrise, int goldPrise)
        : base(world, level, bet)
    {
        this.startLives = startLives;
        this.startMoney = startMoney;
        this.bronzePrise = bronzePrise;
        this.silverPrise = silverPrise;
        this.goldPrise = goldPrise;
    }
}

[Serializable]
public class NetworkPvPLevelDescriptor : NetworkLevelDescriptor
{
    public NetworkPvPLevelDescriptor(WorldTypes world, LevelTypes level, int bet)
        : base(world, level, bet)
    {
    }
}
