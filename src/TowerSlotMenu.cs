/*
 * Runs the build menu for an empty tower slot. Picking a tower or hero shows its description,
 * range preview and shadow plus an OK button. OK pays with level money, or in games that are
 * neither networked nor bot games opens a dialog to pay in stars, and then Build spawns the tower
 * and reports it. isHero, currentButton and currentHeroDefinition carry the choice from the click
 * to the payment and Build steps.
 */
using System.Collections.Generic;
using UnityEngine;

class TowerSlotMenu : MainWindowScript
{
	public TowerSlotMenuBuildButton[] buildButtons;
	/// <summary>
	/// The chosen build button, whose icon is hidden while the OK button covers it.
	/// </summary>
	TowerSlotMenuBuildButton currentButton;
    /// <summary>
    /// Set by OkHeroTowerClick and read by Build and CompleteHeroBuild.
    /// </summary>
    BaseTowerDefinition currentHeroDefinition;
	public Transform okButton;
    public Transform heroButtonIcon;
	public TowerMenuDescriptionBlock descriptionBlock;
	TowerTargetPlace towerTargetPlace;
	/// <summary>
	/// True while a star-payment dialog from this menu awaits an answer.
	/// </summary>
	public bool noClose = false;
    /// <summary>
    /// Chooses between the hero and normal build paths in OkButtonClick and Build.
    /// </summary>
    private bool isHero;
    public tk2dSprite radius;
    public tk2dSprite maxRadius;
    public tk2dSprite towerPlatform;
    public tk2dSprite towerSprite;
    public tk2dSprite towerShadow;

	// Use this for initialization
	public void Init(TowerTargetPlace _towerTargetPlace)
	{
		this.towerTargetPlace = _towerTargetPlace;
		EventDispatcher.instance.FireEvent(EventTypes.TowerSlotMenuOpened, towerTargetPlace);
		Reinit();
		// Restores the icon of the button chosen when the menu was last open.
		if(currentButton != null)
		{
			currentButton.icon.SetActive(true);
		}
	}
	
