using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tower on the level: its upgrade (type, level and descriptor), health, experience, extra
/// parameters and commander, as the profile's snapshots read them.
/// A tower prefab (Z_BulletsTower, ...) starts in the Pool state at its type and level; Set puts it
/// on a tower place (Live). Each frame a live tower fills its experience bar, aims its cannon at the
/// first attacker in reach and fires every 1 / attack speed seconds (Shoot, which the subclasses
/// extend with their sounds). Enemy bullets take its health (GetDamage); at 0 it dies and stays on
/// its place until repaired or resurrected. A click on it opens the tower menu.
/// </summary>
public class BaseTower : BaseBehaviour
{
	public UpgradeTypes type;
	public UpgradeLevels level;
	public UpgradeDescriptor descriptor;
	public float health;
	public float experience;
	public float reachedExperience;
	public Dictionary<AdditUpgradeParameters, AdditTowerParameterDescriptor> additParameters = new Dictionary<AdditUpgradeParameters, AdditTowerParameterDescriptor>();
	public TowerCommander commander;

	public TowerStates state = TowerStates.Pool;
	public Teams team = Teams.Team1;
	public TowerTargetPlace thisPlace;

	/// <summary>
	/// The level a hero tower was saved at: a tower placed for a hero is raised to it (with its
	/// experience) on its first live frame.
	/// </summary>
	public BaseTowerDefinition reachedDefinition
	{
		get { return _reachedDefinition; }
		set { _reachedDefinition = value; }
	}
	private BaseTowerDefinition _reachedDefinition;

	public DraggableTower draggableTower;
	public MouseEventReceiver mouseEventReceiver;
	public MouseEventReceiver spriteMouseEventReceiver;
	public tk2dSprite sprite;
	public Transform spriteTransform;
	public TowerCannon cannon;

	/// <summary>
	/// The attack radius, shown while the tower is dragged or its menu is open.
	/// </summary>
	public tk2dSprite radius;

	/// <summary>
	/// Experience bar (0..1 of the level's experience) and the level pips.
	/// </summary>
	public tk2dUIProgressBar expBar;
	public UpgradeLevelsProgressBar strap;

	/// <summary>
	/// Shown when the experience bar is full and a next level exists.
	/// </summary>
	public GameObject levelUp;

	/// <summary>
	/// Muzzle points, local to the cannon.
	/// </summary>
	public List<Vector3> bulletPos;
	public string shootEffectName;
	public string shootEffectName2;

	public event Action onDeath;
	public event Action onHealthChanged;
	public event Action onMaxExp;

	private float shootTimer;
	private float lastExperience;
	private bool maxExpReached;
	private bool reachedApplied;
	private Color liveColor = new Color(1f, 1f, 1f, 1f);
	private Color diedColor = new Color(0.4f, 0.4f, 0.4f, 1f);

	public float GetSelfRadius
	{
		get { return descriptor.self_radius; }
	}

	void Awake()
	{
		if (descriptor == null)
		{
			descriptor = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(type, level);
		}
		health = descriptor.health;
		foreach (AdditUpgradeParameters parameter in Enum.GetValues(typeof(AdditUpgradeParameters)))
		{
			if (!additParameters.ContainsKey(parameter))
			{
				additParameters.Add(parameter, new AdditTowerParameterDescriptor());
			}
		}
	}

