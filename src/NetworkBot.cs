/*
 * Serves as the base for networked opponents driven by Unity's Update. Initialize records the
 * team's bases and existing towers. After that, on each tick, every 0.3 to 0.7 seconds once the
 * loading screen is gone, it tries whichever of repair, upgrade and build were drawn at random,
 * stopping at the first that succeeds. Each action picks its target (most damaged tower, first
 * upgradable tower, free base near the enemy paths), and repairs and upgrades wait 0.5 to 1 second
 * in a coroutine. Every Money change calls the MoneyChangedHandler hook.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Deadzone.Managers;

public abstract class NetworkBot : MonoBehaviour
{
    public const string TAG = "Unity:Deadstand:NetworkBot: ";

    public Teams Team;
    protected int money;

    protected Dictionary<int, TowerTargetPlace> towerBases;
    protected Dictionary<int, BaseTower> towers;
    protected int health = 1;

    /// <summary>
    /// Seconds between action ticks; each tick resets actionTimer to a random value within 0.2 of
    /// actionTime, from 0.3 to 0.7.
    /// </summary>
    private float actionTime = 0.5f;
    private float actionTimer = 0.5f;

    /// <summary>
    /// Types counted by GetTowerTypeToBuild; each tower's root type must be one of these.
    /// </summary>
    protected UpgradeTypes[] towerTypes = new UpgradeTypes[] { UpgradeTypes.BulletsTower, UpgradeTypes.PoisonTower, UpgradeTypes.ElectricTower, UpgradeTypes.FireTower };
    /// <summary>
    /// Build sequence read by GetTowerTypeToBuild; subclasses such as NetworkCoopBot replace it in
    /// Initialize.
    /// </summary>
    protected UpgradeTypes[] buildingOrder = new UpgradeTypes[1];

    public int Money 
    { 
        get
        {
            return money;
        }
        set
        {
            Debug.Log(TAG + "Bot spent: " + (money - value));
            money = value;
            UINetworkController.instance.opponentMoney.text = value.ToString();
            // Calls the virtual MoneyChangedHandler, which is empty in this class.
            MoneyChangedHandler();
        }
    }

    public int Health
    {
        get
        { 
            return health;
        }
        set
        {
            health = value;
            // Reaching zero does not end the level here; Update checks Health each frame.
            NetworkManager.Instance.OpponentLives = health;
        }
    }

    public virtual void Initialize(Teams team, int money, int health)
    {
        Team = team;
        Money = money;
        Health = health;
        towerBases = new Dictionary<int, TowerTargetPlace>();
        towers = new Dictionary<int, BaseTower>();
        // Bases are keyed by their index in levelManager.towerPlaces, only for this team.
        List<TowerTargetPlace> places = GameService.instance.levelManager.towerPlaces;
        for (int i = 0; i < places.Count; i++)
        {
            if (places[i].team == team)
            {
                towerBases.Add(i, places[i]);
                if (places[i].tower!=null)
                {
                    towers.Add(i, places[i].tower);
                }
            }
        }
    }

    protected virtual void PlaceTower(UpgradeTypes towerType, int baseId)
    {
        string towerName = "Z_" + towerType.ToString();
        GameObject tower = Object.Instantiate(Resources.Load(towerName)) as GameObject;
        TowerTargetPlace targetPlace = towerBases[baseId];
        tower.transform.position = targetPlace.cachedTransform.position + new Vector3(0, 0, -0.01f);
        BaseTower baseTower = tower.GetComponent<BaseTower>();
        baseTower.Set(targetPlace, false);
        // Throws if the base already has a tower entry.
        towers.Add(baseId, baseTower);
    }

    /// <summary>
    /// The largest gap between full and current health wins, the first on ties; null with no towers
    /// or a zero repair price.
    /// </summary>
    protected virtual BaseTower GetMostDamagedTower()
    {
        BaseTower damagedTower = null;
        float maxDmg = float.MinValue;
        foreach (BaseTower tower in towers.Values)
        {
            float dmg = tower.descriptor.health - tower.health;
            if (dmg > maxDmg)
            {
                maxDmg = dmg;
                damagedTower = tower;
            }
        }
        if (damagedTower == null)
        {
            return null;
        }
        return GetRepairPrice(damagedTower) == 0 ? null : damagedTower;
    }

    /// <summary>
    /// Chooses the tower type from the highest enemy type of the current wave, by enum order, and a
    /// free base near the paths of Team1's subwaves; returns the base id or null.
    /// </summary>
    protected virtual int? GetNextTowerPlaceIndexToBuild(out UpgradeTypes towerType)
    {
        int? towerToBuildIndex = null;
        NewWaveManager waveManager = GameService.instance.levelManager.waveManager;
        // A spline is alive when a Team1 subwave of the current wave has a pathId equal to its
        // index.
        IEnumerable<BSpline> aliveSplines = waveManager.splines.Where(a => waveManager.waves[waveManager.waveIndex].subWaves.Where(b => b.team == Teams.Team1 && b.pathId == waveManager.splines.IndexOf(a)).Count() > 0);
        EnemyType maxUnit = waveManager.waves[waveManager.waveIndex].subWaves.Max(a => a.type);
        List<BSpline> heavySplines = waveManager.splines.Where(a => waveManager.waves[waveManager.waveIndex].subWaves.Where(b => b.type == maxUnit).Count() > 0).ToList();
        // Maps enemy type to tower type; unlisted types fall back to PoisonTower.
        switch (maxUnit)
        {
            case EnemyType.footman:
            case EnemyType.doubleman:
                towerType = UpgradeTypes.PoisonTower;
                break;
            case EnemyType.bomber:
            case EnemyType.car:
                towerType = UpgradeTypes.FireTower;
                break;
            case EnemyType.lazy:
            case EnemyType.armored:
                towerType = UpgradeTypes.ElectricTower;
                break;
            case EnemyType.rider:
            case EnemyType.zeppelin:
            case EnemyType.battleship:
                towerType = UpgradeTypes.BulletsTower;
                break;
            default:
                towerType = UpgradeTypes.PoisonTower;
                break;
        }
        Dictionary<int, float> towerDists = new Dictionary<int, float>();
        foreach (TowerTargetPlace place in towerBases.Values)
        {
            // Occupied bases get MaxValue so they are never chosen.
            if (place.tower != null) 
            {
                towerDists[place.id] = float.MaxValue;
            } else
            {
                // A free base's cost sums its distance to each alive spline, squared for splines
                // in heavySplines. Example: distances 2 on a heavy spline and 3 on another give 4
                // + 3 = 7; with no alive splines every free base costs 0.
                float distToColide = 0;
                foreach (BSpline spline in aliveSplines)
                {
                    float dist = spline.DistanceToPoint(place.cachedTransform.position);
                    if (heavySplines.Contains(spline))
                    {
                        distToColide += dist * dist;
                    }
                    else
                    {
                        distToColide += dist;
                    }
                }
                towerDists[place.id] = distToColide;
            }
        }
        // With no free base, First finds nothing and throws, so null is returned.
        try
        {
            // Returns the first free base, in dictionary order, whose cost equals the minimum;
            // keys are place.id values.
            return towerDists.First(a => a.Value < float.MaxValue && a.Value == towerDists.Min(b => b.Value)).Key;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Candidates have experience exactly at the threshold, a next level and that level bought in
    /// the player's purchases; the break stops at the first candidate in dictionary order, so that
    /// tower is returned, or null.
    /// </summary>
    protected virtual BaseTower GetCheapestTowerToUpgrade()
    {
        BaseTower towerToUpgrade = null;
        int cheapestUpgradePrice = int.MaxValue;
        foreach (BaseTower tower in towers.Values)
        {
            if (tower.experience == tower.descriptor.experience && tower.descriptor.next != null && tower.descriptor.next.Count > 0)
            {
                UpgradeDescriptor ud = tower.descriptor.next[0];
                bool isAvailabled = ProfileService.instance.purchasesData.GetPurchaseItem(ud.type, ud.upgradeLevel).bought;
                int upgradeFullPrice = ud.gamePrice;
                if (cheapestUpgradePrice > upgradeFullPrice && isAvailabled)
                {
                    cheapestUpgradePrice = upgradeFullPrice;
                    towerToUpgrade = tower;
                    break;
                }
            }
        }
        return towerToUpgrade;
    }

    /// <summary>
    /// Walks buildingOrder, using up one counted tower of each listed type; the first type with
    /// none left is returned, or the last entry when every step is covered. Example with the coop
    /// order and one Poison and one Fire tower: Poison 1 to 0, Fire 1 to 0, then Poison at 0 is
    /// returned.
    /// </summary>
    protected virtual UpgradeTypes GetTowerTypeToBuild()
    {
        Dictionary<UpgradeTypes, int> towersCount = new Dictionary<UpgradeTypes, int>();
        foreach (UpgradeTypes type in towerTypes)
        {
            towersCount.Add(type, 0);
        }
        foreach (BaseTower tower in towers.Values)
	    {
            towersCount[tower.descriptor.root.type]++;
	    }
        foreach (UpgradeTypes type in buildingOrder)
        {
            if (towersCount[type] <= 0)
            {
                return type;
            }
            towersCount[type]--;
        }
        return buildingOrder[buildingOrder.Length - 1];
    }

    protected virtual int GetRepairPrice(BaseTower tower)
    {
        float fullHealth = tower.descriptor.health;
        float nowHealth = tower.health;
        float price = (fullHealth - nowHealth) / fullHealth * tower.descriptor.fullGamePrice * UpgradeDescriptor.repairCoef;
        return (int)System.Math.Ceiling(price);
    }

    protected virtual int? GetUpgradePrice(BaseTower tower)
    {
        int? price = null;
        if (tower.descriptor.next.Count > 0)
        {
            price = tower.descriptor.next[0].gamePrice;
            price += GetRepairPrice(tower);
        }
        return price;
    }

    #region ACTIONS

    /// <summary>
    /// Buys as much health as Money allows, inverting the GetRepairPrice formula, and returns false
    /// for a partial repair; Repair and the Money set run even when the price is 0.
    /// </summary>
    protected virtual bool RepairTower(BaseTower tower)
    {
        bool fullyRepaired = true;
        int repairPrice = GetRepairPrice(tower);
        int price = repairPrice;
        if (Money < repairPrice)
        {
            fullyRepaired = false;
            price = Money;
        }
        float fullHealth = tower.descriptor.health;
        float repair = fullHealth * price / tower.descriptor.fullGamePrice / UpgradeDescriptor.repairCoef;
        tower.Repair(repair);
        Money -= price;
        return fullyRepaired;
    }

    /// <summary>
    /// True means a repair was scheduled, not done; it runs 0.5 to 1 second later unless the level
    /// has finished.
    /// </summary>
    protected virtual bool RepairOneTower()
    {
        BaseTower tower = GetMostDamagedTower();
        if (tower != null)
        {
            StartCoroutine(RepairCoroutine(tower));
            return true;
        }
        return false;
    }

    protected IEnumerator RepairCoroutine(BaseTower towerToRepair)
    {
        float time = UnityEngine.Random.Range(0.5f, 1.0f);
        yield return new WaitForSeconds(time);
        if (!ProfileService.instance.currentLevelData.finished)
        {
            RepairTower(towerToRepair);
        }
    }

    /// <summary>
    /// With no next level nothing happens and true is returned; false means Money was short.
    /// </summary>
    protected virtual bool UpgradeTower(BaseTower tower)
    {
        bool fullyUpgraded = true;
        int? upgradePrice = GetUpgradePrice(tower);
        if (upgradePrice.HasValue)
        {
            if (upgradePrice.HasValue && Money < upgradePrice.Value)
            {
                fullyUpgraded = false;
            }
            else
            {
                tower.Upgrade(tower.descriptor.next[0], true);
                Money -= upgradePrice.Value;
            }
        }
        return fullyUpgraded;
    }

    /// <summary>
    /// The while body returns on its first pass, so it acts as an if; true means an upgrade was
    /// scheduled.
    /// </summary>
    protected virtual bool UpgradeOneTower()
    {
        BaseTower tower = GetCheapestTowerToUpgrade();
        while (tower != null)
        {
            StartCoroutine(UpgradeCoroutine(tower));
            return true;
        }
        return false;
    }

    protected IEnumerator UpgradeCoroutine(BaseTower towerToUpgrade)
    {
        float time = UnityEngine.Random.Range(0.5f, 1.0f);
        yield return new WaitForSeconds(time);
        if (!ProfileService.instance.currentLevelData.finished)
        {
            UpgradeTower(towerToUpgrade);
        }
    }

    protected virtual int GetTowerCost(UpgradeTypes towerType)
    {
        UpgradeDescriptor ud = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(towerType, UpgradeLevels.Level_1);
        return ud.gamePrice;
    }

    protected virtual bool BuyTower(UpgradeTypes towerType, int baseId)
    {
        int price = GetTowerCost(towerType);
        if (Money < price)
        {
            return false;
        }
        Money -= price;
        PlaceTower(towerType, baseId);

        return true ;
    }

    /// <summary>
    /// False when no free base is found or Money cannot cover the Level_1 price.
    /// </summary>
    protected virtual bool BuildOneTower()
    {
        UpgradeTypes towerType;
        int? towerIndex = GetNextTowerPlaceIndexToBuild(out towerType);
        if (towerIndex != null && BuyTower(towerType, towerIndex.Value))
        {
            return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Ends the level whenever Health is 0 or less, checked each frame before the loading screen
    /// check.
    /// </summary>
    protected virtual void Update()
    {
         if (Health <= 0)
         {
             GameService.instance.mainWorkflow.FinishLevel();
         }

         if (LoadingScreen.instance.cachedGameObject.activeSelf)
        {
            return;
        }

        if (actionTimer > 0)
        {
            actionTimer -= Time.deltaTime;
            return;
        }
        actionTimer = Random.Range(actionTime - 0.2f, actionTime + 0.2f);

        // Draws four distinct values from 0 to 9, as the int overload excludes 10; only 0, 1 and 2
        // trigger repair, upgrade and build, tried in drawn order until one succeeds. Example: 7,
        // 2, 0, 5 tries a build, then a repair if the build fails.
        List<int> randomList = new List<int>();
        for (int i = 0; i < 4; ++i)
        {
            int val = -1;
            while (val < 0 || randomList.Contains(val))
            {
                val = Random.Range(0, 10);
            }
            randomList.Add(val);
        }
        for (int i = 0; i < 4; ++i)
        {
            switch (randomList[i])
            {
                case 0:
                    if (RepairOneTower())
                    {
                        return;
                    }
                    break;
                case 1:
                    if (UpgradeOneTower())
                    {
                        return;
                    }
                    break;
                case 2:
                    if (BuildOneTower())
                    {
                        return;
                    }
                    break;
                case 3:
                    break;
            }
        }
    }

    /// <summary>
    /// Hook run on every Money change; subclasses override it.
    /// </summary>
    protected virtual void MoneyChangedHandler()
    {
    }
}
