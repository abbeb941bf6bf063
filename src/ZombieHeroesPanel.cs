/*
 * Manages the hero-tower slots. Towers saved during a level are stored as definitions in the
 * current level's levelHeroes list, and each ZombieHeroSlot renders the definition at its own
 * index. Every change to that list, whether saving, deleting or buying a slot, is followed by the
 * panel's Init, which re-renders all slots and fires HeroPanelShow. InitAfterFinish opens the
 * saving phase; FinishButtonClick closes it, assigns the list to commonData.heroTowers and leaves
 * the level.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;
using System.Linq;

class ZombieHeroesPanel : BaseBehaviour
{
    public GameObject finishButton;
	public GameObject okButton;
	public List<ZombieHeroSlot> slots = new List<ZombieHeroSlot>();
	public ZombieHeroSlot currentSlot;

    /// <summary>
    /// Multiplier for a hero's displayed price; for example, a root game price of 100 is shown as
    /// 70.
    /// </summary>
    public static float heroPriceCoef = 0.7f;
	
	private bool _saveTowersTime;
	/// <summary>
	/// Setting true fires TimeToSaveTowers before storing the value. Slots read this flag to choose
	/// between the remove button and the price.
	/// </summary>
	public bool saveTowersTime
	{
		get{ return _saveTowersTime; }
		set
		{
			if(value == true)
				EventDispatcher.instance.FireEvent(EventTypes.TimeToSaveTowers);
			_saveTowersTime = value;
		}
	}
	
	public void Init()
	{
		// Slots past the end of the hero list get null and show as empty.
		for (int i = 0; i < slots.Count; i++) 
		{
			if (ProfileService.instance.currentLevelData.levelHeroes.Count <= i)
				slots [i].Init (i, null);
			else {
				slots [i].Init (i, ProfileService.instance.currentLevelData.levelHeroes [i]);
				
			}
		}

        EventDispatcher.instance.FireEvent(EventTypes.HeroPanelShow);
	}
	
	public void InitAfterFinish()
	{
		Init();
		finishButton.SetActive(true);
		saveTowersTime = true;
	}
	
	/// <summary>
	/// Does nothing when the list already holds maxHeroTowers entries or this tower is already
	/// saved. Otherwise it stores the tower, refreshes the slots and hides the tower object;
	/// DeleteThisButtonClick shows it again.
	/// </summary>
	public void SaveTower(BaseTower tower)
	{
		if (ProfileService.instance.currentLevelData.levelHeroes.Count >= ProfileService.instance.commonData.maxHeroTowers)
			return;

        if (ProfileService.instance.currentLevelData.levelHeroes.FirstOrDefault(a => a.tower == tower) != null)
			return;

		BaseTowerDefinition def = new BaseTowerDefinition(tower);
		ProfileService.instance.currentLevelData.levelHeroes.Add(def);
		Init();
		tower.cachedGameObject.SetActive(false);

		EventDispatcher.instance.FireEvent(EventTypes.SaveTower);
	}
	
	public void UpdatePanel()
	{
		Init();
	}
	
	public void FinishButtonClick()
	{
		saveTowersTime = false;
		
		ProfileService.instance.commonData.heroTowers = ProfileService.instance.currentLevelData.levelHeroes;

		// Bot and network games end the match and open the matchmaker's win screen. Single-player
		// clears currentLevelData and returns to the map.
		if (NetworkManager.BotGame || NetworkManager.NetworkGame)
        {
            NetworkManager.Instance.EndGame();
            WindowPanelController matchmakingWindow = WindowManager.instance.OpenWindow(WindowTypes.Matchmaker, new Vector3(0f, 0f, -5f));
            (matchmakingWindow.mainWindowScript as NetworkMatchmakingPanel).InitGameWin();
		}
		else
		{
			ProfileService.instance.currentLevelData = null;
			GameService.instance.mainWorkflow.FromLevelToMap();
		}
	}

    public void ClickThis(ZombieHeroSlot slot)
    {
        currentSlot = slot;
    }

    public void OkButtonClick()
    {
        WindowPanelController tsmWindowPanel = WindowManager.instance.GetWindowController(WindowTypes.TowerSlotMenu);
        if(tsmWindowPanel.IsOpened)
        {
        }
    }
}

class ZombieHeroSlot : BaseBehaviour
{
	public ZombieHeroesPanel heroesPanel;

	public GameObject content;
	public GameObject plus;
	public GameObject minus;
	
	public GameObject priceTable;
	
	public tk2dSprite towerIcon;
	public tk2dSprite slotSprite;
	public tk2dTextMesh priceLabel;
	public tk2dTextMesh plusPriceLabel;
	
	public UpgradeLevelsProgressBar levelProgressBar;
	
	private int index;
	public BaseTowerDefinition definition;
	public int price;
	
	public bool isBuyable;

	/// <summary>
	/// For a buyable slot that is not yet bought, only the plus button is shown if the previous
	/// slot is bought; otherwise the slot is dimmed to half alpha. Either way it returns before
	/// drawing content. Bought or non-buyable slots then show their definition, or stay empty when
	/// it is null.
	/// </summary>
	public void Init(int _index, BaseTowerDefinition _definition)
	{
		index = _index;
		definition = _definition;

		if(isBuyable)
		{
			if (!ProfileService.instance.purchasesData.boughtSlots [index])
			{
				content.SetActive(false);
				if (ProfileService.instance.purchasesData.boughtSlots [index - 1])
				{
					plus.SetActive(true);
					plusPriceLabel.text = price.ToString();
					slotSprite.color = new Color(1f, 1f, 1f, 1f);
				}
				else
				{
					plus.SetActive(false);
					slotSprite.color = new Color(1f, 1f, 1f, 0.5f);
				}
				return;
			}
			else
			{
				plus.SetActive(false);
				slotSprite.color = new Color(1f, 1f, 1f, 1f);
			}
		}

		if (definition == null)
		{
			content.SetActive(false);
			return;
		}
		else
		{
			content.SetActive(true);
			
			UpgradeDescriptor towerInfo = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(definition.type, definition.level);

            towerIcon.SetSprite(towerInfo.iconSpriteName);

            priceLabel.text = (towerInfo.root.gamePrice*ZombieHeroesPanel.heroPriceCoef).ToString();
			
			levelProgressBar.Value = (int)definition.level;
				
			// During the saving phase the minus button replaces the price table.
			if(heroesPanel.saveTowersTime == true)
			{
				minus.SetActive(true);
				priceTable.SetActive(false);
			}
			else
			{
				minus.SetActive(false);
				priceTable.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Acts only while the tower slot menu is open and this slot holds a hero. It passes the
	/// definition to that menu and marks this slot as current on the panel.
	/// </summary>
	public void Click()
	{
		WindowPanelController tsmWindowPanel = WindowManager.instance.GetWindowController(WindowTypes.TowerSlotMenu);
		if(tsmWindowPanel.IsOpened && definition != null)
		{
			(tsmWindowPanel.mainWindowScript as TowerSlotMenu).SetHeroTower(definition);
			heroesPanel.ClickThis(this);
		}
	}
	
	/// <summary>
	/// Shows again the tower that SaveTower hid, if it still exists, then removes the definition
	/// and re-renders every slot.
	/// </summary>
	public void DeleteThisButtonClick()
	{
		if(definition.tower != null)
		{
			definition.tower.cachedGameObject.SetActive(true);
		}
			
		ProfileService.instance.currentLevelData.levelHeroes.Remove(definition);
		
		heroesPanel.Init();
	}
	
	/// <summary>
	/// With enough stars, a confirmation dialog calls BuyHandler on accept. Otherwise the bank
	/// opens on its star-purchase view.
	/// </summary>
	public void PlusButtonClick()
	{
	    if(ProfileService.instance.commonData.stars >= price)
		{
			WindowPanelController windowPanel = WindowManager.instance.OpenWindow(WindowTypes.Dialog);
			(windowPanel.mainWindowScript as Dialog).Init(BuyHandler, null, DialogTextTypes.buy_slot, price.ToString(), ProfileService.instance.commonData.stars.ToString());
		}
		else
		{
			WindowPanelController windowPanel	= WindowManager.instance.OpenWindow(WindowTypes.Bank);
			(windowPanel.mainWindowScript as ZombieBank).InitAsBuyStars();
		}
	}
	
	/// <summary>
	/// Marks the slot as bought and deducts price from stars. The star balance was checked in
	/// PlusButtonClick before the dialog opened.
	/// </summary>
	void BuyHandler()
	{
		ProfileService.instance.purchasesData.boughtSlots[index] = true;
		ProfileService.instance.commonData.stars -= price;
		
	 	plus.SetActive(false);
		heroesPanel.Init();
		
		EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>{{"summ", price.ToString()}, {"target", "buy_slot"}});
	}

}