	/// <summary>
	/// Puts the tower on a place: it takes the place's team, joins the level's towers and goes live
	/// at full health, with the build sound unless withoutSound (a tower restored from a save).
	/// </summary>
	public void Set(TowerTargetPlace place, bool withoutSound = false)
	{
		thisPlace = place;
		team = place.team;
		if (place.tower != this)
		{
			place.Set(this);
		}
		place.free = false;
		// A new tower dropped from the purchase panel (its drag just ended) is paid from the level's money, less the
		// slot machine's tower-cost bonus, as the place menu charges it.
		if (state == TowerStates.Pool && draggableTower != null && !draggableTower.enabled && !ProfileService.instance.currentLevelData.finished)
		{
			ProfileService.instance.currentLevelData.money -= descriptor.gamePrice - (ProfileService.instance.currentLevelData.curLevelSlotBonuses.towerCost ? 5 : 0);
		}
		state = TowerStates.Live;
		health = descriptor.health;
		lastExperience = experience;
		if (!GameService.instance.levelManager.towers.Contains(this))
		{
			GameService.instance.levelManager.AddTower(this);
		}
		if (cannon != null)
		{
			cannon.Init();
		}
		FlamethrowerTower flamethrower = this as FlamethrowerTower;
		if (flamethrower != null)
		{
			foreach (FlamethrowerCannon barrel in flamethrower.cannons)
			{
				barrel.Init(descriptor);
			}
		}
		// A tower placed during the level stays on its place (it can be dragged again once the level is won:
		// ShowAfterFinish).
		if (draggableTower != null && !ProfileService.instance.currentLevelData.finished)
		{
			draggableTower.enabled = false;
		}
		if (radius != null)
		{
			radius.gameObject.SetActive(false);
		}
		UpdateBars();
		if (!withoutSound)
		{
			GameService.instance.soundManager.PlaySound(SoundNames.TowerUpgrade);
		}
	}

	/// <summary>
	/// Raises the tower to the given level: full health of that level, an empty experience bar,
	/// its sprite and, if the level fires another bullet, its cannon.
	/// </summary>
	public virtual void Upgrade(UpgradeDescriptor descr, bool withoutSound = false)
	{
		descriptor = descr;
		type = descr.type;
		level = descr.upgradeLevel;
		health = descr.health;
		experience = 0f;
		lastExperience = 0f;
		maxExpReached = false;

		if (sprite != null && sprite.CurrentSprite != null && !string.IsNullOrEmpty(descr.spriteName))
		{
			// The sprite name ends with a two-character suffix (the tower's look), kept across
			// levels.
			string name = sprite.CurrentSprite.name;
			string levelAddition = name.Length >= 2 ? name.Substring(name.Length - 2) : string.Empty;
			if (name != descr.spriteName + levelAddition)
			{
				sprite.SetSprite(descr.spriteName + levelAddition);
				// The platform under the tower changes with the level too.
				if (sprite.transform.parent != null)
				{
					tk2dSprite platform = sprite.transform.parent.GetComponent<tk2dSprite>();
					if (platform != null)
					{
						platform.SetSprite(descr.spriteName + "platform");
					}
				}
			}
		}

		if (cannon != null && !string.IsNullOrEmpty(descr.bulletName) && cannon.name.Replace("(Clone)", string.Empty) != descr.bulletName)
		{
			Vector3 cannonPos = cannon.cachedTransform.localPosition;
			Destroy(cannon.cachedGameObject);
			GameObject cannonObject = Instantiate(Resources.Load(descr.bulletName)) as GameObject;
			cannon = cannonObject.GetComponent<TowerCannon>();
			cannon.cachedTransform.parent = spriteTransform;
			cannon.cachedTransform.localPosition = cannonPos;
			cannon.Init();
		}

		if (levelUp != null)
		{
			levelUp.SetActive(false);
		}
		UpdateBars();

		if (!withoutSound)
		{
			GameService.instance.soundManager.PlaySound(SoundNames.TowerUpgrade);
			EventDispatcher.instance.FireEvent(EventTypes.UpgradeTower);
		}
		if (onHealthChanged != null)
		{
			onHealthChanged();
		}
	}

