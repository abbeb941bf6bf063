/*
 * Shows the selected commander's nickname, avatar, current bonuses, per-upgrade increases and
 * prices, and lets the player buy one bonus level at a time.
 * CommandersTabController.SelectCommander passes it a CommanderShopItem row. Each upgrade handler
 * charges stars, hides all three buttons and asks TournamentServerManager to raise one level. On
 * success it bumps the local level; on failure it refunds the stars and reloads the commander.
 * Both paths redraw the row and this panel. Update keeps the panel's avatar copied from the row's
 * avatar sprite, which can change after the panel is shown.
 */
using UnityEngine;

class CommanderDetailsPanelController : BaseBehaviour {

	public tk2dSprite avatar;

	public tk2dTextMesh nickname;

	public tk2dTextMesh fireRateBonusIncrease;
	public tk2dTextMesh rangeBonusIncrease;
	public tk2dTextMesh damageBonusIncrease;
	
	public tk2dTextMesh fireRateBonus;
	public tk2dTextMesh rangeBonus;
	public tk2dTextMesh damageBonus;

	public tk2dTextMesh fireRateUpgradePrice;
	public tk2dTextMesh rangeBonusUpgradePrice;
	public tk2dTextMesh damageBonusUpgradePrice;

	public GameObject upgradeDamageButton;
	public GameObject upgradeRangeButton;
	public GameObject upgradeFireRateButton;

	public CommandersTabController tabController;

	[HideInInspector]
	public CommanderShopItem commanderItem;
	
	private string avatarName;

	public void ShowCommanderDetails(CommanderShopItem commanderItem) {
		// Commanders whose friend is not playing get no panel, and the early return leaves the
		// commanderItem field on the previously shown row.
		if(!commanderItem.commander.friend.isPlayingGame) {
			cachedGameObject.SetActive(false);
			return;
		} else {
			cachedGameObject.SetActive(true);
		}
		
		TowerCommander commander = commanderItem.commander;
		this.commanderItem = commanderItem;
		
		nickname.text = commander.friend.nickName;
		// Bonuses are fractions shown as whole percents and truncated by the int cast, so 0.257
		// becomes "25%".
		fireRateBonus.text = ((int)(commander.fireRateBonus * 100)).ToString() + "%";
		rangeBonus.text = ((int)(commander.rangeBonus * 100)).ToString() + "%";
		damageBonus.text = ((int)(commander.damageBonus * 100)).ToString() + "%";
		fireRateBonusIncrease.text = "+" + (int)(commander.upgradeFireRateIncrease * 100) + "%";
		rangeBonusIncrease.text = "+" + (int)(commander.upgradeRangeIncrease * 100) + "%";
		damageBonusIncrease.text = "+" + (int)(commander.upgradeDamageIncrease * 100) + "%";
		
		fireRateUpgradePrice.text = commander.upgradeFireRatePrice.ToString();
		rangeBonusUpgradePrice.text = commander.upgradeRangePrice.ToString();
		damageBonusUpgradePrice.text = commander.upgradeDamagePrice.ToString();
		
		// Clearing the cached name makes the next Update copy the row's avatar even if its sprite
		// name matches the one copied before.
		avatarName = null;
		
		// A button stays visible only while the next level still has an entry in the XML value
		// table: with 5 values, levels 0 to 3 can be upgraded and level 4 cannot.
		upgradeDamageButton.SetActive(commander.damageBonusLevel + 1 < CommanderXMLReader.Read().damageBonusValues.Length);
		upgradeRangeButton.SetActive(commander.rangeBonusLevel + 1 < CommanderXMLReader.Read().rangeBonusValues.Length);
		upgradeFireRateButton.SetActive(commander.fireRateBonusLevel + 1 < CommanderXMLReader.Read().fireRateBonusValues.Length);
	}
	
	// -------------------
	
