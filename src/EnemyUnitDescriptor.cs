/*
 * Holds the stats for one enemy type as read from data, along with descriptors for the passengers
 * a unit carries and for its cannons. It also maps each enemy type to a broad group.
 */
using System.Collections.Generic;

public class EnemyUnitDescriptor
{
    public EnemyType type;
    public float health;
    public float[] healthDelta;
    public int kind;
    public float money;
    public float selfRadius;
    public float speed;
    public float bonusChance;
    public float trackDelta;
    public float shootPeriod = 1;
    public int price;
    public float constructTime;

    public EnemyTroopCarrierDescriptor troopCarrier;
    public List<EnemyCannonDescriptor> cannons = new List<EnemyCannonDescriptor>();

    /// <summary>
    /// footman is Infantry; doubleman through armored are Machine; rider, zeppelin and battleship
    /// are Aero; outequip and any other type fall back to Infantry.
    /// </summary>
    public static EnemyGroups GetEnemyGroup(EnemyType type)
    {
        switch (type)
        {
            case EnemyType.footman:
                return EnemyGroups.Infantry;
            case EnemyType.doubleman:
            case EnemyType.bomber:
            case EnemyType.lazy:
            case EnemyType.car:
            case EnemyType.armored:
                return EnemyGroups.Machine;
            case EnemyType.rider:
            case EnemyType.zeppelin:
            case EnemyType.battleship:
                return EnemyGroups.Aero;
            default:
                return EnemyGroups.Infantry;
        }
    }
}

/// <summary>
/// count passengers of this type are spawned when the carrier's death clip ends.
/// </summary>
public class EnemyTroopCarrierDescriptor
{
    public EnemyType type;
    public int count;
    public float deltaTime;
}

/// <summary>
/// One entry per prefab cannon, handed over by index in EnemyUnit.Init.
/// </summary>
public class EnemyCannonDescriptor
{
    public float attackRadius;
    public float attackSpeed = 1f;
    public string bulletName;
    public float bulletPower;
    public float bulletSpeed;
    public float bulletRange;
    public float rotationSpeed = 10;
}
