/*
 * Runs the in-level supply bonuses. A click on a bonus button spends either a charge granted for
 * the level or a held item, then starts the matching effect. Timed bonuses live as CurrentBonus
 * entries whose timers Update ticks down in Play mode, and each timer drives its button's
 * progress. At zero, CurrentBonus calls back CompleteBonus through
 * GameService.instance.bonusController, which Awake sets. The barrage and fire storm save the time
 * scale in prevTimeScale, force it to 1 and restore it when their coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Math = System.Math;

class BonusController : BaseBehaviour 
{
	/// <summary>
	/// Shown by ForceOnlyStormEnable and hidden again by ForceOnlyStormEnableOff.
	/// </summary>
	public GameObject forceOnlyStormPlane;

	/// <summary>
	/// True while the panel is deactivated, so that BonusItemCountChangedHandler reactivates it
	/// only once.
	/// </summary>
	bool hide;

	/// <summary>
	/// Looked up by bonus type with First, which throws InvalidOperationException if no icon has
	/// that type.
	/// </summary>
	public List<ScreenBonusIcon> buttons = new List<ScreenBonusIcon>();
	/// <summary>
	/// Stays true from StartRepairBonus until the Repair entry's timer runs out and CompleteBonus
	/// removes it.
	/// </summary>
	public bool autoRepair
	{
		get {return currentBonuses.FirstOrDefault(a => a.bonusType == BonusTypes.Repair) != null;}
	}

	/// <summary>
	/// Repair, Squashing, FireStorm, Freezing and Epidemic are added here on start; Ressurection
	/// and ProtectiveBarrage never are, so Update does not touch their buttons.
	/// </summary>
	List<CurrentBonus> currentBonuses = new List<CurrentBonus>();

	/// <summary>
	/// Multiplied by the descriptor's per-level time factor: a factor of 0.5 gives a 30 second
	/// bonus.
	/// </summary>
	float commonBonusTime = 60f;
	/// <summary>
	/// The barrage circle grows at protectiveSpeed per second until it reaches this radius, so it
	/// lasts 280 / 125 = 2.24 s from a radius of zero.
	/// </summary>
	float protectiveRadius = 280f;
	float protectiveSpeed = 125.0f;

	/// <summary>
	/// Overwritten from the Freezing descriptor's coef for the current item level each time
	/// StartFreezingBonus runs.
	/// </summary>
	public float freezeCoef = 0.5f;
	public bool freezing
	{
		// Also ends FreezingCoroutine, which checks it every 5 seconds.
		get { return currentBonuses.FirstOrDefault(a => a.bonusType == BonusTypes.Freezing) != null;}
	}

	/// <summary>
	/// One slot shared by the barrage, infinity barrage and fire storm, so whichever starts last
	/// decides the value that gets restored.
	/// </summary>
	float prevTimeScale;

	/// <summary>
	/// Kept so that CompleteBonus can stop the snow effect when the Freezing timer ends.
	/// </summary>
	EffectController freezeEffect;

	public void Awake()
	{
		GameService.instance.bonusController = this;
	}

	public void Init() 
	{
		// StartCoroutine is not allowed on an inactive GameObject, so an inactive panel skips
		// initialization.
		if (cachedGameObject.activeSelf)
		{
			StartCoroutine(InitCoroutine());
		}
	}
	IEnumerator InitCoroutine()
	{
		yield return new WaitForSeconds(0.05f);

		EventDispatcher.instance.Subscribe(EventTypes.BonusItemCountChanged, BonusItemCountChangedHandler);

		// With no bonus bought or held (a gift, a pack) and none granted for this level the panel is
		// hidden until a BonusItemCountChanged event shows it again.
		LevelSlotBonusesData slotBonuses = ProfileService.instance.currentLevelData.curLevelSlotBonuses;
		// For example, every bonus with count 0 and not bought, plus all four additional counts at
		// 0, hides the panel.
		if (ProfileService.instance.purchasesData.bonuses.AsEnumerable().Count(a => a.bought || a.count > 0) == 0
			&& slotBonuses.additionalEpidemic + slotBonuses.additionalFreezy + slotBonuses.additionalFireStorm + slotBonuses.additionalRepair == 0)
		{
			gameObject.SetActive(false);
			hide = true;
		}

		// Icons are initialized even when the panel has just been hidden, so they are ready when
		// it reappears.
		foreach (ScreenBonusIcon icon in buttons)
		{
			icon.Init();
		}
	}
	void BonusItemCountChangedHandler()
	{
		if (hide)
		{
			hide = false;
			gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Hides the panel and sets hide, so a later count change shows it again.
	/// </summary>
	void FinishLevelHandler()
	{
		gameObject.SetActive(false);
		hide = true;
	}

	void Update()
	{
		if (GameService.instance.mode == GameModes.Play)
		{
			// Iterates backwards because BonusUpdate can call CompleteBonus, which removes the
			// current entry; earlier indices stay valid.
			for (int i = currentBonuses.Count - 1; i >= 0; i--) 
			{
				CurrentBonus cb = currentBonuses[i];
				cb.BonusUpdate();
				var curLevel = ProfileService.instance.purchasesData.GetBonusItem(cb.bonusType).levelType;
				// The total is recomputed each frame from the current item level; a timer of 15
				// out of 60 gives the button 0.25.
				float bonusTotalTime = commonBonusTime * GameService.instance.shopDescriptorCollection.GetBonusDescriptor(cb.bonusType).time[(int)curLevel];
				buttons.First(a => a.bonusType == cb.bonusType).BonusUpdate(cb.timer / bonusTotalTime);
			}
		}
	}

	public void AddBonusIcon(ScreenBonusIcon sbi)
	{
		buttons.Add(sbi);
	}

	/// <summary>
	/// Reached from CurrentBonus.BonusUpdate when a timer hits zero; it undoes the per-type setup
	/// done at start.
	/// </summary>
	public void CompleteBonus(CurrentBonus bonus)
	{
		currentBonuses.Remove(bonus);
		buttons.First(a => a.bonusType == bonus.bonusType).SwitchToNormal();

		if (bonus.bonusType == BonusTypes.Squashing)
		{
			MouseDispatcher.instance.onMouseDown -= SquashingDownHandler;
		}
		if (bonus.bonusType == BonusTypes.Freezing)
		{
			// freezeEffect is only set by StartFreezingBonus, and GetEffect there may have
			// returned null (no effect is made at a sped-up time scale).
			if (freezeEffect != null)
			{
				freezeEffect.StopAndReturn();
			}
		}
	}

	/// <summary>
	/// Epidemic, Freezing, FireStorm and Repair first use a level-granted extra charge if one is
	/// left. In that case the held item count is kept, because the start methods receive true.
	/// Example: additionalFreezy 1 with count 0 uses the extra; the next click, with both at 0,
	/// opens the bank page instead of starting.
	/// </summary>
	public void BonusClick(BonusItem bonusItem)
	{
		bool additSupply = false;

		switch (bonusItem.bonusType) 
		{
		case BonusTypes.Epidemic:
		{
			if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalEpidemic > 0)
			{
				ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalEpidemic --;
				additSupply = true;
				UpdateButton(BonusTypes.Epidemic);
			}
		}
			break;
		case BonusTypes.Freezing:
		{
			if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalFreezy > 0)
			{
				ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalFreezy --;
				additSupply = true;
				UpdateButton(BonusTypes.Freezing);
			}
		}
			break;
		case BonusTypes.FireStorm:
		{
			if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalFireStorm > 0)
			{
				ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalFireStorm --;
				additSupply = true;
				UpdateButton(BonusTypes.FireStorm);
			}
		}
			break;
		case BonusTypes.Repair:
		{
			if (ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalRepair > 0)
			{
				ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalRepair --;
				additSupply = true;
				UpdateButton(BonusTypes.Repair);
			}
		}
			break;
		}

		if (additSupply)
		{
			LogUseSupply(bonusItem.bonusType);
		}

		// Ressurection, ProtectiveBarrage and Squashing have no extras, so only their held count
		// decides.
		if (bonusItem.count <= 0 && !additSupply)
		{
			WindowPanelController w = WindowManager.instance.OpenWindow(WindowTypes.Bank, new Vector3(0,2000,-1));
			(w.mainWindowScript as ZombieBank).InitAsBonusPage(bonusItem.bonusType);
			return;
		}

		switch (bonusItem.bonusType) 
		{
		case BonusTypes.Repair:
			StartRepairBonus(additSupply);
			break;
		// Takes no extra flag: its count is spent in RessurectionDownHandler, and only when a
		// tower is revived.
		case BonusTypes.Ressurection:
			StartRessurectionBonus();
			break;
		case BonusTypes.ProtectiveBarrage:
			StartProtectiveBarrageBonus(additSupply);
			break;
		case BonusTypes.Squashing:
			StartSquashingBonus(additSupply);
			break;
		case BonusTypes.FireStorm:
			StartFireStormBonus(additSupply);
			break;
		case BonusTypes.Freezing:
			StartFreezingBonus(additSupply);
			break;
		case BonusTypes.Epidemic:
			StartEpidemicBonus(additSupply);
			break;
		}
	}

	/// <summary>
	/// Fires UseBonus, adds the timed entry, grays the button, spends an item unless the extra
	/// paid, and calls AutoRepair on every tower once.
	/// </summary>
	void StartRepairBonus(bool addit)
	{
		LogTournSupply("autorepair");

		EventDispatcher.instance.FireEvent(EventTypes.UseBonus, BonusTypes.Repair);

		float time = commonBonusTime * GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.Repair).time[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Repair).levelType];
		currentBonuses.Add(new CurrentBonus(BonusTypes.Repair, time));
		buttons.First(a => a.bonusType == BonusTypes.Repair).SwitchToGray();

		if (!addit)
		{
			ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Repair).count --;
		}

		foreach (BaseTower bt in GameService.instance.levelManager.towers) 
		{
			bt.AutoRepair();
		}
		GameService.instance.soundManager.PlaySound(SoundNames.SupplyRepair);
	}

	void StartRessurectionBonus()
	{
		LogTournSupply("ressurection");

		buttons.First(a => a.bonusType == BonusTypes.Ressurection).SwitchToGray();

		// The next mouse down anywhere is handled by RessurectionDownHandler, which removes
		// itself.
		MouseDispatcher.instance.onMouseDown += RessurectionDownHandler;
	}
	/// <summary>
	/// Not tracked in currentBonuses; ProtectiveBarrageCoroutine returns the button to normal once
	/// the circle reaches full size.
	/// </summary>
	void StartProtectiveBarrageBonus(bool addit)
	{
		LogTournSupply("security_strike");

		float totalTime = commonBonusTime * GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.ProtectiveBarrage).time[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.ProtectiveBarrage).levelType];
		
		buttons.First(a => a.bonusType == BonusTypes.ProtectiveBarrage).SwitchToGray();
		if (!addit)
		{
			ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.ProtectiveBarrage).count --;
		}

		// The circle's centre is the bastion position taken now; it does not follow later
		// movement.
		StartCoroutine(ProtectiveBarrageCoroutine(GameService.instance.bastion.cachedTransform.position));
		GameService.instance.soundManager.PlaySound("ras_zaschitny_udar");

		GameObject eff = GameService.instance.effectManager.PlayEffect("CFX3_LightGlow_B_Air");
		// Unity's implicit bool check is false for a null or destroyed GameObject.
		if (eff)
		{
			Bounds bnd = GameService.instance.bastion.sprite.GetUntrimmedBounds();
			eff.transform.position = GameService.instance.bastion.cachedTransform.position + new Vector3(bnd.center.x, bnd.center.y, -5f);
		}

		prevTimeScale = GameService.instance.timeManager.timeScale;
		GameService.instance.timeManager.timeScale = 1f;
	}

	/// <summary>
	/// Spends no item, touches no button and logs nothing, and its circle starts from radius 0
	/// rather than 0.5 s in.
	/// </summary>
	public void StartInfinityProtectiveBarrageBonus()
	{
		this.StartCoroutine(this.InfinityProtectiveBarrageCoroutine(GameService.instance.bastion.cachedTransform.position));
		GameService.instance.soundManager.PlaySound("ras_zaschitny_udar");
		EffectController eff = GameService.instance.effectManager.GetEffect("CFX3_LightGlow_B_Air", false);
		if (eff != null)
		{
			Bounds bounds = GameService.instance.bastion.sprite.GetUntrimmedBounds();
			eff.transform.position = GameService.instance.bastion.cachedTransform.position + new Vector3(bounds.center.x, bounds.center.y, -100f);
			eff.PlayAndReturn();
		}
		this.prevTimeScale = GameService.instance.timeManager.timeScale;
		GameService.instance.timeManager.timeScale = 1f;
	}
	void StartSquashingBonus(bool addit)
	{
		LogTournSupply("god_hand");

		float time = commonBonusTime * GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.ProtectiveBarrage).time[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.ProtectiveBarrage).levelType];
		currentBonuses.Add(new CurrentBonus(BonusTypes.Squashing, time));

		buttons.First(a => a.bonusType == BonusTypes.Squashing).SwitchToGray();
		if (!addit)
		{
			ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Squashing).count --;
		}


		// While the bonus runs, each mouse down in Play mode can kill one enemy; CompleteBonus
		// removes this handler.
		MouseDispatcher.instance.onMouseDown += SquashingDownHandler;
	}

	/// <summary>
	/// Each frame the radius is time * protectiveSpeed. A cheap per-axis box test skips far enemies
	/// before the square root. Example: at time 1 the radius is 125, and an enemy 100 along x and
	/// 50 along y from the centre is about 111.8 away, so it is hit. ProtectiveBarrageDamage is
	/// called on every frame the enemy's centre is inside the circle.
	/// </summary>
	IEnumerator ProtectiveBarrageCoroutine(Vector3 startPos)
	{
		var time = 0.5f; // 0.5f is magic const to make a  smooth run of protective barrage
		while (time * this.protectiveSpeed < this.protectiveRadius)
		{
			for (int i = GameService.instance.levelManager.waveManager.attackers.Count -1; i >= 0; i--)
			{
				EnemyUnit eu = GameService.instance.levelManager.waveManager.attackers[i];
				if (Math.Abs(eu.cachedTransform.position.x - startPos.x) > time*protectiveSpeed + eu.GetSelfRadius || Math.Abs(eu.cachedTransform.position.y - startPos.y) > time*protectiveSpeed + eu.GetSelfRadius)
				{
					continue;
				}
			
				if (Math.Sqrt(Math.Pow((eu.cachedTransform.position.x - startPos.x), 2) + Math.Pow((eu.cachedTransform.position.y - startPos.y), 2)) < time*protectiveSpeed)
				{
					eu.ProtectiveBarrageDamage();
					GameService.instance.soundManager.PlaySound("destroy_unit_god_mode");
				}
			}
			time += Time.deltaTime;
			yield return null;
		}

		buttons.First(a => a.bonusType == BonusTypes.ProtectiveBarrage).SwitchToNormal();
		// Outside Play mode the time scale is left as it is.
		if (GameService.instance.mode == GameModes.Play)
		{
			GameService.instance.timeManager.timeScale = prevTimeScale;
		}
	}

	/// <summary>
	/// Same circle as ProtectiveBarrageCoroutine, but without resetting any button.
	/// </summary>
	private IEnumerator InfinityProtectiveBarrageCoroutine(Vector3 startPos)
	{
		var time = 0f;
		while (time * this.protectiveSpeed < this.protectiveRadius)
		{
			for (int i = GameService.instance.levelManager.waveManager.attackers.Count -1; i >= 0; i--)
			{
				EnemyUnit eu = GameService.instance.levelManager.waveManager.attackers[i];
				if (Math.Abs(eu.cachedTransform.position.x - startPos.x) > time*protectiveSpeed + eu.GetSelfRadius || Math.Abs(eu.cachedTransform.position.y - startPos.y) > time*protectiveSpeed + eu.GetSelfRadius)
				{
					continue;
				}
			
				if (Math.Sqrt(Math.Pow((eu.cachedTransform.position.x - startPos.x), 2) + Math.Pow((eu.cachedTransform.position.y - startPos.y), 2)) < time*protectiveSpeed)
				{
					eu.ProtectiveBarrageDamage();
					GameService.instance.soundManager.PlaySound("destroy_unit_god_mode");
				}
			}
			time += Time.deltaTime;
			yield return null;
		}
		if (GameService.instance.mode == GameModes.Play)
		{
			GameService.instance.timeManager.timeScale = prevTimeScale;
		}
		yield break;
	}

	void RessurectionDownHandler(int Button, Vector3 position, MouseEventReceiver rec)
	{
		// Touch positions go through the UI camera and are shifted by a fixed y offset into the
		// level's world space.
		Vector3 v = GameService.instance.screenUIController.uiCamera.ScreenToWorldPoint(position) + new Vector3(0, -2000f, 0);
		for (int i = GameService.instance.levelManager.towers.Count - 1; i >= 0; i--) 
		{
			BaseTower bt = GameService.instance.levelManager.towers[i];
			if (bt.state == TowerStates.Died)
			{
				// Only dead towers are tested; the first whose box of GetSelfRadius contains the
				// point is revived and paid for.
				if (Math.Abs(bt.cachedTransform.position.x - v.x) > bt.GetSelfRadius || Math.Abs(bt.cachedTransform.position.y - v.y) > bt.GetSelfRadius)
				{
					continue;
				}
				else
				{
					bt.Ressurect();
					ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Ressurection).count --;
					break;
				}
			}
		}
		// Runs after a hit or a miss, so a missed click ends the bonus without spending an item.
		buttons.First(a => a.bonusType == BonusTypes.Ressurection).SwitchToNormal();

		MouseDispatcher.instance.onMouseDown -= RessurectionDownHandler;
	}

	/// <summary>
	/// Kills at most one enemy per click: the first whose box of twice its radius contains the
	/// point takes health + 1 god damage.
	/// </summary>
	void SquashingDownHandler(int Button, Vector3 position, MouseEventReceiver rec)
	{
		if (GameService.instance.mode != GameModes.Play)
		{
			return;
		}

		Vector3 v = GameService.instance.screenUIController.uiCamera.ScreenToWorldPoint(position) + new Vector3(0, -2000f, 0);
		bool missed = true;
		for (int i = GameService.instance.levelManager.waveManager.attackers.Count -1; i >= 0; i--)
		{
			EnemyUnit eu = GameService.instance.levelManager.waveManager.attackers[i];
			if (Math.Abs(eu.cachedTransform.position.x - v.x) > eu.GetSelfRadius*2 || Math.Abs(eu.cachedTransform.position.y - v.y) > eu.GetSelfRadius*2)
			{
				continue;
			}
			else
			{
				missed = false;
				eu.GetGodDamage(eu.health + 1);
				break;
			}

		}
		if (missed)
		{
			GameService.instance.soundManager.PlaySound("ras_god_loose");
		}
	}

	/// <summary>
	/// The event name is the given suffix after a fixed prefix, and the wave index is sent as a
	/// string.
	/// </summary>
	void LogTournSupply(string _name)
	{
		EventsService.Instance.LogEvent("tournament_supply_" + _name,
		                                new Dictionary<string, object> { { "wave", GameService.instance.levelManager.waveManager.waveIndex.ToString() } });
	}
	/// <summary>
	/// Called only when a level-granted extra was spent, with the bonus type name filled into the
	/// format.
	/// </summary>
	void LogUseSupply(BonusTypes type)
	{
		EventsService.Instance.LogEvent(string.Format(FlurryLogs.UseSupply, type.ToString()), 
		                                new Dictionary<string, object> { { "mission", ProfileService.instance.currentLevelData.levelType.ToString() }, 
			{"wave", GameService.instance.levelManager.waveManager.waveIndex.ToString()} });
	}

	/// <summary>
	/// Unlike the barrage, the storm adds a timed entry, so its button stays gray until that timer
	/// ends.
	/// </summary>
	void StartFireStormBonus(bool addit)
	{
		LogTournSupply("fire_storm");
		EventDispatcher.instance.FireEvent(EventTypes.UseBonus, BonusTypes.FireStorm);
		buttons.First(a => a.bonusType == BonusTypes.FireStorm).SwitchToGray();

		float time = commonBonusTime * GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.FireStorm).time[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.FireStorm).levelType];
		currentBonuses.Add(new CurrentBonus(BonusTypes.FireStorm, time));
		
		if (!addit)
		{
			ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.FireStorm).count --;
		}

		StartCoroutine(FireStormCoroutine());
		// Time scale is saved and forced to 1 after the coroutine starts, so the storm plays at
		// normal speed; the coroutine restores it when the tornadoes end.
		prevTimeScale = GameService.instance.timeManager.timeScale;
		GameService.instance.timeManager.timeScale = 1f;
		GameService.instance.soundManager.PlaySound(SoundNames.SupplyFirestorm);
	}
	void StartFreezingBonus(bool addit)
	{
		LogTournSupply("freezing");

		// Null means no snow is shown, and CompleteBonus then has nothing to stop.
		freezeEffect = GameService.instance.effectManager.GetEffect("Snow", false);
		if (freezeEffect != null)
		{
			freezeEffect.cachedTransform.position = new Vector3(0f, 0f, -50f);
			freezeEffect.Play();
		}

		// The coroutine runs at once until its first 5 second wait, and only then checks freezing;
		// by that time the entry added below exists.
		StartCoroutine(FreezingCoroutine());
		EventDispatcher.instance.FireEvent(EventTypes.UseBonus, BonusTypes.Freezing);

		freezeCoef = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.Freezing).coef[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Freezing).levelType];

		float time = commonBonusTime * GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.Freezing).time[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Freezing).levelType];
		currentBonuses.Add(new CurrentBonus(BonusTypes.Freezing, time));

		buttons.First(a => a.bonusType == BonusTypes.Freezing).SwitchToGray();
		if (!addit)
		{
			ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Freezing).count --;
		}

		GameService.instance.soundManager.PlaySound(SoundNames.SupplyFreezing);
	}

	/// <summary>
	/// The entry must be added before EpidemicCoroutine starts, because that coroutine looks it up
	/// immediately at start.
	/// </summary>
	void StartEpidemicBonus(bool addit)
	{
		LogTournSupply("epidemic");
		EventDispatcher.instance.FireEvent(EventTypes.UseBonus, BonusTypes.Epidemic);

		float time = commonBonusTime * GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.Epidemic).time[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Epidemic).levelType];
		currentBonuses.Add(new CurrentBonus(BonusTypes.Epidemic, time));

		buttons.First(a => a.bonusType == BonusTypes.Epidemic).SwitchToGray();
		if (!addit)
		{
			ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Epidemic).count --;
		}

		StartCoroutine(EpidemicCoroutine());

		GameService.instance.soundManager.PlaySound(SoundNames.SupplyEpidemic);
	}

	/// <summary>
	/// Lasts one second of Time.deltaTime. Each of the ten positions has a start delay, and a
	/// tornado spawns on the frame its countdown goes from positive to below zero. Damage is
	/// scheduled once for each enemy present at start.
	/// </summary>
	IEnumerator FireStormCoroutine()
	{
		List<Vector3> poses = new List<Vector3>()
		{
			new Vector3(100f,100f, -50f),
			new Vector3(280f,110f, -50f),
			new Vector3(130f,-200f, -50f),
			new Vector3(470f,180f, -50f),
			
			new Vector3(-130f,240f, -50f),
			new Vector3(-500f,50f, -50f),
			new Vector3(540f,0f, -50f),
			new Vector3(-400f,-300f, -50f),
			
			new Vector3(440f,-270f, -50f),
			new Vector3(-120f,-120f, -50f),
		};
		float[] times = new float[]{0, 0.3f, 0.8f, 0.1f, 0.4f, 0.9f, 0.1f, 0.5f, 0.4f, 0.6f};
		float timer = 1;
		for (int j = GameService.instance.levelManager.waveManager.attackers.Count - 1; j >= 0; j--)
		{
			EnemyUnit eu = GameService.instance.levelManager.waveManager.attackers[j];
			float coef = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.FireStorm).coef[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.FireStorm).levelType];
			// A coef of 0.5 gives a damage share between 0.4 and 0.6 of descriptor health.
			float val = Random.Range(coef - 0.1f, coef + 0.1f);
			// Each enemy is hurt after its own random delay of 1 to 3 seconds, so hits land after
			// the tornadoes.
			StartCoroutine(DefferedDamage(eu, Random.Range(1f, 3f), val));
		}

		while (timer > 0)
		{
			float delta = Time.deltaTime;
			for (int i = 0; i < 10; i++)
			{
				if (times[i] > 0 && times[i] - delta < 0)
				{
					EffectController eff = GameService.instance.effectManager.GetEffect("Fire_tornado1", false);
					if (eff != null)
					{
						eff.cachedTransform.position = poses[i];
						eff.GetComponent<Tornado>().StartMoving(5f);
						eff.PlayAndReturn();
					}
				}
				times[i] -= delta;
			}
			timer -= delta;
			yield return null;
		}
		GameService.instance.soundManager.PlaySound("ras_zaschitny_udar");
		// As after the barrage, the saved time scale comes back only in Play mode.
		if (GameService.instance.mode == GameModes.Play)
		{
			GameService.instance.timeManager.timeScale = prevTimeScale;
		}
	}

	/// <summary>
	/// Counts down Time.deltaTime frames, then deals percent of the descriptor's full health: 0.3
	/// of 200 gives 60.
	/// </summary>
	IEnumerator DefferedDamage(EnemyUnit eu, float time, float percent)
	{
		while (time > 0)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		eu.GetDamage(eu.descriptor.health * percent);
	}

	/// <summary>
	/// Waits a random interval of coef - 1 to coef + 1 seconds, counted only in Play mode, then
	/// hurts one random attacker, and repeats. With coef 3 each gap is between 2 and 4 seconds. The
	/// loop ends after CompleteBonus, since the removed entry keeps its timer at or below zero. The
	/// timer is checked only after each gap.
	/// </summary>
	IEnumerator EpidemicCoroutine()
	{
		CurrentBonus epidemicBonus = currentBonuses.AsEnumerable().FirstOrDefault(a => a.bonusType == BonusTypes.Epidemic);

		float coef = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.Epidemic).coef[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Epidemic).levelType];
		float tempTimer = Random.Range(coef - 1, coef + 1);
		while (epidemicBonus.timer > 0)
		{
			while (tempTimer > 0)
			{
				if (GameService.instance.mode == GameModes.Play)
				{
					tempTimer -= Time.deltaTime;
				}
				yield return null;
			}

			coef = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(BonusTypes.Epidemic).coef[(int)ProfileService.instance.purchasesData.GetBonusItem(BonusTypes.Epidemic).levelType];
			tempTimer = Random.Range(coef - 1, coef + 1);
			List<EnemyUnit> attackers = GameService.instance.levelManager.waveManager.attackers;
			if (attackers.Count > 0)
			{
				// The int overload of Random.Range excludes its max, so any attacker can be picked.
				int index = Random.Range(0, attackers.Count);
				attackers[index].GetEpidemicDamage();
			}
			yield return null;
		}
	}

	/// <summary>
	/// Every 5 seconds a snow trail is attached to a random attacker. Parenting makes it follow the
	/// attacker, and local position zero puts it at the attacker's origin.
	/// </summary>
	IEnumerator FreezingCoroutine()
	{
		while (true)
		{
			// The int overload of Random.Range excludes its max, so any attacker can be picked; with
			// none on the field no trail is placed.
			int rand = Random.Range(0, GameService.instance.levelManager.waveManager.attackers.Count);
			EffectController ec = rand < GameService.instance.levelManager.waveManager.attackers.Count ? GameService.instance.effectManager.GetEffect("Snow_smoke_trail", false) : null;
			if (ec != null)
			{
				ec.PlayAndReturn();
				ec.cachedTransform.parent = GameService.instance.levelManager.waveManager.attackers[rand].cachedTransform;
				ec.cachedTransform.localPosition = Vector3.zero;
			}
			yield return new WaitForSeconds(5f);
			if (!freezing)
			{
				break;
			}
		}
		yield break;
	}

	/// <summary>
	/// Refreshes a button after a level-granted extra changes what it shows.
	/// </summary>
	public void UpdateButton(BonusTypes type)
	{
		buttons.First(a => a.bonusType == type).SetIconAndCount();
	}

	/// <summary>
	/// Moves the FireStorm button 5 units along its local z, lights it while in WindowPause mode,
	/// and shows the blocking plane.
	/// </summary>
	public void ForceOnlyStormEnable()
	{
		ScreenBonusIcon sbi = buttons.First(a => a.bonusType == BonusTypes.FireStorm);
		sbi.cachedTransform.Translate(0, 0, -5f);
		sbi.cachedTransform.GetComponent<tk2dSprite>().Light(new List<GameModes> { GameModes.WindowPause }, new Color(1f, 1f, 1f, 1f), 1f);
		forceOnlyStormPlane.SetActive(true);
	}

	public void ForceOnlyStormEnableOff()
	{
		ScreenBonusIcon sbi = buttons.First(a => a.bonusType == BonusTypes.FireStorm);
		// Moves back along local z by the current local z, undoing the offset from
		// ForceOnlyStormEnable.
		sbi.cachedTransform.Translate(0, 0, -sbi.cachedTransform.localPosition.z);
		sbi.cachedTransform.GetComponent<tk2dSprite>().StopLight();
		forceOnlyStormPlane.SetActive(false);
	}
}

/// <summary>
/// A running timed bonus; it is held in BonusController.currentBonuses and ticked by its Update.
/// </summary>
class CurrentBonus
{
	public BonusTypes bonusType;
	public float timer;

	public CurrentBonus (BonusTypes bt, float time)
	{
		bonusType = bt;
		timer = time;
	}

	/// <summary>
	/// Uses the game's own timeManager scale: with a scale of 2 a 30 unit timer ends after 15
	/// seconds. The scale forced to 1 by the barrage or storm also slows these timers.
	/// </summary>
	public void BonusUpdate()
	{
		timer -= Time.deltaTime * GameService.instance.timeManager.timeScale;
		if (timer <= 0)
		{
			// CompleteBonus removes this entry from the list while Update is iterating over it,
			// which is why that loop runs backwards.
			GameService.instance.bonusController.CompleteBonus(this);
		}
	}
}
