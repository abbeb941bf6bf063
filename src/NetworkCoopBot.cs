/*
 * Co-op bot with its own build order; each frame, once it has two towers, it tries a repair and
 * otherwise an upgrade.
 */
using UnityEngine;

public class NetworkCoopBot : NetworkBot
{
    public NetworkCoopBot()
        : base()
    {
    }

    public override void Initialize(Teams team, int money, int health)
    {
        base.Initialize(team, money, health);
        buildingOrder = new UpgradeTypes[] 
        { 
            UpgradeTypes.PoisonTower, UpgradeTypes.FireTower, UpgradeTypes.PoisonTower, 
            UpgradeTypes.BulletsTower, UpgradeTypes.ElectricTower, UpgradeTypes.PoisonTower 
        };
    }

    /// <summary>
    /// Replaces NetworkBot's timed random actions, so it never builds or checks Health.
    /// </summary>
    protected override void Update()
    {
        if (towers.Count >= 2)
        {
            if (RepairOneTower())
            {
                return;
            }
            UpgradeOneTower();
        }
    }
}