	public virtual void Update()
	{
		if (state != TowerStates.Live || descriptor == null)
		{
			return;
		}
		if (!reachedApplied)
		{
			reachedApplied = true;
			ApplyReachedDefinition();
		}
		UpdateExperience();

		// Like the enemies, the towers stop once the level is left (no current level).
		if (GameService.instance.mode != GameModes.Play || ProfileService.instance.currentLevelData == null)
		{
			return;
		}
		// While the repair supply lasts (BonusController.autoRepair), a damaged tower is repaired again.
		if (GameService.instance.bonusController != null && GameService.instance.bonusController.autoRepair && health < descriptor.health)
		{
			AutoRepair();
		}
		// A flamethrower's barrels each pick their own target, turn to it and fire (FlamethrowerCannon).
		FlamethrowerTower flamethrower = this as FlamethrowerTower;
		if (flamethrower != null)
		{
			foreach (FlamethrowerCannon barrel in flamethrower.cannons)
			{
				barrel.UpdateTimer();
				barrel.PublicUpdate();
			}
			return;
		}
		shootTimer -= Time.deltaTime * GameService.instance.timeManager.timeScale;
		if (shootTimer > 0f)
		{
			return;
		}

		Vector3 thisPos = cachedTransform.position;
		// The slot machine's penalties: the bullet and poison towers reach 0.9 as far (as the place
		// menu draws them), and every tower shoots at badShootSpeed.
		LevelSlotBonusesData slotBonuses = ProfileService.instance.currentLevelData.curLevelSlotBonuses;
		float range = descriptor.attackRadius * AdditKoef(AdditUpgradeParameters.Range, commander != null ? commander.rangeBonus : 0f, GetCommanderSkills().rangeBonus)
			* (descriptor.root.type == UpgradeTypes.PoisonTower && slotBonuses.badPoisonRadius || descriptor.root.type == UpgradeTypes.BulletsTower && slotBonuses.badBulletsRadius ? 0.9f : 1f);
		List<EnemyUnit> attackers = GameService.instance.levelManager.waveManager.attackers;
		for (int i = 0; i < attackers.Count; i++)
		{
			EnemyUnit eu = attackers[i];
			if (eu == null || eu.state == EnemyUnitState.Lost || eu.team == team || descriptor.GetHitCoefficient(eu.descriptor.type) == 0f)
			{
				continue;
			}
			Vector3 unitPos = eu.cachedTransform.position;
			float distance = (float)Math.Sqrt(Math.Pow(unitPos.x - thisPos.x, 2) + Math.Pow(unitPos.y - thisPos.y, 2));
			if (distance < range + eu.GetSelfRadius)
			{
				float speed = descriptor.attackSpeed * AdditKoef(AdditUpgradeParameters.AttackSpeed, commander != null ? commander.fireRateBonus : 0f, GetCommanderSkills().fireRateBonus) * slotBonuses.badShootSpeed;
				shootTimer = 1f / speed;
				Shoot(eu, distance);
				break;
			}
		}
	}

	/// <summary>
	/// The extra parameter's factor plus the commander's and the player's skill bonuses.
	/// </summary>
	float AdditKoef(AdditUpgradeParameters parameter, float commanderBonus, float skillsBonus)
	{
		return additParameters[parameter].koef + commanderBonus + skillsBonus;
	}

	/// <summary>
	/// Turns the cannon to the unit, plays the muzzle effect and fires the cannon's bullet.
	/// </summary>
	protected virtual void Shoot(EnemyUnit eu, float distance)
	{
		if (cannon == null)
		{
			return;
		}
		Vector3 v = eu.cachedTransform.position - cannon.cachedTransform.position;
		float angle = (float)(Math.Atan2(v.y, v.x) * 180.0 / Math.PI);
		Quaternion rotation = cannon.cachedTransform.rotation;
		rotation.eulerAngles = new Vector3(0f, 0f, angle);
		cannon.cachedTransform.rotation = rotation;

		if (!string.IsNullOrEmpty(shootEffectName))
		{
			GameObject effect = GameService.instance.effectManager.PlayEffect(shootEffectName);
			if (effect != null)
			{
				effect.transform.parent = cannon.cachedTransform;
				effect.transform.localPosition = bulletPos.Count > 0 ? bulletPos[0] : Vector3.zero;
				effect.transform.localRotation = new Quaternion { eulerAngles = new Vector3(0, 0, 0) };
			}
		}
		cannon.Hit(this, eu);
	}

