/*
 * Drives one enemy unit along a BSpline path in a tower-defense battle. CreateUnit spawns a unit
 * from a prefab, and Init sets it up. InitAsShadow sets it up instead as a translucent preview.
 * Each frame, Update and Move advance the unit by distance along the spline. Damage goes through
 * GetDamage into the health setter, which calls Death once health is gone and the death is
 * confirmed on the server side. Death pays rewards, notifies listeners and the network, and starts
 * a death clip; when that clip ends, the unit spawns its passengers (if it carries any) and the
 * object is destroyed. Timed slow and defense modifiers from towers multiply into movement and
 * damage, and reaching the path's end breaches the opposing bastion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemyUnit : BaseBehaviour
{
    /// <summary>
    /// Signature of deathEvent, which is raised both when the unit dies and when it reaches the end
    /// of the path.
    /// </summary>
    public delegate void DeathDelegate(EnemyUnit unit);

    public EnemyUnitState state;
    public tk2dSprite sprite;
    public tk2dSpriteAnimator spriteAnimator;
    public tk2dUIProgressBar healthBar;
    public AnimatorsController animController;
    public EnemyUnitDescriptor descriptor;
    public Transform spriteTransform;
    public Teams lastDamageTeam;
    /// <summary>
    /// Default team only; Init overwrites it from the subwave.
    /// </summary>
    public Teams team = Teams.Team3;
    /// <summary>
    /// Active slows, at most one per tower; their coefficients multiply in speedCoef, and each
    /// entry removes itself when its timer runs out.
    /// </summary>
    public List<SlowDescriptor> speedCoefs = new List<SlowDescriptor>();
    /// <summary>
    /// Active defense modifiers, at most one per tower; their product divides incoming damage in
    /// GetDamage.
    /// </summary>
    public List<DefenseDescriptor> defenseCoefs = new List<DefenseDescriptor>();
    /// <summary>
    /// Prefab cannons, paired by index with descriptor.cannons in Init and fired from Move when
    /// canShoot is set.
    /// </summary>
    public List<EnemyCannon> cannons = new List<EnemyCannon>();
    public tk2dSprite colorPoint;

    private float _health;
    /// <summary>
    /// Starting health after wave and difficulty scaling; the health bar shows health as a fraction
    /// of it.
    /// </summary>
    private float maxHealth;
    private bool _isDeadOnServer;

    public float health
    {
        get { return _health; }
        set
        {
            // The bar is switched on only by the first hit that drops health below its full value.
            if (_health == maxHealth && value < _health)
                healthBar.gameObject.SetActive(true);

            _health = value;
            healthBar.Value = _health/maxHealth;
            // Death needs health at or below zero, a state other than Lost and server
            // confirmation. Death sets Lost, so it runs once. Without confirmation, health can go
            // negative and Death waits until isDeadOnServer is set.
            if (_health <= 0 && state != EnemyUnitState.Lost && isDeadOnServer)
                Death();
        }
    }

    public bool isDeadOnServer
    {
        get
        {
            // The getter latches: once any of these conditions holds, the flag stays true. Offline
            // games, bot games, opponent units in PvP, and coop games where this client is master
            // all decide death locally.
            _isDeadOnServer = _isDeadOnServer || !NetworkManager.NetworkGame || NetworkManager.BotGame;
            _isDeadOnServer = _isDeadOnServer || team == NetworkManager.OpponentTeam && NetworkManager.IsPvP;
            _isDeadOnServer = _isDeadOnServer || (NetworkManager.IsCoop && NetworkManager.IsMaster);
            return _isDeadOnServer;
        }
        set
        {
            // Setting true from outside kills a unit that is not already Lost, even if its health
            // is still positive.
            _isDeadOnServer = value;
            if (value && state != EnemyUnitState.Lost)
                Death();
        }
    }

    public string id;
    private SubWave subwave;

    public Teams opponentBastionIndex
    {
        // Team1 units attack Team2's bastion; every other team, including the default Team3,
        // targets Team1.
        get { return Teams.Team1.Equals(team) ? Teams.Team2 : Teams.Team1; }
    }

    private float speed;
    private float money;

    private bool canShoot;

    private BSpline spline;
    public float distance;
    private float prevStepPos;
    private bool outOfPath;
    private Vector3 randomCorrection;
    private bool afterProtectiveBarrage;
    private bool godDamage;

    public float GetSelfRadius
    {
        get { return descriptor.selfRadius; }
    }

    public GameObject fire;

    /// <summary>
    /// Product of all active slow coefficients: two slows of 0.5 and 0.8 give 0.4, and an empty
    /// list gives 1.
    /// </summary>
    private float speedCoef
    {
        get
        {
            float result = 1;
            foreach (var coef in speedCoefs)
            {
                result *= coef.slowCoef;
            }

            return result;
        }
    }
    
    /// <summary>
    /// Product of the active defense coefficients; GetDamage divides by it, so a coefficient of 2
    /// halves the damage taken.
    /// </summary>
    private float defenseCoef
    {
        get
        {
            float result = 1;
            foreach (var coef in defenseCoefs)
            {
                result *= coef.defenseCoef;
            }

            return result;
        }
    }

    /// <summary>
    /// Loads the prefab named for the enemy type (unlisted types get the soldier prefab) and
    /// returns its EnemyUnit component. Shadow units are not registered as battle units with
    /// NetworkManager.
    /// </summary>
    public static EnemyUnit CreateUnit(EnemyType enemyType, bool asShadow = false)
    {
        GameObject unit = null;
        switch (enemyType)
        {
            case EnemyType.footman:     unit = Instantiate(Resources.Load("Z_footman")) as GameObject; break;
            case EnemyType.doubleman:   unit = Instantiate(Resources.Load("Z_double")) as GameObject; break;
            case EnemyType.bomber:      unit = Instantiate(Resources.Load("Z_bomber")) as GameObject; break;
            case EnemyType.lazy:        unit = Instantiate(Resources.Load("Z_lazy")) as GameObject; break;
            case EnemyType.car:         unit = Instantiate(Resources.Load("Z_car")) as GameObject; break;
            case EnemyType.armored:     unit = Instantiate(Resources.Load("Z_armored")) as GameObject; break;
            case EnemyType.rider:       unit = Instantiate(Resources.Load("Z_rider")) as GameObject; break;
            case EnemyType.battleship:  unit = Instantiate(Resources.Load("Z_battleship")) as GameObject; break;
            case EnemyType.zeppelin:    unit = Instantiate(Resources.Load("Z_zeppelin")) as GameObject; break;
            case EnemyType.outequip:    unit = Instantiate(Resources.Load("Z_outequip")) as GameObject; break;
            default:                    unit = Instantiate(Resources.Load("Z_Soldier")) as GameObject; break;
        }

        EnemyUnit eu = unit.GetComponent<EnemyUnit>();

        if (!asShadow)
            NetworkManager.Instance.AddBattleUnit(eu);

        return eu;
    }
    
    public virtual void Init(SubWave _subwave, EnemyType _type, BSpline _spline, bool _canShoot)
    {
        // Leaves the unit uninitialized in three cases: there is no level, the level is finished
        // outside infinity mode, or an infinity wave has no lives left.
        if (ProfileService.instance.currentLevelData == null || 
            ProfileService.instance.currentLevelData.finished && !ProfileService.instance.currentLevelData.infinityWave ||
            ProfileService.instance.currentLevelData.infinityWave && ProfileService.instance.currentLevelData.lives <= 0)
            return;

        canShoot = _canShoot;
        // Calls the virtual three-argument Init, so subclass overrides such as LazyUnit's also
        // run.
        Init(_subwave, _type, _spline);
    }
    
    public  Transform shadow;
    public virtual void Init(SubWave _subwave, EnemyType _type, BSpline _spline)
    {
        subwave = _subwave;
        descriptor = GameService.instance.enemyUnitDescriptorCollection.GetDescriptor(_type);
        // Health is the descriptor base times the subwave factor, then raised by difficulty. For
        // example, base 100 with factor 1.5 on Hard gives 100 × 1.5 × 1.2 = 180.
        _health = descriptor.health*subwave.factorHealth;
        
        switch (ProfileService.instance.currentLevelData.complexityType)
        {
            case ComplexityLevelTypes.Easy:
                _health *= 1;
                break;
            case ComplexityLevelTypes.Middle:
                _health *= 1.1f;
                break;
            case ComplexityLevelTypes.Hard:
                _health *= 1.2f;
                break;
        }

        maxHealth = _health;
        // The money multiplier is the rounded product of the health and money factors, never below
        // 1. Factors 1.5 and 1.2 give 1.8, which rounds to 2 and doubles the reward. Math.Round
        // rounds halves to even, so 2.5 gives 2.
        money = descriptor.money*(float) Math.Max(1, Math.Round(subwave.factorHealth*subwave.factorMoney));
        speed = descriptor.speed*subwave.factorSpeedMove;

        animController.SetDefaultFPS(subwave.factorSpeedMove);
        sprite.color = subwave.color;
        spline = _spline;

        team = subwave.team;
        // In PvP a marker shows ownership: green for Team1, red for any other team.
        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            colorPoint.gameObject.SetActive(true);
            if(team == Teams.Team1)
                colorPoint.color = Color.green;
            else
                colorPoint.color = Color.red;
        }

        // Integer Random.Range excludes its upper bound, so each axis offset falls between -5 and
        // 4. The same offset is added to every path point the unit follows.
        randomCorrection = new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), 0);

        state = EnemyUnitState.MoveAndAttack;

        // Assumes descriptor.cannons has at least as many entries as the prefab has cannons.
        for (int i = 0; i < cannons.Count; i++)
        {
            cannons[i].Init(descriptor.cannons[i]);
        }
        
        StartCoroutine(PlayZombieSoundCoroutine());
    }

    public bool createByPlayer;

    private bool isShadow = false;
    
    /// <summary>
    /// Sets up a translucent black preview that follows the spline at a fixed speed of 500. It gets
    /// no health, money or cannons, and isShadow keeps it from fading near the end or breaching a
    /// bastion.
    /// </summary>
    public virtual void InitAsShadow(SubWave _subwave, EnemyType _type, BSpline _spline)
    {
        subwave = _subwave;
        descriptor = GameService.instance.enemyUnitDescriptorCollection.GetDescriptor(_type);
        speed = 500f;

        spline = _spline;
        sprite.color = new Color(0, 0, 0, 0.5f);
        isShadow = true;

        if(shadow != null)
            shadow.gameObject.SetActive(false);
    }

    public void Update()
    {
        // All movement and timers stop outside Play mode or once either side is out of lives.
        if (GameService.instance.mode != GameModes.Play
            || ProfileService.instance.currentLevelData == null 
            || ProfileService.instance.currentLevelData.lives <= 0 
            || NetworkManager.MultiplayerMode && NetworkManager.IsPvP && NetworkManager.Instance.OpponentLives <= 0)
        {
            return;
        }

        // Move can switch the state to Attack, after which later frames skip movement.
        if (state == EnemyUnitState.Default || state == EnemyUnitState.MoveAndAttack)
        {
            Move();
        }

        // While attacking, slow and defense timers are frozen too.
        if (state == EnemyUnitState.Attack)
            return;
        
        // Iterates backwards because each descriptor's Update may remove itself from the list.
        for (int i = speedCoefs.Count - 1; i >= 0; i--)
        {
            speedCoefs[i].Update();
        }

        for (int i = defenseCoefs.Count - 1; i >= 0; i--)
        {
            defenseCoefs[i].Update();
        }
    }

    /// <summary>
    /// Places the unit at its current distance without advancing it. The depth is fixed: -0.5 for
    /// types declared before lazy, -4 for the rest.
    /// </summary>
    public void OneStep()
    {
        bool end;
        Vector3 point = spline.GetPointByDistance(distance, out end) + randomCorrection;
        point.z = descriptor.type < EnemyType.lazy ? -0.5f : -4f;
        cachedTransform.position = point;
    }

    /// <summary>
    /// Advances the unit along the spline by distance. When outOfPath is set, as for a freshly
    /// dropped passenger, it first walks straight back toward its path point. It then picks a
    /// directional walk clip and lets its cannons fire.
    /// </summary>
    protected virtual void Move()
    {
        Vector3 startPos = cachedTransform.position;
        bool end = false;

        Vector3 direction;
        if (!outOfPath)
        {
            // The global freeze bonus and the level's zombieSlow slot bonus (5% slower) multiply
            // together.
            float freezeCoef = (GameService.instance.bonusController.freezing ? GameService.instance.bonusController.freezeCoef : 1)
                * (ProfileService.instance.currentLevelData.curLevelSlotBonuses.zombieSlow ? 0.95f : 1);   
            // The bastion's freeze applies only to units within freezeRadius of the bastion in the
            // XY plane.
            if (GameService.instance.bastion.bastionBonusButton.freezeCoef != 1)
            {
                Vector2 distanceToBastion = new Vector2(cachedTransform.position.x - GameService.instance.bastion.cachedTransform.position.x,
                    cachedTransform.position.y - GameService.instance.bastion.cachedTransform.position.y);
                if (Mathf.Sqrt(distanceToBastion.x * distanceToBastion.x + distanceToBastion.y * distanceToBastion.y) <
                    GameService.instance.bastion.bastionBonusButton.freezeRadius)
                {
                    freezeCoef *= GameService.instance.bastion.bastionBonusButton.freezeCoef;
                }
            }
            float speed = this.speed * freezeCoef;

            animController.FreezeAnim(freezeCoef);

            // Distance grows by speed × frame time × game time scale ÷ 1.7 × the slow product.
            // With speed 170, one scaled second and no slows, that is 100 units.
            distance += speed * Time.deltaTime * GameService.instance.timeManager.timeScale/1.7f*speedCoef;
            direction = spline.GetPointByDistance(distance, out end) + randomCorrection;

            // Within the last 100 units of the path, the sprite's alpha drops by one per scaled
            // second.
            if (spline.allDistance - distance <= 100 && !isShadow)
            {
                if (sprite.color.a > 0)
                {
                    sprite.color += new Color(0, 0, 0, -Time.deltaTime * GameService.instance.timeManager.timeScale);
                }
            }
        }
        else
        {
            // Off-path movement uses only the global freeze bonus, not the slot or bastion
            // freezes.
            float speed = GameService.instance.bonusController.freezing ? this.speed * GameService.instance.bonusController.freezeCoef : this.speed;
            float move = speed * Time.deltaTime * GameService.instance.timeManager.timeScale/1.7f*speedCoef;
            direction = cachedTransform.position;
            Vector3 realDirection = spline.GetPointByDistance(distance, out end);

            float realDistance = Mathf.Sqrt(Mathf.Pow(realDirection.x - direction.x, 2) + Mathf.Pow(realDirection.y - direction.y, 2));

            // If this frame's step covers the gap to the path point, the leftover becomes distance
            // along the spline and the unit rejoins the path.
            if (move > realDistance)
            {
                distance += move - realDistance;
                direction = spline.GetPointByDistance(distance, out end) + randomCorrection;
                outOfPath = false;
            }
            else
            {
                // Otherwise it moves the fraction move/realDistance of the way toward the path point.
                float between = move / (realDirection - direction).length();
                
                direction += (realDirection - direction) * between;
            }
        }
        // Depth comes from screen height as y/1000. Types up to lazy, and outequip, use it as is;
        // all others are shifted by -2.
        direction.z = (descriptor.type <= EnemyType.lazy || descriptor.type == EnemyType.outequip) ? direction.y/1000 : direction.y/1000 - 2;

        if (end)
        {
            ReachTheEnd();
        }
        else
        {
            PlayEngineSound();

            if (descriptor.kind != 2 &&
                GameService.instance.dissolvingsManager.Check() &&
                distance - prevStepPos >= descriptor.trackDelta)
            {
            }

            cachedTransform.position = direction;

            // The facing is only recomputed when x changed, which also keeps the slope from
            // dividing by zero.
            if (direction.x != startPos.x)
            {
                // Heading in degrees, shifted so that moving up gives 0 and walk.180. Moving right
                // gives atan(0) − 90 = −90, which plays walk.90 flipped. Moving left adds 180 to
                // give +90, walk.90 unflipped. Straight down gives about ±180, walk.0. Boundary
                // values match the earlier band first.
                float rotateZ = (float) (Math.Atan((direction.y - startPos.y) / (direction.x - startPos.x)) * 180 / Math.PI);
                if (startPos.x > direction.x)
                    rotateZ += 180;
                rotateZ -= 90;
                if (rotateZ >= -22.5f && rotateZ <= 22.5f)
                {
                    PlayClip("walk.180", false);
                }
                else if (rotateZ >= -67.5f && rotateZ <= -22.5f)
                {
                    PlayClip("walk.135", true);
                }
                else if (rotateZ >= -112.5f && rotateZ <= -67.5f)
                {
                    PlayClip("walk.90", true);
                }
                else if (rotateZ >= -157.5f && rotateZ <= -112.5f)
                {
                    PlayClip("walk.45", true);
                }
                else if (rotateZ <= -157.5f || rotateZ >= 157.5f)
                {
                    PlayClip("walk.0", false);
                }
                else if (rotateZ >= 22.5f && rotateZ <= 67.5f)
                {
                    PlayClip("walk.135", false);
                }
                else if (rotateZ >= 67.5f && rotateZ <= 112.5f)
                {
                    PlayClip("walk.90", false);
                }
                else if (rotateZ >= 112.5f && rotateZ <= 157.5f)
                {
                    PlayClip("walk.45", false);
                }
            }
                
        }

        // Each cannon targets the nearest tower within its attack radius; a shot that fires puts
        // the unit into Attack.
        if (canShoot)
        {
            foreach (var cannon in cannons)
            {
                Vector3 targetSimplePos;
                BaseTower activeTower = GameService.instance.levelManager.GetNearestTower(cannon.cachedTransform.position,
                        cannon.descriptor.attackRadius, team, out targetSimplePos);

                if (activeTower != null && cannon.TimerTick())
                {
                    cannon.RotateAndAttack(activeTower, targetSimplePos, subwave.factorHitPower);
                    state = EnemyUnitState.Attack;
                }
            }
        }
    }

    /// <summary>
    /// Switches clips only when the name differs, and by default carries over the current clip time
    /// so the walk cycle keeps its phase across direction changes. Playback runs at 15 fps scaled
    /// by game speed; the shadow's runs at a flat 15. The flip flag mirrors the sprite with a 180°
    /// rotation about Y.
    /// </summary>
    public void PlayClip(string clipName, bool flip, float startTime = -1)
    {              
        if (spriteAnimator.CurrentClip == null ||
            spriteAnimator.CurrentClip.name != clipName)
        {
            if (startTime < 0)
                startTime = spriteAnimator.ClipTimeSeconds;
            
            spriteAnimator.Play(spriteAnimator.Library.clips.First(a => a.name == clipName), startTime, 15f*GameService.instance.timeManager.timeScale);
            if (shadow != null)
                shadow.GetComponent<tk2dSpriteAnimator>().Play(spriteAnimator.Library.clips.First(a => a.name == clipName), startTime, 15f);
        }

        Quaternion rotation = new Quaternion();
        if (flip)
            rotation = new Quaternion(0, 1, 0, 0);
        else
            rotation = new Quaternion(0, 0, 0, 1);
        if (spriteTransform.rotation != rotation)
            spriteTransform.rotation = rotation;
    }

    private void PlayClipDeath()
    {
        // The death clip reuses the direction suffix of the current clip, so walk.135 becomes
        // death.135; with no current clip it falls back to death.0.
        string clipName = "death.";

        if (spriteAnimator.CurrentClip != null)
        {
            string[] tmp = spriteAnimator.CurrentClip.name.Split('.');
            clipName += tmp[1];

            if (spriteAnimator.CurrentClip.name != clipName)
            {
                spriteAnimator.Play(clipName);

                if (shadow != null)
                    shadow.GetComponent<tk2dSpriteAnimator>().Play(clipName);
            }

            // When the death clip ends, deathAnimationCompleted spawns any passengers and destroys
            // the object.
            spriteAnimator.AnimationCompleted += deathAnimationCompleted;
        }
        else
        {
            spriteAnimator.Play("death.0");
            spriteAnimator.AnimationCompleted += deathAnimationCompleted;
        }
    }

    /// <summary>
    /// Loops for the unit's lifetime, calling the subclass's PlayZombieSound after each wait. The
    /// integer range gives whole-second waits of 15 to 29, counted in unscaled Time.deltaTime.
    /// </summary>
    private System.Collections.IEnumerator PlayZombieSoundCoroutine()
    {
        while (true)
        {
            // A random sound every 15–30 seconds of game time; the countdown pauses outside
            // Play mode.
            float localTime = Random.Range(15, 30);
            while (localTime > 0)
            {
                if (GameService.instance.mode == GameModes.Play)
                    localTime -= Time.deltaTime;
                yield return null;
            }
            PlayZombieSound();
        }
    }

    public void CompleteAttack()
    {
        state = EnemyUnitState.Move;
    }

    public float RemainingDistance()
    {
        return spline.RemainingDistance(distance);
    }
    
    /// <summary>
    /// Real units raise deathEvent and breach the opposing bastion; shadows are just destroyed.
    /// </summary>
    private void ReachTheEnd()
    {
        if (!isShadow)
        {
            if (deathEvent != null)
                deathEvent(this);

            GameService.instance.bastions[opponentBastionIndex].Breakthrough();
        }
        Destroy(gameObject);
    }

    public DeathDelegate deathEvent;

    /// <summary>
    /// The local player is paid when the last hit came from no team or from this client's team; the
    /// floating text appears only at normal game speed. In bot games, the bot is paid when it
    /// landed the last hit.
    /// </summary>
    protected virtual void Death()
    {
        if (lastDamageTeam == Teams.Default || lastDamageTeam == NetworkManager.Team)
        {
            if (GameService.instance.timeManager.timeScale == 1)
            {
                GameObject textBonus = GameService.instance.oftenTemporaryObjectsManager.GetObject(TemporaryObjectTypes.EnemyDeathBonus);
                textBonus.GetComponent<EnemyDeathBonusText>().Init("®" + money);
                textBonus.transform.position = transform.position + new Vector3(0, 20f, -5f);
            }
            ProfileService.instance.currentLevelData.money+= (int)money;
            ProfileService.instance.currentLevelData.killed++;

            EventDispatcher.instance.FireEvent(EventTypes.AttackerDeath, this);
        }
        if (NetworkManager.BotGame && lastDamageTeam == NetworkManager.Instance.Bot.Team)
        {
            NetworkManager.Instance.Bot.Money += (int) money;
        }
        
        // Setting Lost here keeps the health setter and isDeadOnServer from calling Death again.
        state = EnemyUnitState.Lost;

        if (descriptor.troopCarrier != null)
        {           
            // Counts the passengers about to be spawned; CreateAfterDeath decrements this once per
            // unit it adds.
            GameService.instance.levelManager.waveManager.waitingUnitsAfterDeath += descriptor.troopCarrier.count;
        }

        PlayClipDeath();
        if (deathEvent != null)
            deathEvent(this);

        // Units killed through GetGodDamage play a special sound, chosen by whether the unit is a
        // FootmanUnit.
        if (!godDamage)
        {
            ExplodeSound();
        }
        else
        {
            if (this is FootmanUnit)
                GameService.instance.soundManager.PlaySound("ras_god_killsolders");
            else
                GameService.instance.soundManager.PlaySound("ras_god_technika");
        }

        // Deaths decided locally are reported to the network: opponent units in PvP, and any unit
        // when this client is coop master.
        if((team == NetworkManager.OpponentTeam && NetworkManager.MultiplayerMode && NetworkManager.IsPvP) 
            || (NetworkManager.IsMaster && NetworkManager.IsCoop))
            NetworkManager.Instance.OnOpponentUnitDeath(this);

        NetworkManager.Instance.RemoveBattleUnit(this);
    }

    private void deathAnimationCompleted(tk2dSpriteAnimator animat, tk2dSpriteAnimationClip clip)
    {
        if (descriptor.troopCarrier != null)
        {
            CreateAfterDeath();
        }

        Destroy(gameObject);
    }

    protected virtual void ExplodeSound()
    {
    }

    protected virtual void ExplodeEffect()
    {
    }

    protected virtual void PlayEngineSound()
    {
    }

    protected virtual void PlayZombieSound()
    {
    }

    public virtual void PlayAttackSound()
    {
    }

    protected virtual void HitEffect()
    {
    }

    /// <summary>
    /// Spawns troopCarrier.count passengers at the carrier's path distance, with outOfPath set so
    /// they walk back onto the spline. Each one takes its sprite and offset from the carrier's
    /// ITroopCarrier positions, keyed by the current clip's direction suffix and the index, as in
    /// "135.0". The x offset is mirrored when the carrier sprite is flipped, and y is reused as z.
    /// </summary>
    protected virtual void CreateAfterDeath()
    {
        for (int i = 0; i < descriptor.troopCarrier.count; i++)
        {
            NewWaveManager waveModel = GameService.instance.levelManager.waveManager;
            EnemyUnit _unit = EnemyUnit.CreateUnit(descriptor.troopCarrier.type);
            bool _canShoot = false;        

            waveModel.shootPeriod[descriptor.troopCarrier.type]++;
            
            // Passengers never shoot, and they share the carrier's subwave scaling and spline.
            _unit.Init(subwave, descriptor.troopCarrier.type, spline, _canShoot);

            _unit.outOfPath = true;
            _unit.distance = distance;
            string[] clipName = spriteAnimator.CurrentClip.name.Split('.');
            
            OutequipPair outequipPair = (this as ITroopCarrier).positions[clipName[clipName.Length - 1] + "." + i];
            _unit.sprite.SetSprite(outequipPair.spriteName);
            if (spriteTransform.rotation == new Quaternion(0, 1, 0, 0))
            {
                _unit.cachedTransform.position = cachedTransform.position  
                    + new Vector3(-outequipPair.pos.x, outequipPair.pos.y, outequipPair.pos.y);
            }
            else
            {
                _unit.cachedTransform.position = cachedTransform.position 
                    + new Vector3(outequipPair.pos.x, outequipPair.pos.y, outequipPair.pos.y);
            }
             
            GameService.instance.levelManager.waveManager.AddUnit(_unit);
            GameService.instance.levelManager.waveManager.waitingUnitsAfterDeath--;

            // A carrier hit by protective barrage passes that damage on to each passenger through
            // the passenger's own coroutine.
            if (afterProtectiveBarrage)
                _unit.ProtectiveBarrageDamage();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Divides incoming damage by the defense product and returns the part actually absorbed,
    /// capped at the remaining health. For example, with 20 health, 50 damage and defense 2, 25 is
    /// applied, 20 is returned, and health falls to −5, which can trigger Death.
    /// </summary>
    public float GetDamage(float _damage)
    {
        float damage = _damage/defenseCoef;
        float realDamage;

        if (health > damage)
            realDamage = damage;
        else
            realDamage = health;

        health -= damage;

        // Hit effects are skipped on the killing hit and whenever the game runs at other than
        // normal speed.
        if (health > 0 && GameService.instance.timeManager.timeScale == 1)
            HitEffect();

        return realDamage;
    }

    /// <summary>
    /// Ignores the amount and sets health to −1; the godDamage flag makes Death play the god-kill
    /// sound.
    /// </summary>
    public void GetGodDamage(float _damage)
    {
        godDamage = true;
        health = -1;
    }

    public void GetEpidemicDamage()
    {
        // The damage is ten times the unscaled base health, and GetDamage still divides it by the
        // defense product.
        GetDamage(descriptor.health*10);
        EffectController effect = GameService.instance.effectManager.GetEffect("Virus");

        if (effect != null)
        {
            effect.cachedTransform.position = cachedTransform.position + new Vector3(0, 20f, -0.1f);
            effect.PlayAndReturn();
        }
    }

    public void ProtectiveBarrageDamage()
    {
        StartCoroutine(ProtectiveBarrageDamageCoroutine());
    }

    /// <summary>
    /// Waits one frame, then marks afterProtectiveBarrage and deals ten times the base health.
    /// </summary>
    private System.Collections.IEnumerator ProtectiveBarrageDamageCoroutine()
    {
        yield return null;
        afterProtectiveBarrage = true;
        GetDamage(descriptor.health*10);
    }

    /// <summary>
    /// Keeps one slow per tower: a repeat from the same tower only resets the timer and keeps the
    /// first coefficient.
    /// </summary>
    public void Slow(BaseTower tower, float _slowCoefficient, float slowTime)
    {
        SlowDescriptor sd = speedCoefs.AsEnumerable().FirstOrDefault(a => a.tower == tower);
        if (sd == null)
        {
            speedCoefs.Add(new SlowDescriptor(tower, this, _slowCoefficient, slowTime));
        }
        else
        {
            sd.slowTimer = slowTime;
        }
    }

    /// <summary>
    /// Follows the same one-per-tower rule as Slow, for defense modifiers.
    /// </summary>
    public void Defense(BaseTower tower, float _defenseCoefficient, float defenseTime)
    {
        DefenseDescriptor dd = defenseCoefs.AsEnumerable().FirstOrDefault(a => a.tower == tower);
        if (dd == null)
        {
            defenseCoefs.Add(new DefenseDescriptor(tower, this, _defenseCoefficient, defenseTime));
        }
        else
        {
            dd.defenseTimer = defenseTime;
        }
    }
}
