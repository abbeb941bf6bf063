/*
 * Plays a networked opponent that plans its tower layout when a wave starts and reacts to money
 * changes. Initialize gathers the team's bases and towers, subscribes to wave-start and low-health
 * events and plans at once. NextWaveStartedHandler scores layouts with BotSimulator, may move
 * bonus gold into Money and plan again, then sells and buys through delayed coroutines. Each Money
 * change runs MoneyChangedHandler, which queues delayed repairs and upgrades that check their
 * conditions again when they run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Deadzone.Managers;

class CleverNetworkBot : BaseBehaviour
{
    public const string TAG = "Unity:Deadstand:NetworkBot: ";

    public Teams Team;
    protected int money;

    /// <summary>
    /// Keyed by index in levelManager.towerPlaces, holding only this team's places; towers uses the
    /// same keys.
    /// </summary>
    protected Dictionary<int, TowerTargetPlace> towerBases;
    protected Dictionary<int, BaseTower> towers;
    /// <summary>
    /// Bonus gold reserve: Initialize sets it to half the level's bet, and each top-up moves
    /// deltaMoney from it into Money.
    /// </summary>
    protected int additMoney = 500;
    protected int deltaMoney = 500;
    protected int health = 1;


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
            // Runs on every change, top-ups and refunds included, so any change can queue repairs
            // and upgrades.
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
            NetworkManager.Instance.OpponentLives = health;
            if (health <= 0)
            {
                GameService.instance.mainWorkflow.FinishLevel();
            }
        }
    }

    public virtual void Initialize(Teams team, int money, int health)
    {
        Team = team;
        // On a first call towers is still null here, so MoneyChangedHandler does nothing.
        Money = money;
        additMoney = GameService.instance.networkingData.pvpLevels[(int)ProfileService.instance.currentLevelData.levelType].bet/2;
        // Example: a bet of 3000 gives additMoney 1500 and deltaMoney 150; a bet of 600 gives 300
        // and the floor of 100.
        deltaMoney = System.Math.Max(100, additMoney / 10);
        Health = health;
        towerBases = new Dictionary<int, TowerTargetPlace>();
        towers = new Dictionary<int, BaseTower>();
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
        EventDispatcher.instance.Subscribe(EventTypes.NextWaveStarted, NextWaveStartedHandler);
        EventDispatcher.instance.Subscribe(EventTypes.FewHealth, FewHealthHandler);
        NextWaveStartedHandler();
    }

    protected virtual void PlaceTower(UpgradeTypes towerType, int baseId)
    {
        string towerName = "Z_" + towerType.ToString();
        GameObject tower = Object.Instantiate(Resources.Load(towerName)) as GameObject;
        TowerTargetPlace targetPlace = towerBases[baseId];
        tower.transform.position = targetPlace.cachedTransform.position + new Vector3(0, 0, -0.01f);
        BaseTower baseTower = tower.GetComponent<BaseTower>();
        baseTower.Set(targetPlace, false);
        // Dictionary.Add throws if the base key is already present, so a base must be out of
        // towers before it is bought again.
        towers.Add(baseId, baseTower);
    }

    /// <summary>
    /// The largest gap between full and current health wins, the first on ties; null with no towers
    /// or when that gap's repair price is 0.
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

    protected virtual int GetRepairPrice(BaseTower tower)
    {
        float fullHealth = tower.descriptor.health;
        float nowHealth = tower.health;
        // Example: full health 100, health 60, fullGamePrice 200 and a repairCoef of 0.5 give 0.4
        // * 200 * 0.5 = 40; rounding up charges a fraction such as 39.2 as 40.
        float price = (fullHealth - nowHealth)/fullHealth*tower.descriptor.fullGamePrice* UpgradeDescriptor.repairCoef;
        return (int)System.Math.Ceiling(price);
    }

    /// <summary>
    /// Null without a next level; otherwise its price plus the current repair price, since
    /// upgrading restores full health.
    /// </summary>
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

    IEnumerator RepairTowerCoroutine(BaseTower tower)
    {
        float sec = Random.Range(1.0f, 2.0f);
        yield return new WaitForSeconds(sec);
        // A tower sold while waiting is no longer the bot's to repair.
        if (towers.ContainsValue(tower))
        {
            RepairTower(tower);
        }

        
    }

    /// <summary>
    /// Repairs as far as Money allows by inverting GetRepairPrice: with the figures there and Money
    /// 20, 100 * 20 / 200 / 0.5 = 20 health, and false is returned.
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
        // With Money 0 the repair is 0 and Money stays unchanged, which ends the loop in which
        // each Money change queues this damaged tower again.
        if (repair > 0f)
        {
            tower.Repair(repair);
            Money -= price;
        }
        return fullyRepaired;
    }

    IEnumerator UpgradeTowerCoroutine(BaseTower tower)
    {
        float sec = Random.Range(1.0f, 2.0f);
        yield return new WaitForSeconds(sec);
        UpgradeTower(tower);
        
    }

    /// <summary>
    /// Checked again after the delay because money, experience or the level (a duplicate coroutine
    /// may find the last level, with no price) may have changed while waiting.
    /// </summary>
    void UpgradeTower(BaseTower tower)
    {
        int? upgradePrice = GetUpgradePrice(tower);
        if (Money >= upgradePrice && tower.experience >= tower.descriptor.experience)
        {
                // Money is charged before the descriptor changes, so the handler run this triggers
                // still sees the old level.
                Money -= upgradePrice.Value;

                tower.descriptor = tower.descriptor.next[0];
                tower.type = tower.descriptor.type;
                tower.level = tower.descriptor.upgradeLevel;
                tower.health = tower.descriptor.health;

                // The current sprite name's last two characters are kept as a suffix for the new
                // level's sprite name; sprite, platform and collider change only when that name
                // differs.
                string levelAddition = tower.sprite.CurrentSprite.name.Substring(tower.sprite.CurrentSprite.name.Length - 2);
                if (tower.sprite.CurrentSprite.name != tower.descriptor.spriteName + levelAddition)
                {
                    tower.sprite.SetSprite(tower.descriptor.spriteName + levelAddition);
                    tower.sprite.transform.parent.GetComponent<tk2dSprite>().SetSprite(tower.descriptor.spriteName + "platform");
                    Object.Destroy(tower.sprite.collider);
                    tower.sprite.gameObject.AddComponent<BoxCollider>();
                }

                tower.strap.Value = (int)tower.descriptor.upgradeLevel;


                tower.expBar.Value = 0.0f;

                tower.levelUp.SetActive(false);

                //new bullet
                if (tower.cannon.name.Replace("(Clone)", string.Empty) != tower.descriptor.bulletName)
                {
                    // Instantiate appends (Clone) to object names, so it is stripped before
                    // comparing with the prefab name; the new cannon keeps the old local position.
                    Vector3 cannonPosition = tower.cannon.cachedTransform.localPosition;

                    Object.Destroy(tower.cannon.cachedGameObject);

                    GameObject cannon = Object.Instantiate(Resources.Load(tower.descriptor.bulletName)) as GameObject;

                    tower.cannon = cannon.GetComponent<TowerCannon>();
                    tower.cannon.cachedTransform.parent = tower.spriteTransform;

                    tower.cannon.cachedTransform.localPosition = cannonPosition;
                }
        }
    }

    protected virtual int GetTowerCost(UpgradeTypes towerType)
    {
        UpgradeDescriptor ud = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(towerType, UpgradeLevels.Level_1);
        return ud.gamePrice;
    }

    /// <summary>
    /// Waits 1 to 2 seconds plus delay; NextWaveStartedHandler passes 3 when the base is being sold
    /// first.
    /// </summary>
    IEnumerator BuyTowerCoroutine(UpgradeTypes towerType, int baseId, int delay = 0)
    {
        float sec = Random.Range(1.0f, 2.0f);
        yield return new WaitForSeconds(sec+delay);
        BuyTower(towerType, baseId);
        
    }

    protected virtual bool BuyTower(UpgradeTypes towerType, int baseId)
    {
        Debug.Log("Buy tower" + towerType.ToString());
        int price = GetTowerCost(towerType);
        if (Money < price)
        {
            return false;
        }
        Money -= price;
        PlaceTower(towerType, baseId);

        return true ;
    }

    protected void SellTower(BaseTower tower, UpgradeDescriptor ud) 
    {
        StartCoroutine(SellCoroutine(tower, ud));
    }

    IEnumerator SellCoroutine(BaseTower tower, UpgradeDescriptor ud)
    {
        // Random.Range with int arguments excludes the maximum, so this waits exactly one second,
        // before any rebuy queued with delay 3 at 4 to 5 seconds.
        yield return new WaitForSeconds(Random.Range(1, 2));
        TowerTargetPlace ttp = tower.thisPlace;
        towers.Remove(towerBases.First(a => a.Value == ttp).Key);
        // Sell refund is sellCoef times the full price, minus the cost of the damage the tower has
        // taken; paid once the tower is out of towers, so the money change queues no repair for it.
        Money += (int)(tower.descriptor.fullGamePrice * UpgradeDescriptor.sellCoef) - GetRepairPrice(tower);
        tower.Remove();
        if (ud != null)
        {
            StartCoroutine(BuyTowerCoroutine(ud.type, towerBases.First(a => a.Value == ttp).Key));
        }
    }

#endregion

    /// <summary>
    /// Returns at once with no current level, a finished level, or either side out of lives.
    /// </summary>
    void NextWaveStartedHandler()
    {
        if (ProfileService.instance.currentLevelData == null || ProfileService.instance.currentLevelData.finished)
        {
            return;
        }
        if (ProfileService.instance.currentLevelData.lives <= 0 || NetworkManager.Instance.OpponentLives <= 0)
        {
            return;
        }
        // Each base becomes a SimpleTower, with a null descriptor for an empty one, in towerBases
        // order; results are later matched by this order and by position.
        List<BotSimulator.SimpleTower> towers = new List<BotSimulator.SimpleTower>();
        foreach (TowerTargetPlace tower in towerBases.Values)
        {
            if (tower.tower == null)
            {
                towers.Add(new BotSimulator.SimpleTower(null, tower.cachedTransform.position));
            }
            else
            {
                towers.Add(new BotSimulator.SimpleTower(tower.tower.descriptor, tower.cachedTransform.position));
            }
        }

        int allSellPrice = 0;
        foreach (BotSimulator.SimpleTower tower in towers)
        {
            allSellPrice += tower.sellPrice;
        }

        BotSimulator.results.Clear();
        BotSimulator.SellAnyAndSimulate(GameService.instance.levelManager.waveManager.waveIndex, Money, 0, towers, allSellPrice, GameService.instance.levelManager.missionDescriptor);
        // Health counts 200 times and money twice: health 2, exp 50, money 100 scores 650, ahead
        // of health 1, exp 300, money 50 at 600.
        List<BotSimulator.SimulationResult> sortedResults = BotSimulator.results.OrderByDescending(a => a.health*200+ a.exp + a.money*2).ToList();

        string line;
        foreach (BotSimulator.SimulationResult result in sortedResults)
        {
             line = " ";
             foreach (BotSimulator.SimpleTower tower in result.towers)
             {
                 if (tower.descriptor == null)
                 {
                     line += "null;"; 
                 }
                 else { line += tower.descriptor.type + ";"; }
             }
            line += "    : " + result.health + "    : " + result.exp + "    : " + result.money;
            Debug.Log(line);
        }

        // When the best and worst results differ in health by at most 1: if both are 0 nothing is
        // done, otherwise a top-up moves deltaMoney from the reserve and planning repeats.
        if (Mathf.Abs(sortedResults[0].health - sortedResults[sortedResults.Count-1].health)<=1)
        {
            if (sortedResults[0].health == sortedResults[sortedResults.Count-1].health && sortedResults[0].health==0)
            {
                return;
            }
            if (additMoney > 0)
            {
                Debug.Log("gold was added");
                Money += deltaMoney;
                additMoney -= deltaMoney;
                // The recursion ends since each top-up lowers additMoney by at least 100; a
                // reserve of 300 in steps of 100 allows three, and it may end below zero.
                NextWaveStartedHandler();
                return;
            }
        }

        // A best result with health below -2 also gets a top-up while the reserve lasts.
        if (sortedResults[0].health < -2 && additMoney > 0)
        {
           
                Debug.Log("gold was added");
                Money += deltaMoney;
                additMoney -= deltaMoney;
                NextWaveStartedHandler();
                return;
        }

        // The current layout is kept when a result with the same descriptors, compared base by
        // base, matches the best result's experience.
        foreach (BotSimulator.SimulationResult result in sortedResults)
        {
            bool towersEqual = true;
            for (int i = 0; i < result.towers.Count; i++)
            {
                if (result.towers[i].descriptor != towers[i].descriptor)
                {
                    towersEqual = false;

                    break;
                }
            }
            if (towersEqual && sortedResults[0].exp == result.exp)
            {
                return;
            }
        }

        // Applies only the first result, in score order, whose towers sell for at least the
        // current total.
        foreach (BotSimulator.SimulationResult result in sortedResults)
        {
            int sell = 0;
            foreach (BotSimulator.SimpleTower tower in result.towers)
            {
                sell += tower.sellPrice;
            }
            if (sell >= allSellPrice)
            {
               foreach (BotSimulator.SimpleTower tower in result.towers)
                {
                    var ttpair = towerBases.First(a => a.Value.cachedTransform.position == tower.pos);
                    TowerTargetPlace ttp = ttpair.Value;
                    // A base with a different tower is sold and, if the result wants a tower
                    // there, rebought with 3 extra seconds so the sale ends first; an empty base
                    // is bought at once.
                    if (ttp.tower!=null  && ttp.tower.descriptor!=tower.descriptor)
                        {
                            SellTower(ttp.tower, null);
                            if (tower.descriptor != null)
                            {
                                StartCoroutine(BuyTowerCoroutine(tower.descriptor.type, ttpair.Key, 3));
                            }
                        }
                    if (ttp.tower == null && tower.descriptor != null)
                        {
                            StartCoroutine(BuyTowerCoroutine(tower.descriptor.type, ttpair.Key, 0));
                        }
                }
                break;
            }
        }
    }

    /// <summary>
    /// A tower can be queued again by each Money change before its delayed action runs;
    /// RepairTowerCoroutine and UpgradeTower check again when they run. The upgrade test needs
    /// experience exactly at the threshold and Money for the next price plus repair.
    /// </summary>
    void MoneyChangedHandler()
    {
        if (towers != null)
        {
            foreach (BaseTower tower in towers.Values)
            {
                if (tower.health < tower.descriptor.health)
                {
                    StartCoroutine(RepairTowerCoroutine(tower));

                }
                if (tower.experience == tower.descriptor.experience && tower.descriptor.next != null)
                {
                    if (tower.descriptor.next.Count > 0)
                    {
                        if (Money >= tower.descriptor.next[0].gamePrice + GetRepairPrice(tower))
                        {
                            StartCoroutine(UpgradeTowerCoroutine(tower));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The event argument is read as a BaseTower; nothing happens with no money or for another
    /// team's tower.
    /// </summary>
    void FewHealthHandler(object o)
    {
        if (Money == 0)
        {
            return;
        }
        BaseTower tower = o as BaseTower;
        if (tower.team == Team)
        {
            StartCoroutine(RepairTowerCoroutine(tower));
        }

    }
}