	public void OnFireRateUpgradeButtonClick() {
		// The server's answer is for this row, even if another commander is selected meanwhile.
		CommanderShopItem commanderItem = this.commanderItem;
		TowerCommander commander = commanderItem.commander;
		// When the stars cannot be spent, nothing else happens and the buttons stay as they were.
		if (!ProfileService.instance.commonData.TrySpendStars(commander.upgradeFireRatePrice, true))
			return;
		EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", commander.upgradeFireRatePrice.ToString() }, { "target", "commander_upgrade_fire_rate" } });

		// All buttons are hidden until the server answers, so no second upgrade can be sent from
		// this panel in the meantime.
		upgradeDamageButton.SetActive(false);
		upgradeRangeButton.SetActive(false);
		upgradeFireRateButton.SetActive(false);
		
		// The server gets the friend id, the stat key and the target level, which is one above the
		// current one.
		TournamentServerManager.Instance.UpgradeTowerCommander(commander.friend.id, "firerate_bonus", commander.fireRateBonusLevel + 1, delegate (bool status) {
			if(status) {
				EventDispatcher.instance.FireEvent(EventTypes.UpgradeFriend);
				
				// The local copy is raised to match the server, so the button checks below and the
				// next request use the new level.
				commander.fireRateBonusLevel++;
				
				commanderItem.UpdateView();
				ShowCommanderDetails(commanderItem);
			}
			else {
				// The refund reads the same captured commander, so it returns exactly the price
				// that was charged.
				ProfileService.instance.commonData.stars += commander.upgradeFireRatePrice;
				EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", commander.upgradeFireRatePrice.ToString() }, { "target", "commander_upgrade_fire_rate" } });
				
				// The reloaded commander replaces the row's object. Its callback redraws the row
				// and the panel, which resets the buttons from the server's levels.
				TournamentServerManager.Instance.LoadTowerCommanders(new System.Collections.Generic.List<IWFacebookUserEntity> { commander.friend }, delegate (System.Collections.Generic.List<TowerCommander> towerCommanders) {
					commanderItem.commander = towerCommanders[0];
					commanderItem.UpdateView();
					ShowCommanderDetails(commanderItem);
				});
			}
			
			// Buttons are re-evaluated from the captured commander; on failure its levels are
			// unchanged, so the same buttons come back as before the click.
			upgradeDamageButton.SetActive(commander.damageBonusLevel + 1 < CommanderXMLReader.Read().damageBonusValues.Length);
			upgradeRangeButton.SetActive(commander.rangeBonusLevel + 1 < CommanderXMLReader.Read().rangeBonusValues.Length);
			upgradeFireRateButton.SetActive(commander.fireRateBonusLevel + 1 < CommanderXMLReader.Read().fireRateBonusValues.Length);
		});
	}
	
	// -------------------
	
	public void OnDamageUpgradeButtonClick() {
		CommanderShopItem commanderItem = this.commanderItem;
		TowerCommander commander = commanderItem.commander;
		if (!ProfileService.instance.commonData.TrySpendStars(commander.upgradeDamagePrice, true))
			return;
		EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", commander.upgradeDamagePrice.ToString() }, { "target", "commander_upgrade_damage" } });
		
		upgradeDamageButton.SetActive(false);
		upgradeRangeButton.SetActive(false);
		upgradeFireRateButton.SetActive(false);
		
		// This follows the fire-rate flow with the "damage_bonus" key. The reload is requested
		// before the refund, which does not change the refunded amount because it reads the
		// captured commander.
		TournamentServerManager.Instance.UpgradeTowerCommander(commander.friend.id, "damage_bonus", commander.damageBonusLevel + 1, delegate (bool status) {
			Debug.Log("Upgrade success!!");
			if(status) {
				EventDispatcher.instance.FireEvent(EventTypes.UpgradeFriend);
				
				commander.damageBonusLevel++;
				
				commanderItem.UpdateView();
				ShowCommanderDetails(commanderItem);
			}
			else {
				TournamentServerManager.Instance.LoadTowerCommanders(new System.Collections.Generic.List<IWFacebookUserEntity> { commander.friend }, delegate (System.Collections.Generic.List<TowerCommander> towerCommanders) {
					commanderItem.commander = towerCommanders[0];
					commanderItem.UpdateView();
					ShowCommanderDetails(commanderItem);
				});

				ProfileService.instance.commonData.stars += commander.upgradeDamagePrice;
				EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", commander.upgradeDamagePrice.ToString() }, { "target", "commander_upgrade_damage" } });
			}
			
			upgradeDamageButton.SetActive(commander.damageBonusLevel + 1 < CommanderXMLReader.Read().damageBonusValues.Length);
			upgradeRangeButton.SetActive(commander.rangeBonusLevel + 1 < CommanderXMLReader.Read().rangeBonusValues.Length);
			upgradeFireRateButton.SetActive(commander.fireRateBonusLevel + 1 < CommanderXMLReader.Read().fireRateBonusValues.Length);
		});
	}
	