	/// <summary>
	/// Experience comes from the damage the tower's bullets deal. It stops at the level's
	/// experience: the bar is full, onMaxExp fires once, and the level-up sign shows if a next
	/// level exists. Every gain also counts in reachedExperience.
	/// </summary>
	void UpdateExperience()
	{
		if (experience > lastExperience)
		{
			reachedExperience += experience - lastExperience;
		}
		if (experience >= descriptor.experience)
		{
			experience = descriptor.experience;
			if (!maxExpReached)
			{
				maxExpReached = true;
				if (levelUp != null)
				{
					levelUp.SetActive(descriptor.next != null && descriptor.next.Count > 0);
				}
				if (onMaxExp != null)
				{
					onMaxExp();
				}
			}
		}
		if (experience != lastExperience)
		{
			UpdateBars();
		}
		lastExperience = experience;
	}

	void ApplyReachedDefinition()
	{
		if (reachedDefinition == null)
		{
			return;
		}
		UpgradeDescriptor reached = reachedDefinition.descriptor;
		// A hero keeps its experience on its own level too (a level-1 hero is built at level 1).
		if (reached != null && reached.root.type == descriptor.root.type && reached.generation >= descriptor.generation)
		{
			if (reached.generation > descriptor.generation)
			{
				Upgrade(reached, true);
			}
			experience = Math.Min(reachedDefinition.experience, descriptor.experience);
			lastExperience = experience;
			reachedExperience = reachedDefinition.experience;
			UpdateBars();
		}
	}

	void UpdateBars()
	{
		if (expBar != null)
		{
			expBar.Value = descriptor.experience > 0f ? experience / descriptor.experience : 0f;
		}
		if (strap != null)
		{
			strap.Value = (int)descriptor.upgradeLevel;
		}
	}

	/// <summary>
	/// The player's own commander skills, which add to every tower's bonuses (in a game against the
	/// bot, to the bot's towers too).
	/// </summary>
	public TowerCommander GetCommanderSkills()
	{
		return ProfileService.instance.playerCommanderSkills;
	}

	/// <summary>
	/// An enemy bullet's hit; at no health left the tower dies.
	/// </summary>
	public void GetDamage(float damage)
	{
		if (state != TowerStates.Live)
		{
			return;
		}
		health -= damage;
		if (health <= 0f)
		{
			health = 0f;
			Die();
		}
		if (onHealthChanged != null)
		{
			onHealthChanged();
		}
	}

	void Die()
	{
		state = TowerStates.Died;
		if (sprite != null)
		{
			sprite.color = diedColor;
		}
		if (cannon != null)
		{
			cannon.cachedGameObject.SetActive(false);
		}
		GameService.instance.soundManager.PlaySound(SoundNames.TowerDead);
		if (onDeath != null)
		{
			onDeath();
		}
	}

	/// <summary>
	/// Adds health, up to the level's full health; a dead tower repaired comes back to life. A
	/// repair of the player's own tower counts for the achievements and tutorials.
	/// </summary>
	public void Repair(float addHealth)
	{
		if (state == TowerStates.Died && addHealth > 0f)
		{
			Revive(0f);
		}
		health = Math.Min(health + addHealth, descriptor.health);
		if (team == NetworkManager.Team)
		{
			EventDispatcher.instance.FireEvent(EventTypes.RepairTower);
		}
		if (onHealthChanged != null)
		{
			onHealthChanged();
		}
	}

	/// <summary>
	/// The repair supply: a live tower gets its full health back.
	/// </summary>
	public void AutoRepair()
	{
		if (state != TowerStates.Live)
		{
			return;
		}
		health = descriptor.health;
		if (onHealthChanged != null)
		{
			onHealthChanged();
		}
	}

	/// <summary>
	/// The resurrection supply: a dead tower lives again at full health.
	/// </summary>
	public void Ressurect()
	{
		Revive(descriptor.health);
		if (onHealthChanged != null)
		{
			onHealthChanged();
		}
	}

	void Revive(float newHealth)
	{
		state = TowerStates.Live;
		health = newHealth;
		if (sprite != null)
		{
			sprite.color = liveColor;
		}
		if (cannon != null)
		{
			cannon.cachedGameObject.SetActive(true);
		}
	}