	/// <summary>
	/// Resets every build button and hides the OK button, description, range preview and shadow.
	/// </summary>
	void Reinit()
	{
		foreach(TowerSlotMenuBuildButton _button in buildButtons)
			_button.Init();
		okButton.gameObject.SetActive(false);
		descriptionBlock.Hide();
        radius.gameObject.SetActive(false);
        towerShadow.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Unhides the previously chosen icon, then hides the new one and places the OK button over its
	/// position, slightly in front.
	/// </summary>
	public void ClickButton(TowerSlotMenuBuildButton button)
	{
        isHero = false;
        if (currentButton != null)
		{
			currentButton.icon.SetActive(true);
		}
		currentButton = button;
		currentButton.icon.SetActive(false);
		
		okButton.gameObject.SetActive(true);
		okButton.position = button.icon.transform.position + new Vector3(0, 0, -0.005f);
		
		descriptionBlock.Init(currentButton.descriptor);
		EventDispatcher.instance.FireEvent(EventTypes.OkBuildButtonShow);

        radius.gameObject.SetActive(true);
        towerShadow.gameObject.SetActive(true);
        // Radius scale is 384 over the camera's orthographic size, cut to 0.9 by the bad-radius
        // bonus for its tower type; e.g. size 384 with badPoisonRadius on a poison tower gives
        // 0.9.
        float k = (button.descriptor.root.type == UpgradeTypes.PoisonTower && ProfileService.instance.currentLevelData.curLevelSlotBonuses.badPoisonRadius ? 0.9f : 1f) *
            (button.descriptor.root.type == UpgradeTypes.BulletsTower && ProfileService.instance.currentLevelData.curLevelSlotBonuses.badBulletsRadius ? 0.9f : 1f) * 384 / GameService.instance.worldScaling.scaleCamera.orthographicSize;
        // The inner circle uses 0.79 of the current attack radius and the outer one 0.61 of the
        // max radius, e.g. radius 100 with k = 0.9 gives 71.1.
        radius.scale = new Vector3(button.descriptor.attackRadius * k * 0.79f, button.descriptor.attackRadius * k * 0.79f, 1);
        maxRadius.scale = new Vector3(button.descriptor.max.attackRadius * k * 0.61f, button.descriptor.max.attackRadius * k * 0.61f, 1);

        tk2dSpriteCollectionData _platformTexture = null;
        string _textureName = string.Empty;
        // The shadow sprite is picked by the descriptor's own type; any other type leaves the name
        // empty.
        switch (button.descriptor.type)
        {
            case UpgradeTypes.PoisonTower:
                _platformTexture = Resources.Load("z_poisonTowerCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "17_1x";
                break;
            case UpgradeTypes.ElectricTower:
                _platformTexture = Resources.Load("Z_electrickTowerL1Collection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "25_1x";
                break;
            case UpgradeTypes.FireTower:
                _platformTexture = Resources.Load("z_fireTowerCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "21_1x";
                break;
            case UpgradeTypes.BulletsTower:
                _platformTexture = Resources.Load("z_bulletsTowerCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "13_1x";
                break;
        }

        // Sets the shadow sprite name chosen above.
        towerShadow.SetSprite(_textureName);
	}
	
	/// <summary>
	/// Hero picks are handled by OkHeroTowerClick.
	/// </summary>
	public void OkButtonClick()
    {
        if (isHero)
        {
            OkHeroTowerClick();
            return;
        }
        // The towerCost bonus takes 5 off the price, e.g. 50 becomes 45.
        int _cost = currentButton.descriptor.gamePrice - (ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerCost ? 5 : 0);
		if (ProfileService.instance.currentLevelData.money >= _cost)
		{
			ProfileService.instance.currentLevelData.money -= _cost;
			towerTargetPlace.CloseMenu();
			Build();
		}
        else if(!NetworkManager.BotGame && !NetworkManager.NetworkGame)
		{
			// Only outside network and bot games is a star payment offered; there, short money
			// does nothing.
			noClose = true;
			WindowPanelController _win= WindowManager.instance.OpenWindow(WindowTypes.Dialog,new Vector3(0, 2000, -10));
            (_win.mainWindowScript as Dialog).InitAsOneButton(CompleteBuild, NotBuild, DialogButtonTextTypes.Yes, DialogTextTypes.build_gold, new string[] { ProfileService.instance.commonData.stars.ToString(), (_cost / GameService.gold_silverCoef).ToString() });
		}
	}

    /// <summary>
    /// Shows the OK button at the hero icon and previews the hero's tower like ClickButton, but
    /// picks the shadow by the root type.
    /// </summary>
    public void SetHeroTower(BaseTowerDefinition btd)
    {
        isHero = true;

        okButton.gameObject.SetActive(true);
        okButton.position = heroButtonIcon.position;

        descriptionBlock.Init(btd.descriptor);

        radius.gameObject.SetActive(true);
        towerShadow.gameObject.SetActive(true);
        float k = (btd.descriptor.root.type == UpgradeTypes.PoisonTower && ProfileService.instance.currentLevelData.curLevelSlotBonuses.badPoisonRadius ? 0.9f : 1f) *
            (btd.descriptor.root.type == UpgradeTypes.BulletsTower && ProfileService.instance.currentLevelData.curLevelSlotBonuses.badBulletsRadius ? 0.9f : 1f) * 384 / GameService.instance.worldScaling.scaleCamera.orthographicSize;
        radius.scale = new Vector3(btd.descriptor.attackRadius * k * 0.79f, btd.descriptor.attackRadius * k * 0.79f, 1);
        maxRadius.scale = new Vector3(btd.descriptor.max.attackRadius * k * 0.61f, btd.descriptor.max.attackRadius * k * 0.61f, 1);

        tk2dSpriteCollectionData _platformTexture = null;
        string _textureName = string.Empty;
        switch (btd.descriptor.root.type)
        {
            case UpgradeTypes.PoisonTower:
                _platformTexture = Resources.Load("z_poisonTowerCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "17_1x";
                break;
            case UpgradeTypes.ElectricTower:
                _platformTexture = Resources.Load("Z_electrickTowerL1Collection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "25_1x";
                break;
            case UpgradeTypes.FireTower:
                _platformTexture = Resources.Load("z_fireTowerCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "21_1x";
                break;
            case UpgradeTypes.BulletsTower:
                _platformTexture = Resources.Load("z_bulletsTowerCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                _textureName = "13_1x";
                break;
        }
        towerShadow.SetSprite(_textureName);
    }

    public void OkHeroTowerClick()
    {
        // Charges for the hero in the heroes panel's current slot, not the definition passed to
        // SetHeroTower.
        BaseTowerDefinition _btd = GameService.instance.screenUIController.heroesPanel.currentSlot.definition;
        currentHeroDefinition = _btd;
        // The hero price is the root price times heroPriceCoef, truncated before the bonus is
        // subtracted; CompleteHeroBuild charges the same price in stars.
        float _cost = _btd.descriptor.root.gamePrice * ZombieHeroesPanel.heroPriceCoef;
        int _costReal = (int)_cost - (ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerCost ? 5 : 0);
        if (ProfileService.instance.currentLevelData.money >= _costReal)
        {
            ProfileService.instance.currentLevelData.money -= _costReal;
            Build();
            towerTargetPlace.CloseMenu();
        }
        else if(!NetworkManager.BotGame && !NetworkManager.NetworkGame)
        {
			// As in OkButtonClick, the star dialog is offered only outside network and bot games.
			noClose = true;
			WindowPanelController _win= WindowManager.instance.OpenWindow(WindowTypes.Dialog,new Vector3(0, 2000, -10));
			(_win.mainWindowScript as Dialog).InitAsOneButton( CompleteHeroBuild, NotBuild, DialogButtonTextTypes.Yes, DialogTextTypes.build_gold, new string[]{ProfileService.instance.commonData.stars.ToString(), (_costReal/GameService.gold_silverCoef).ToString()});
        }
    }
	
	/// <summary>
	/// Spawns the tower for the pending choice, whether a normal build or a hero.
	/// </summary>
	void Build()
	{
        UpgradeDescriptor _descriptor = null;
        // A built hero is taken out of the level's remaining heroes.
        if (isHero)
        {
            ProfileService.instance.currentLevelData.levelHeroes.Remove(currentHeroDefinition);
            _descriptor = currentHeroDefinition.descriptor;
        }
        else
            _descriptor = currentButton.descriptor;
        // The prefab is picked by root type, and any unlisted type falls back to the bullets
        // tower.
        string _towerName = "Z_BulletsTower";
        switch (_descriptor.root.type)
        { 
            case UpgradeTypes.BulletsTower:
                _towerName = "Z_BulletsTower";
                break;
            case UpgradeTypes.PoisonTower:
                _towerName = "Z_PoisonTower";
                break;
            case UpgradeTypes.ElectricTower:
                _towerName = "Z_ElectricTower";
                break;
            case UpgradeTypes.FireTower:
                _towerName = "Z_FireTower";
                break;
        }
		// Places the new tower at the slot, slightly nearer the camera, and binds it to the slot
		// before telling the network which upgrade type was placed.
		GameObject _towerGO= Instantiate(Resources.Load(_towerName)) as GameObject;
        _towerGO.transform.position = towerTargetPlace.cachedTransform.position + new Vector3(0, 0, -0.01f);
		BaseTower _tower = _towerGO.GetComponent<BaseTower>();
		_tower.Set(towerTargetPlace);
		NetworkManager.Instance.OnTowerPlaced(towerTargetPlace.id, _descriptor.type);
        // A hero's definition is attached after Set.
        if (isHero)
        {
            _tower.reachedDefinition = currentHeroDefinition;
        }
	}
	
	void NotBuild()
	{
		noClose = false;
	}
	
	/// <summary>
	/// Dialog callback: recomputes the same bonus-adjusted cost as OkButtonClick, builds only if
	/// stars cover cost ÷ gold_silverCoef, and resets noClose in both cases.
	/// </summary>
	void CompleteBuild()
	{
        int _cost = currentButton.descriptor.gamePrice - (ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerCost ? 5 : 0);
        if (ProfileService.instance.commonData.stars >= _cost / GameService.gold_silverCoef)
		{
			EventsService.Instance.LogEvent("tap_up_by_stars_button", new Dictionary<string, object>{{"result", "success"}});
			ProfileService.instance.commonData.stars -= _cost/GameService.gold_silverCoef;
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>{{"summ",(_cost/GameService.gold_silverCoef).ToString()},{"target","tower_slot_menu_build"}});
			Build();
			towerTargetPlace.CloseMenu();
		}
		else
		{
			EventsService.Instance.LogEvent("tap_up_by_stars_button", new Dictionary<string, object>{{"result", "not enough stars"}});
		}
		noClose = false;
	}

    /// <summary>
    /// Hero version of CompleteBuild, using the cost formula from OkHeroTowerClick.
    /// </summary>
    void CompleteHeroBuild()
    {
        float _cost = currentHeroDefinition.descriptor.root.gamePrice * ZombieHeroesPanel.heroPriceCoef;
        int _costReal = (int)_cost - (ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerCost ? 5 : 0);
        if (ProfileService.instance.commonData.stars >= _costReal / GameService.gold_silverCoef)
        {
            EventsService.Instance.LogEvent("tap_up_by_stars_button", new Dictionary<string, object> { { "result", "success" } });
            ProfileService.instance.commonData.stars -= _costReal / GameService.gold_silverCoef;
            EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", (_costReal / GameService.gold_silverCoef).ToString() }, { "target", "tower_slot_menu_hero_build" } });
            Build();
			towerTargetPlace.CloseMenu();
        }
        else
        {
            EventsService.Instance.LogEvent("tap_up_by_stars_button", new Dictionary<string, object> { { "result", "not enough stars" } });
        }
        noClose = false;
    }

    /// <summary>
    /// Opens the heroes panel, from which SetHeroTower takes the hero choice.
    /// </summary>
    public void HeroesButtonClick()
    {
		GameService.instance.screenUIController.ShowHeroesPanel(false);
    }
}