	// --------------------
	
	public void OnRangeUpgradeButtonClick() {
		CommanderShopItem commanderItem = this.commanderItem;
		TowerCommander commander = commanderItem.commander;
		if (!ProfileService.instance.commonData.TrySpendStars(commander.upgradeRangePrice, true))
			return;
		EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", commander.upgradeRangePrice.ToString() }, { "target", "commander_upgrade_range" } });

		upgradeDamageButton.SetActive(false);
		upgradeRangeButton.SetActive(false);
		upgradeFireRateButton.SetActive(false);
		// This follows the same flow with the "range_bonus" key and the range level.
		TournamentServerManager.Instance.UpgradeTowerCommander(commander.friend.id, "range_bonus", commander.rangeBonusLevel + 1, delegate (bool status) {
			if(status) {
				EventDispatcher.instance.FireEvent(EventTypes.UpgradeFriend);
				
				commander.rangeBonusLevel++;
				
				commanderItem.UpdateView();
				ShowCommanderDetails(commanderItem);
			}
			else {
				TournamentServerManager.Instance.LoadTowerCommanders(new System.Collections.Generic.List<IWFacebookUserEntity> { commander.friend }, delegate (System.Collections.Generic.List<TowerCommander> towerCommanders) {
					commanderItem.commander = towerCommanders[0];
					commanderItem.UpdateView();
					ShowCommanderDetails(commanderItem);
				});
				
				ProfileService.instance.commonData.stars += commander.upgradeRangePrice;
				EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", commander.upgradeRangePrice.ToString() }, { "target", "commander_upgrade_range" } });
			}
			
			upgradeDamageButton.SetActive(commander.damageBonusLevel + 1 < CommanderXMLReader.Read().damageBonusValues.Length);
			upgradeRangeButton.SetActive(commander.rangeBonusLevel + 1 < CommanderXMLReader.Read().rangeBonusValues.Length);
			upgradeFireRateButton.SetActive(commander.fireRateBonusLevel + 1 < CommanderXMLReader.Read().fireRateBonusValues.Length);
		});
	}
	
	// ------------
	
	private void Update() {
		if(commanderItem != null) {
			// The row's avatar is the first tk2dSprite found under its avatar object. The row
			// loads it in a coroutine, so it may change after the panel is shown.
			tk2dSprite itemAvatar = commanderItem.avatar.GetComponentInChildren<tk2dSprite>();
			// Copying only when the sprite name differs from the last copied one avoids calling
			// SetSprite every frame.
			if(!itemAvatar.CurrentSprite.name.Equals(avatarName)) {
				avatar.SetSprite(itemAvatar.Collection, itemAvatar.CurrentSprite.name);
				avatar.scale = itemAvatar.scale;
				avatarName = itemAvatar.CurrentSprite.name;
			}
		}
	}
}
