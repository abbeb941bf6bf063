/*
 * Searches tower layouts for a bot by brute force and scores each with a coarse, fixed-step replay
 * of one wave. Simulate and SetTower try each affordable level-one tower, or nothing, on each
 * empty place. SellAnyAndSimulate first scores the current layout, then tries keeping or selling
 * each sellable tower before running the same purchase search. Each finished layout reaches
 * SimulatePos, which replays enemies from the wave's sub-waves against full-health tower copies
 * for over 1000 seconds and appends leftover money, health and experience to the static results
 * list. SimpleTower and SimpleEnemy damage each other through callbacks that pay bounties, repair
 * towers, remove the dead and count leaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class BotSimulator
{
    /// <summary>
    /// A placement slot and the tower on it; a null descriptor means the slot is empty, and then
    /// the tower neither shoots, repairs nor sells for anything.
    /// </summary>
    public class SimpleTower
    {
        public UpgradeDescriptor descriptor;
        public Vector3 pos;
        /// <summary>
        /// Seconds until the next shot; it starts at zero, so a newly built tower fires on its
        /// first Update.
        /// </summary>
        float shootTimer;
        public float health;

        public SimpleTower(UpgradeDescriptor _descriptor, Vector3 _pos)
        {
            descriptor = _descriptor;
            pos = _pos;
            if (descriptor != null)
                health = descriptor.health;
        }

        /// <summary>
        /// Copies slot and tower type but not current health: the copy starts at full descriptor
        /// health, so its repairPrice is zero and its sellPrice is fullGamePrice times sellCoef.
        /// </summary>
        public SimpleTower(SimpleTower _tower)
        {
            descriptor = _tower.descriptor;
            pos = _tower.pos;
            if (descriptor != null)
                health = descriptor.health;
        }

        public int repairPrice
        {
            get
            {
                // An empty slot reports int.MaxValue, so the money > repairPrice checks in
                // SimulatePos never repair it.
                if (descriptor == null)
                    return int.MaxValue;
                // Cost scales with the missing share of health; e.g. health 40 of 100,
                // fullGamePrice 200 and a repairCoef of 0.5 give 0.6 × 200 × 0.5 = 60, rounded up.
                float ret = (descriptor.health - health) / descriptor.health * descriptor.fullGamePrice * UpgradeDescriptor.repairCoef;
                return (int)Math.Ceiling(ret);
            }
        }

        public int sellPrice
        {
            get
            {
                if (descriptor == null)
                    return 0;
                // Resale value minus the pending repair, truncated; with the example above and a
                // sellCoef of 0.5 it is 100 − 60 = 40.
                return (int)(descriptor.fullGamePrice * UpgradeDescriptor.sellCoef - repairPrice);
            }

        }

        /// <summary>
        /// SetTower builds or clears a slot in place through this; building resets health to full.
        /// </summary>
        public void Init(UpgradeDescriptor _descriptor)
        {
            descriptor = _descriptor;
            if (descriptor != null)
                health = descriptor.health;
        }

        public void Update(float deltaTime, float time, ref float exp, List<SimpleEnemy> enemies, Action<int> moneyChangedHandler)
        {
            if (descriptor == null)
                return;
            shootTimer -= deltaTime;
            if (shootTimer <= 0f)
            {
                // Adding the period instead of resetting carries leftover time over; at
                // attackSpeed 2 a shot falls every 0.5 s, on average every 2.5 steps of 0.2 s.
                shootTimer += 1f / descriptor.attackSpeed;
                // Experience grows by the damage the target actually absorbed, as returned by
                // SimpleEnemy.GetDamage.
                exp += Shoot(time, enemies, moneyChangedHandler);
            }
            
        }

        float Shoot(float time, List<SimpleEnemy> enemies, Action<int> moneyChangedHandler)
        {
            float ret = 0f;
            float sumRange = descriptor.attackRadius + descriptor.self_radius;
            // Sorting by remaining spline distance makes the tower aim at the enemy closest to the
            // end of its path.
            List<SimpleEnemy> sortedEnemies = enemies.OrderBy(a => a.remainingDistance).ToList();
            for(int i = 0; i < sortedEnemies.Count; i ++)
            {
                // A target must be a type this tower can hit, with a positive coefficient, and lie
                // within attack radius plus the tower's own radius.
                if (descriptor.hitCoefficients[(int)sortedEnemies[i].descriptor.type] > 0f && Vector3.Distance(pos, sortedEnemies[i].position) < sumRange)
                {
                    // The death callback runs synchronously inside GetDamage, so i still names the
                    // current target when it fires.
                    ret += sortedEnemies[i].GetDamage(descriptor.bulletPower * descriptor.hitCoefficients[(int)sortedEnemies[i].descriptor.type], a =>
                    {
                        if (sortedEnemies[i].descriptor.troopCarrier != null)
                        {
                            for (int n = 0; n < sortedEnemies[i].descriptor.troopCarrier.count; n++)
                            {
                                // Carried troops start at the carrier's distance, each further one
                                // 50 units further along the path.
                                enemies.Add(new SimpleEnemy(sortedEnemies[i].sw, sortedEnemies[i].descriptor.troopCarrier.type, sortedEnemies[i].distance + n * 50));
                            }
                        }
                        if (moneyChangedHandler != null)
                            moneyChangedHandler(sortedEnemies[i].money);
                        // Removing the dead enemy from the shared list keeps later towers and the
                        // enemy loop of this step from reaching it.
                        enemies.Remove(sortedEnemies[i]);
                        
                        sortedEnemies.RemoveAt(i);
                    });
                    // A shot hits at most one enemy.
                    break;
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Damage from enemies; the callback fires on each hit that leaves health at or below zero.
        /// </summary>
        public void GetDamage(float damage, Action<bool> deathHandler)
        {
            health -= damage;
            if (health <= 0f && deathHandler != null)
                deathHandler(true);
        }
    }

    /// <summary>
    /// An enemy moving along its sub-wave's spline by distance; an enemy that can shoot stops for
    /// two seconds per shot and hits the stored tower halfway through the stop.
    /// </summary>
    public class SimpleEnemy
    {
        public SubWave sw;
        public EnemyUnitDescriptor descriptor;
        public BSpline spline;
        public Vector3 position;
        public float distance;

        float health;
        bool canShoot;
        /// <summary>
        /// Length of a stop; reset to 2 after each one.
        /// </summary>
        float waitTimer = 2f;
        float shootTimer;
        bool wait;
        SimpleTower nearestTower;
        /// <summary>
        /// Static counter shared by all enemies in all simulations, so which enemies can shoot
        /// depends on how many were created before.
        /// </summary>
        static int number = 0;

        public SimpleEnemy(SubWave _sw, MissionDescriptor _md)
        {
            sw = _sw;
            descriptor = GameService.instance.enemyUnitDescriptorCollection.GetDescriptor(_sw.type);
            spline = GameService.instance.levelManager.waveManager.splines[sw.pathId];
            // Far-off position keeps towers from reaching a new enemy until its first Update puts
            // it on the spline.
            position = new Vector3(-10000f, -10000f, -10000f);
            health = descriptor.health * sw.factorHealth * 1.1f;
            // Only every shootPeriod-th enemy created can shoot; with shootPeriod 3, counters 0,
            // 3, 6 get canShoot.
            canShoot = number % descriptor.shootPeriod == 0;
            shootTimer = 0f;
            ++number;
        }

        public SimpleEnemy(SubWave _sw, EnemyType _type, float _distance)
        {
            sw = _sw;
            descriptor = GameService.instance.enemyUnitDescriptorCollection.GetDescriptor(_type);
            spline = GameService.instance.levelManager.waveManager.splines[sw.pathId];
            position = new Vector3(-10000f, -10000f, -10000f);
            // Troops released by a carrier start at the given distance, with health scaled by 1.5
            // instead of 1.1.
            health = descriptor.health * sw.factorHealth*1.5f;
            canShoot = number % descriptor.shootPeriod == 0;
            shootTimer = 0f;
            distance = _distance;
            ++number;
        }

        public int money
        {
            get
            {
                // The bounty multiplier is the rounded product of health and money factors, at
                // least 1; 1.4 × 1 rounds to 1, 2.6 rounds to 3.
                float ret = descriptor.money * (float)Math.Max(1.0, Math.Round(sw.factorHealth * sw.factorMoney));
                return (int)ret;
            }
        }

        public float remainingDistance
        {
            get
            {
                return spline.RemainingDistance(distance);
            }
        }

        public void Update(float deltaTime, float time, List<SimpleTower> towers, Action<SimpleTower> towerDamageHandler, Action<bool> completeHandler)
        {
            // While stopped the enemy neither moves nor aims again.
            if (wait)
            {
                waitTimer -= deltaTime;
                // Fires once per stop, in the single step where the timer falls into (1 −
                // deltaTime, 1]; with 0.2 s steps that is the fifth step of the stop.
                if(waitTimer <= 1f && waitTimer > 1f-deltaTime)
                {
                    nearestTower.GetDamage(descriptor.cannons[0].bulletPower * 0.7f, a => 
                    {
                       
                        // A killed tower empties its slot, so its repairPrice becomes int.MaxValue
                        // and the repair handler leaves it alone.
                        nearestTower.descriptor = null;
                    });
                    // Delays the next aim by one cannon period after the hit.
                    shootTimer += 1f / descriptor.cannons[0].attackSpeed;
                    if (towerDamageHandler != null)
                        towerDamageHandler(nearestTower);
                    nearestTower = null;
                }
                if (waitTimer <= 0f)
                {
                    wait = false;
                    waitTimer = 2f;
                }
                return;
            }
            if (canShoot)
            {
                // The countdown runs only between stops.
                if (shootTimer > 0f)
                    shootTimer -= deltaTime;
                if (shootTimer <= 0f)
                {
                    Shoot(towers, a => 
                    {
                        wait = true;                    
                    });
                }
                // An enemy that has just found a target does not move this step.
                if (wait)
                    return;
            }
            // Speed is scaled by the sub-wave factor and divided by a fixed 1.7.
            distance += descriptor.speed * sw.factorSpeedMove * deltaTime / 1.7f;
            bool isComplete = false;
            position = spline.GetPointByDistance(distance, out isComplete);
            // Reaching the spline end reports a leak; the handler in SimulatePos removes the
            // enemy.
            if (isComplete)
                if (completeHandler != null)
                    completeHandler(true);
        }

        public void Shoot(List<SimpleTower> towers, Action<bool> shootHandler)
        {
            // Only built towers are candidates; the nearest is kept for the hit that lands later
            // in the stop.
            nearestTower = towers.Where(b => b.descriptor != null).OrderBy(a => Vector3.Distance(a.pos, position)).FirstOrDefault();
            if (nearestTower != null && Vector3.Distance(position, nearestTower.pos) <= descriptor.cannons[0].attackRadius)
                if (shootHandler != null)
                    shootHandler(true);
        }

        public float GetDamage(float damage, Action<bool> deathHandler)
        {
            health -= damage;
            if (health <= 0f)
            {
                if (deathHandler != null)
                    deathHandler(true);
                // Returns the damage actually absorbed: health 30 hit for 50 leaves −20 and
                // returns 30.
                return damage + health;
            }
            else
                return damage;
        }
    }
    
    /// <summary>
    /// Purchase options tried by SetTower in order; the trailing null means leaving a place empty.
    /// </summary>
    static List<UpgradeDescriptor> descriptors = new List<UpgradeDescriptor>();
    /// <summary>
    /// Results accumulate across calls; SimulatePos also reads them to skip layouts already scored.
    /// </summary>
    public static List<SimulationResult> results = new List<SimulationResult>();
    public class SimulationResult
    {
        public int health;
        public float exp;
        public int money;
        public List<SimpleTower> towers = new List<SimpleTower>();
    }

    /// <summary>
    /// Runs on first use of BotSimulator, so GameService.instance and its shop descriptors must
    /// already exist.
    /// </summary>
    static BotSimulator()
    {
        descriptors.Add(GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(UpgradeTypes.PoisonTower, UpgradeLevels.Level_1));
        descriptors.Add(GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(UpgradeTypes.FireTower, UpgradeLevels.Level_1));
        descriptors.Add(GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_1));
        descriptors.Add(null);
    }

    public static void Simulate(int waveIndex, int money, int health, List<SimpleTower> towers, int curSum, MissionDescriptor md)
    {
        SetTower(waveIndex, 0, money, health, towers, curSum, md);
    }

    /// <summary>
    /// Depth-first over places: each place is skipped (null option or already built) or given each
    /// affordable option, and money and the empty slot are restored after each branch so the next
    /// option sees the original state. An occupied place passes on once per option; SimulatePos
    /// drops layouts already stored.
    /// </summary>
    public static void SetTower(int waveIndex, int place, int money, int health, List<SimpleTower> towers, int curSum, MissionDescriptor md)
    {
        // All places decided: score this layout.
        if (place == towers.Count)
        {
            SimulatePos(waveIndex, money, health, towers, curSum, md);
            return;
        }
        foreach (UpgradeDescriptor desc in descriptors)
        {
            if (desc == null || towers[place].descriptor != null)
            {
                SetTower(waveIndex, place + 1, money, health, towers, curSum, md);
                continue;
            }
            if (money >= desc.gamePrice)
            {
                money -= desc.gamePrice;
                towers[place].Init(desc);
                SetTower(waveIndex, place + 1, money, health, towers, curSum, md);
                money += desc.gamePrice;
                towers[place].Init(null);
            }
        }
    }

    /// <summary>
    /// Sums sell prices from the given towers but simulates full-health copies, so the caller's
    /// list keeps its own health values.
    /// </summary>
    public static void SimulatePos(int waveIndex, int money, int health, List<SimpleTower> _towers, int curSum, MissionDescriptor md)
    {
        List<SimpleTower> towers = new List<SimpleTower>();
        SimulationResult result = new SimulationResult();
        int sum = 0;

        foreach(SimpleTower tower in _towers)
        {
            sum += tower.sellPrice;
            result.towers.Add(new SimpleTower(tower));
            towers.Add(new SimpleTower(tower));
        }
        // Layouts whose total resale value is below curSum are dropped before simulating.
        if (sum < curSum)
            return;
        foreach (SimulationResult storedResult in results)
        {
            bool sameLayout = true;
            for (int i = 0; i < result.towers.Count; i++)
            {
                // Layouts match when each slot holds the same descriptor reference.
                if (result.towers[i].descriptor != storedResult.towers[i].descriptor)
                {
                    sameLayout = false;
                    break;
                }
            }
            if (sameLayout)
                return;
        }
        float startTime = 0f;
        // The loop below always runs until startTime passes 1000 s, about 5000 steps, whether or
        // not enemies remain.
        float timeStep = 0.2f;
        List<Wave> waves = GameService.instance.levelManager.waveManager.waves;
        List<SimpleEnemy> enemies = new List<SimpleEnemy>();
        InfiniteWavesData wavesData = InfiniteWavesParamsXMLReader.Read();
        InfiniteWavesParams pvpParams = wavesData.pvp;
        List<SubWave> subWaves = new List<SubWave>();
        foreach (SubWave subWave in waves[waveIndex].subWaves)
        {
            SubWave newSubWave = new SubWave(subWave);
            subWaves.Add(newSubWave);
            // The health factor grows linearly with fortification level; the speed gain is capped
            // at maxSpeedMultiplier.
            newSubWave.factorHealth += pvpParams.healthMultiplier * GameService.instance.levelManager.waveManager.wavesFortificationLevel;
            newSubWave.factorSpeedMove += Mathf.Min(pvpParams.speedMultiplier * GameService.instance.levelManager.waveManager.wavesFortificationLevel, pvpParams.maxSpeedMultiplier);
        }
        while (true)
        {
            // Only sub-waves whose team differs from the bot's spawn here.
            foreach (SubWave sw in subWaves.Where(a=>a.team != NetworkManager.Instance.Bot.Team))
            {
                if (sw.startTime < startTime)
                {
                    for (int i = 0; i < sw.count; i++)
                    {
                        float spawnTime = sw.startTime + sw.deltaTime * i;
                        // A unit spawns in the step whose window [startTime − timeStep, startTime)
                        // holds its time; with deltaTime 0.3, unit 1 at 0.3 s spawns when
                        // startTime reaches 0.4.
                        if (spawnTime < startTime && spawnTime >= startTime - timeStep)
                        {
                            enemies.Add(new SimpleEnemy(sw, md));
                        }
                    }
                }
            }

            foreach (SimpleTower tower in towers)
            {
                // Each bounty goes to money, then each damaged tower, in list order, is fully
                // repaired if money exceeds its repair price.
                tower.Update(timeStep, startTime, ref result.exp, enemies, a =>
                {
                    money += a;
                    foreach (SimpleTower tower1 in towers)
                    {
                        if (tower1.descriptor != null && tower1.health < tower1.descriptor.health && money > tower1.repairPrice)
                        {
                            money -= tower1.repairPrice;
                            tower1.health = tower1.descriptor.health;
                        }
                    }
                });
            }

            // Iterating backwards lets the leak handler remove index i without skipping an enemy.
            for (int i = enemies.Count - 1; i >= 0; --i)
            {
                enemies[i].Update(timeStep, startTime, towers, tower =>
                {
                    if (money > tower.repairPrice)
                    {
                        money -= tower.repairPrice;
                        tower.health = tower.descriptor.health;
                    }

                }, a =>
                {

                    // Each enemy reaching the end of its path costs one health.
                    health -= 1;
                    enemies.RemoveAt(i);
                });
            }

            startTime += timeStep;
            if (startTime > 1000f)
            {
                break;
            }
        }
        result.money = money;
        result.health = health;
        results.Add(result);

    }
    

    /// <summary>
    /// Scores the current layout first and stops if any stored result ended with health exactly 0;
    /// otherwise it tries sell-and-rebuild variants.
    /// </summary>
    public static void SellAnyAndSimulate(int waveIndex, int money, int health, List<SimpleTower> _towers, int curSum, MissionDescriptor md)
    {
        List<SimpleTower> towers = new List<SimpleTower>();
        foreach (SimpleTower tower in _towers)
        {
            towers.Add(new SimpleTower(tower));
        }
        SimulatePos(waveIndex, money, health, towers, curSum, md);
        if (results.Where(a => a.health == 0).Count() > 0)
        {
            return;
        }
        SellTowerAndSimulate(0, waveIndex, money, health, _towers, curSum, md);
    }

    /// <summary>
    /// Gives each index two branches: keep the tower, or sell it for the copy's full-health
    /// sellPrice and clear the slot. Types within BulletsTower to KaBOOM or HillardAnnihilator to
    /// Healing, by enum order, are never sold. Each finished branch goes to Simulate, which fills
    /// empty slots with purchases.
    /// </summary>
    private static void SellTowerAndSimulate(int towerIndex, int waveIndex, int money, int health, List<SimpleTower> _towers, int curSum, MissionDescriptor md)
    {
        if (towerIndex >= _towers.Count)
        {
            Simulate(waveIndex, money, health, _towers, curSum, md);
            return;
        }
        // Each level works on its own copy, so clearing a slot for the sell branch leaves the
        // caller's list intact.
        List<SimpleTower> towers = new List<SimpleTower>();
        foreach (SimpleTower tower in _towers)
        {
            towers.Add(new SimpleTower(tower));
        }
        SellTowerAndSimulate(towerIndex + 1, waveIndex, money, health, towers, curSum, md);
       if(towers[towerIndex].descriptor != null)
        {
            if(towers[towerIndex].descriptor.type >= UpgradeTypes.BulletsTower && towers[towerIndex].descriptor.type <= UpgradeTypes.KaBOOM  || towers[towerIndex].descriptor.type >= UpgradeTypes.HillardAnnihilator && towers[towerIndex].descriptor.type <= UpgradeTypes.Healing)
            {
                return;
            }
            money += towers[towerIndex].sellPrice;
            towers[towerIndex].descriptor = null;
            SellTowerAndSimulate(towerIndex + 1, waveIndex, money, health, towers, curSum, md);
        }     
    }
}
