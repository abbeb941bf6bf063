/*
 * Runs the menu for a placed tower: selling, repairing, upgrading with level money or stars,
 * buying extra parameter boosts, resurrecting and choosing a commander. Init or InitForDied binds
 * a tower. Reinit recomputes the repair and sell prices and picks which upgrade controls to show,
 * and the click handlers spend those cached prices. While the window is open, the tower's health
 * and max-experience events and the upgrade-purchase event rerun Reinit, and level money changes
 * recheck the repair button. Closing drops all these subscriptions and the tower, and noClose
 * stays true while a confirmation dialog from this menu awaits an answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class TowerMenu : MainWindowScript
{
	public GameObject sellButton;
	public GameObject ressurectButton;
	public tk2dSprite repairSprite;
	public tk2dTextMesh sellPrice;
	public tk2dTextMesh repairPrice;
	public tk2dTextMesh towerVersion;
	public TowerMenuDescriptionBlock descriptionBlock;
	public Transform okButton;
	public AdditParametersBlock additUpdateButtons;
	public ButtonSwitcher friendButton;
	public TowerMenuUpdateButton updateButton;
	public string sellQuestion;
	public string reallyUpdateQuestion;
	/// <summary>
	/// Set by Reinit or InitForDied and spent as-is by the repair, upgrade and star handlers, so it
	/// must be refreshed whenever health or money changes.
	/// </summary>
	int repairPriceInt;
	/// <summary>
	/// Cached by Reinit or InitForDied and added to level money by CompleteSell.
	/// </summary>
	int sellPriceInt;
	public BaseTower tower; 
	/// <summary>
	/// True from opening a sell, upgrade or star dialog until its callback runs.
	/// </summary>
	public bool noClose = false;

    public void Init(BaseTower _tower) 
	{
       
        // The tower's events are subscribed only when it differs from the bound one, so reopening
        // for the same tower adds no second handler; OnChangeStateHandler removes them and clears
        // tower on close.
        if (this.tower != _tower)
        {
            _tower.onMaxExp += OnMaxExpHandler;
            _tower.onHealthChanged += OnHealthChangedHandler;
			_tower.onDeath += OnDeathHandler;
        }
		tower= _tower;

		StopLightRepair();
		StopLightUpgrade();
		EventDispatcher.instance.FireEvent(EventTypes.TowerMenuOpened, tower);
		Reinit();
	}

    /// <summary>
    /// Sets up a dead tower: no upgrade, boost or description controls, no event subscriptions and
    /// no Reinit, so only the fixed prices below are shown.
    /// </summary>
    public void InitForDied(BaseTower _tower)
    {
        this.tower = _tower;
        updateButton.Hide();
        okButton.gameObject.SetActive(false);
        descriptionBlock.Hide();
        additUpdateButtons.gameObject.SetActive(false);

        // A dead tower always sells for zero.
        sellPriceInt = 0;
        sellPrice.text = "0";
        // A dead tower's repair costs repairCoef (half) of its full game price, rounded up, e.g. a
        // price of 75 gives 37.5 and then 38.
        float _price = tower.descriptor.fullGamePrice * UpgradeDescriptor.repairCoef;
        repairPriceInt = (int)Math.Ceiling(_price);
        repairPrice.text = repairPriceInt.ToString();
        // Unlike Reinit, which only needs some money, the repair button here needs the full price.
        if (ProfileService.instance.currentLevelData.money >= repairPriceInt)
        {
            repairSprite.collider.enabled = true;
        }
        else
            repairSprite.collider.enabled = false;
    }
	
	void Reinit()
	{
		okButton.gameObject.SetActive(false);
		descriptionBlock.Hide();
		// Shows the type's offset from its root type plus one, then the upgrade level, e.g. a type
		// two steps after its root at upgrade level 1 shows "3.1".
		towerVersion.text= (tower.descriptor.type - tower.descriptor.root.type + 1).ToString() + "." + tower.descriptor.upgradeLevel.ToString();
        // Repair is clickable only while the tower is damaged and any level money is left, because
        // RepairButtonClick can also repair partly with what remains.
        if (ProfileService.instance.currentLevelData.money > 0 && tower.health < tower.descriptor.health)
            repairSprite.collider.enabled = true;
        else
            repairSprite.collider.enabled = false;
        // The price scales with the missing share of health and is rounded up, e.g. 60 of 100
        // health with a full price of 200 gives 0.4 × 200 = 80 times repairCoef; a full-health
        // tower costs 0.
        float _price = (tower.descriptor.health - tower.health) / tower.descriptor.health * tower.descriptor.fullGamePrice * UpgradeDescriptor.repairCoef;
        repairPriceInt = (int)Math.Ceiling(_price);
        repairPrice.text = repairPriceInt.ToString();
        // The sell price scales with the remaining share of health and is rounded down, e.g. 60 of
        // 100 health with a full price of 200 gives 120 times sellCoef.
        float _sellPrice = tower.descriptor.fullGamePrice * UpgradeDescriptor.sellCoef * tower.health / tower.descriptor.health;
        sellPriceInt = (int)Math.Floor(_sellPrice);
        sellPrice.text = sellPriceInt.ToString();
		
		// With no next upgrade the tower is at its last level, so the extra-parameter boost
		// buttons replace the upgrade button.
		if (tower.descriptor.next == null || tower.descriptor.next.Count == 0)
		{
			updateButton.Hide();
			additUpdateButtons.gameObject.SetActive(true);
			additUpdateButtons.Init();
		}
		else
		{
            // Only the first next upgrade is offered.
            UpgradeDescriptor _descr = tower.descriptor.next[0];
            // && binds tighter than ||, so the upgrade is open if it was bought, or the root is a
            // poison tower with the maxPoisonTowers bonus, or the maxTowers bonus is set.
            if (ProfileService.instance.purchasesData.GetPurchaseItem(_descr.type, _descr.upgradeLevel).bought 
                || tower.descriptor.root.type == UpgradeTypes.PoisonTower && ProfileService.instance.currentLevelData.curLevelSlotBonuses.maxPoisonTowers
                || ProfileService.instance.currentLevelData.curLevelSlotBonuses.maxTowers)
            {
                // At or past the level's towerMaxLevel, the boost buttons are shown instead of the
                // upgrade.
                if (_descr.generation >= ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerMaxLevel)
                {
                    updateButton.Hide();
                    additUpdateButtons.gameObject.SetActive(true);
                    additUpdateButtons.Init();
                }
                else if (tower.experience == tower.descriptor.experience)
                {
                    // With full experience the upgrade costs level money, and the price includes
                    // the current repair cost, so upgrading also pays for missing health.
                    updateButton.Init(_descr, (_descr.gamePrice + repairPriceInt).ToString());
                    additUpdateButtons.gameObject.SetActive(false);
                }
                else
                {
                    // Without full experience the upgrade is offered only for stars: the same
                    // money sum divided by gold_silverCoef.
                    updateButton.InitForStars(_descr, ((_descr.gamePrice + repairPriceInt) / GameService.gold_silverCoef).ToString());
                    additUpdateButtons.gameObject.SetActive(false);
                }
            }
            else
            {
                updateButton.Hide();
                additUpdateButtons.gameObject.SetActive(true);
                additUpdateButtons.Init();
            }
		}
        
        
	}

	
	/// <summary>
	/// Game events are subscribed only while open; on close the tower's events are also detached
	/// and tower cleared, so the next Init subscribes afresh.
	/// </summary>
	protected override void OnChangeStateHandler (bool _isOpened, bool _isShown)
	{
		if (_isOpened) 
		{
			EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged,UpdateMoneyHandler);
			EventDispatcher.instance.Subscribe(EventTypes.BuyUpgrade,BuyUpgradeHandler);
		}
		else
		{
			EventDispatcher.instance.Unsubscribe(EventTypes.LevelMoneyCountChanged,UpdateMoneyHandler);
			EventDispatcher.instance.Unsubscribe(EventTypes.BuyUpgrade,BuyUpgradeHandler);

            if (tower != null)
            {
                tower.onMaxExp -= OnMaxExpHandler;
                tower.onHealthChanged -= OnHealthChangedHandler;
                tower.onDeath -= OnDeathHandler;
                tower = null;
            }
		}
	}
	
	void UpdateMoneyHandler()
	{
        // Same rule as in Reinit: the repair button tracks whether any money is left and whether
        // the tower is damaged.
        if (ProfileService.instance.currentLevelData.money > 0 && tower.health < tower.descriptor.health)
            repairSprite.collider.enabled = true;
        else
            repairSprite.collider.enabled = false;
	}

	void OnMaxExpHandler()
	{
        Reinit();
	}

    void OnHealthChangedHandler()
    {
        Reinit();
    }

	void OnDeathHandler()
	{
        
	}

	
	/// <summary>
	/// Selling a dead tower is ignored, and any other sale goes through a yes/no dialog.
	/// </summary>
	public void SellButtonClick()
	{
        if (tower.state == TowerStates.Died)
            return;
		noClose = true;
		WindowPanelController _win= WindowManager.instance.OpenWindow(WindowTypes.Dialog,new Vector3(0, 2000, -10));
		(_win.mainWindowScript as Dialog).Init( CompleteSell, NotSell, DialogButtonTextTypes.Yes, DialogButtonTextTypes.No, DialogTextTypes.real_sell);
	}
	

	
	void CompleteSell()
	{
		noClose = false;
		// Pays the sellPriceInt cached at the last Reinit, not a fresh value.
		ProfileService.instance.currentLevelData.money += sellPriceInt;
		GameService.instance.soundManager.PlaySound("sell_tower");
		// The network call reads tower.thisPlace before Remove is called on the tower.
		NetworkManager.Instance.OnTowerSelling(tower.thisPlace.id);
		tower.Remove();
		windowController.Close();
	}
	
	void NotSell()
	{
		noClose = false;
	}

	/// <summary>
	/// With more money than the price, the whole repair is paid and the menu closes; otherwise
	/// every coin is spent on a partial repair and the menu stays open.
	/// </summary>
	public void RepairButtonClick()
	{
		if (ProfileService.instance.currentLevelData.money > repairPriceInt)
		{
			ProfileService.instance.currentLevelData.repairMoney += repairPriceInt;
			ProfileService.instance.currentLevelData.money -= repairPriceInt;
            // Inverts the Reinit price formula: health bought = max health × paid ÷ full price ÷
            // repairCoef. Because the price was rounded up, this can slightly exceed the missing
            // health.
            float newHealth = tower.descriptor.health * repairPriceInt / tower.descriptor.fullGamePrice / UpgradeDescriptor.repairCoef;
			
			tower.Repair(newHealth);
            GameService.instance.soundManager.PlaySound("repair_tower");

            tower.CloseMenu();
		}
		else
		{
            // If money exactly equals the price, this branch runs and spends the same amount.
            float newHealth = tower.descriptor.health * ProfileService.instance.currentLevelData.money / tower.descriptor.fullGamePrice / UpgradeDescriptor.repairCoef;
            tower.Repair(newHealth);
			ProfileService.instance.currentLevelData.repairMoney += ProfileService.instance.currentLevelData.money;
			ProfileService.instance.currentLevelData.money = 0;
            GameService.instance.soundManager.PlaySound("repair_tower");
            // Refreshes prices and buttons after the partial repair, with money now 0.
            Reinit();
		}
	}
	
	/// <summary>
	/// The first click only shows the description and places the OK button over the upgrade button,
	/// slightly nearer the camera; the purchase happens in OkButtonClick.
	/// </summary>
	public void UpdateButtonClick()
	{
		okButton.gameObject.SetActive(true);
		okButton.transform.position = updateButton.cachedTransform.position + new Vector3(0, 0, -0.001f);
		descriptionBlock.Init(updateButton.descriptor);
	}
	
	/// <summary>
	/// An active upgrade button means the pending choice is the upgrade; otherwise it is the boost
	/// type stored in descriptionBlock.additParamType.
	/// </summary>
	void OkButtonClick()
	{
		if (updateButton.cachedGameObject.activeSelf)
		{
			if (!updateButton.forStars)
			{
				// The money price is rechecked here, since money may have changed since Reinit.
				if (ProfileService.instance.currentLevelData.money >= updateButton.descriptor.gamePrice + repairPriceInt) 
				{
					ProfileService.instance.currentLevelData.money-= updateButton.descriptor.gamePrice + repairPriceInt;
					tower.Upgrade(updateButton.descriptor);
					tower.CloseMenu();
				}
				else
				{
					noClose = true;
					// When money is short, the dialog offers the upgrade for stars, passing the
					// current star count and the star price; CompleteUpdate carries it out.
					WindowPanelController _win= WindowManager.instance.OpenWindow(WindowTypes.Dialog,new Vector3(0, 2000, -10));
					(_win.mainWindowScript as Dialog).InitAsOneButton( CompleteUpdate, NotUpdate, DialogButtonTextTypes.Yes, DialogTextTypes.update_with_gold, new string[]{ProfileService.instance.commonData.stars.ToString(), ((updateButton.descriptor.gamePrice + repairPriceInt)/GameService.gold_silverCoef).ToString()});
				}
			}
			else
			{
				// For a stars-only upgrade, nothing happens when stars are short.
				if (ProfileService.instance.commonData.stars >= (updateButton.descriptor.gamePrice + repairPriceInt)/GameService.gold_silverCoef)
				{
					ProfileService.instance.commonData.stars -= (updateButton.descriptor.gamePrice + repairPriceInt)/GameService.gold_silverCoef;
					EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>{{"summ",((updateButton.descriptor.gamePrice + repairPriceInt)/GameService.gold_silverCoef).ToString()},{"target","tower_menu_upgrade_button"}});
					tower.Upgrade(updateButton.descriptor);
					tower.CloseMenu();
				}
			}
		}
		else
		{
			// Takes the price from the first boost button matching the chosen type; LINQ First
			// throws if none matches.
			int _stars = additUpdateButtons.buttons.First(a=>a.type == descriptionBlock.additParamType).price;
			// Stars must be strictly greater than the price; otherwise the menu closes and the
			// star shop opens.
			if (ProfileService.instance.commonData.stars > _stars)
			{
				ProfileService.instance.commonData.stars -= _stars;
				// Each boost multiplies the chosen parameter by 1.1, a 10% rise.
				tower.MultAdditParameter(descriptionBlock.additParamType, 1.1f);
				tower.CloseMenu();
			}
			else
			{
               tower.CloseMenu();
				WindowPanelController _win= WindowManager.instance.OpenWindow(WindowTypes.Bank);
				(_win.mainWindowScript as ZombieBank).InitAsBuyStars();			
			}
		}
	}
	
	/// <summary>
	/// Uses up one resurrection bonus item if any are owned; otherwise opens the shop on its bonus
	/// tab.
	/// </summary>
	public void RessurectButtonClick()
	{
		if (ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Ressurection).count > 0)
		{
			tower.Ressurect();
			ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Ressurection).count --;
            // Clearing tower first makes Init treat the resurrected tower as new, so it subscribes
            // to its events and runs Reinit.
            BaseTower _ressurected = tower;
            tower = null;
            Init(_ressurected);
		}
		else
		{
			WindowPanelController _win= WindowManager.instance.OpenWindow(WindowTypes.UpgradesShop,new Vector3(0, 2000, -7));
			(_win.mainWindowScript as ZombieShop).Init();
			(_win.mainWindowScript as ZombieShop).ShowBonusTab();
		}
	}
	
	void ToMaxExp()
	{
		tower.experience = tower.descriptor.experience;
	}

	/// <summary>
	/// Dialog callback: rechecks stars at answer time, logs success or shortfall, and resets
	/// noClose in both cases.
	/// </summary>
	void CompleteUpdate()
	{
		// The star price is recomputed from the cached repairPriceInt, matching the figure shown
		// in the dialog.
		if (ProfileService.instance.commonData.stars >= (updateButton.descriptor.gamePrice + repairPriceInt)/GameService.gold_silverCoef)
		{
			EventsService.Instance.LogEvent("tap_up_by_stars_button", new Dictionary<string, object>{{"result", "success"}});
			ProfileService.instance.commonData.stars -= (updateButton.descriptor.gamePrice + repairPriceInt)/GameService.gold_silverCoef;
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>{{"summ",((updateButton.descriptor.gamePrice + repairPriceInt)/GameService.gold_silverCoef).ToString()},{"target","tower_menu_upgrade_button"}});
			tower.Upgrade(updateButton.descriptor);
			tower.CloseMenu();
		}
		else
		{
			EventsService.Instance.LogEvent("tap_up_by_stars_button", new Dictionary<string, object>{{"result", "not enough stars"}});
		}
		noClose = false;
	}
	
	void NotUpdate()
	{
		noClose = false;
	}
	
	void BuyUpgradeHandler()
	{
		Reinit();
	}
	
	public void LightRepair()
	{
        repairSprite.Light(new Color(1f, 1f, 1f, 1));
	}
	
	public void StopLightRepair()
	{
		repairSprite.StopLight();
	}
	
	public void LightUpgrade()
	{
		updateButton.GetComponent<tk2dSprite>().Light(new Color(1f, 1f, 1f, 1));
	}
	
	public void StopLightUpgrade()
	{
		updateButton.GetComponent<tk2dSprite>().StopLight();
	}

    public void FriendButtonClick()
    {
        friendButton.Switch(true);
        GameService.instance.screenUIController.ShowFriendsPanel();
    }

    /// <summary>
    /// Assigns the commander picked in the friends panel, if any, and reports it; the menu closes
    /// either way.
    /// </summary>
    public void ConfirmFriendButtonClick()
    {
        friendButton.Switch(false);
        GameService.instance.screenUIController.HideFriendsPanel();
        TowerCommander _com = GameService.instance.screenUIController.friendsPanel.selectedCommander;
        if (_com != null)
        {
            tower.commander = _com;
            NetworkManager.Instance.SetTowerCommander(tower);
        }
        tower.CloseMenu();
    }
}