	/// <summary>
	/// An extra parameter bought in the tower menu: its factor is multiplied (1.1 for +10%).
	/// </summary>
	public void MultAdditParameter(AdditUpgradeParameters parameter, float mult)
	{
		additParameters[parameter].koef *= mult;
		additParameters[parameter].count++;
	}

	/// <summary>
	/// A click on the tower (its place forwards the clicks on its sprite): its menu opens over it (the repair and resurrect menu if it is dead).
	/// </summary>
	public void ClickHandler(Vector3 pos)
	{
		if (state != TowerStates.Live && state != TowerStates.Died)
		{
			return;
		}
		if (team != NetworkManager.Team)
		{
			return;
		}
		// After a win, while the heroes panel takes towers (ZombieHeroesPanel.saveTowersTime), a tap keeps the tower in
		// the next free hero slot.
		ZombieHeroesPanel heroesPanel = GameService.instance.screenUIController.heroesPanel;
		if (state == TowerStates.Live && heroesPanel.saveTowersTime)
		{
			heroesPanel.SaveTower(this);
			return;
		}
		TowerMenuPanelController towerMenu = WindowManager.instance.OpenWindow(WindowTypes.TowerMenu) as TowerMenuPanelController;
		towerMenu.SetTower(this);
		TowerMenu menu = towerMenu.mainWindowScript as TowerMenu;
		if (state == TowerStates.Died)
		{
			menu.InitForDied(this);
		}
		else
		{
			menu.Init(this);
			if (radius != null)
			{
				radius.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// A press somewhere while the menu is open (the tower's place forwards it): a press outside the
	/// menu and the commanders' panel it opens closes it, unless the menu waits for a dialog.
	/// </summary>
	public void MissclickHandler(int button, Vector3 pos, MouseEventReceiver mer)
	{
		if (mer == spriteMouseEventReceiver || mer == mouseEventReceiver)
		{
			return;
		}
		TowerMenuPanelController towerMenu = WindowManager.instance.GetWindowController(WindowTypes.TowerMenu) as TowerMenuPanelController;
		if (towerMenu == null)
		{
			return;
		}
		if (mer != null && (IsUnder(mer.cachedTransform, towerMenu.cachedTransform) || IsUnder(mer.cachedTransform, GameService.instance.screenUIController.friendsPanel.transform)))
		{
			return;
		}
		TowerMenu menu = towerMenu.mainWindowScript as TowerMenu;
		if (menu != null && menu.noClose)
		{
			return;
		}
		CloseMenu();
	}

	static bool IsUnder(Transform child, Transform parent)
	{
		for (Transform t = child; t != null; t = t.parent)
		{
			if (t == parent)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Closes this tower's menu and stops the place listening for presses outside it.
	/// </summary>
	public void CloseMenu()
	{
		if (radius != null)
		{
			radius.gameObject.SetActive(false);
		}
		TowerMenuPanelController towerMenu = WindowManager.instance.GetWindowController(WindowTypes.TowerMenu) as TowerMenuPanelController;
		if (towerMenu != null)
		{
			towerMenu.Close(this);
		}
		if (thisPlace != null)
		{
			thisPlace.CloseMenu();
		}
	}

	/// <summary>
	/// The tower leaves the level (sold, or replaced on its place): its place is free again.
	/// </summary>
	public void Remove()
	{
		GameService.instance.levelManager.RemoveTower(this);
		if (thisPlace != null)
		{
			if (thisPlace.tower == this)
			{
				thisPlace.Reset();
			}
			thisPlace.free = true;
			thisPlace = null;
		}
		state = TowerStates.Pool;
		Destroy(cachedGameObject);
	}

	/// <summary>
	/// The level is won: a live tower can be dragged into a hero slot.
	/// </summary>
	public void ShowAfterFinish()
	{
		draggableTower.enabled = true;
		if (expBar != null)
		{
			expBar.gameObject.SetActive(true);
		}
		if (strap != null)
		{
			strap.gameObject.SetActive(true);
		}
	}
}
