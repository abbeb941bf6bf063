/*
 * Drives enemy waves on the time manager's tick. Init loads the mission's waves or a cloned random
 * infinite block, builds one spline per path and subscribes TickEventHandler. Each tick starts a
 * NewSubwaveManager for every subwave whose start time has passed and collects the units they
 * spawn into attackers. UnitDeath decides when a wave is over and calls StartNextWave, which
 * resets per-wave state and, depending on the mode, wraps into a new infinite block at a higher
 * fortification level, saves, or finishes the level. The pause flag set by the ShowPathes
 * coroutine holds ticks while the paths are drawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class NewWaveManager : MonoBehaviour
{
    public List<Wave> waves;
    public int displayedWave {get; private set;}
    private int currentWave;
    public int waveIndex { get { return currentWave; } }
    public float currentWaveTime;
    public Transform attackersParent;
    public int waitingUnitsAfterDeath;
    private int lastFrameUpdate;
    public int wavesFortificationLevel;
    public InfiniteWavesParams infWavesParams;
    public List<Wave> nextInfiniteWavesBlock;
    public int currentInfiniteBlockIndex;
    private int nextInfiniteBlockIndex;
    private MissionDescriptor missionDescriptor;

    public List<BSpline> splines = new List<BSpline>();
    public List<NewSubwaveManager> subwaveManagers = new List<NewSubwaveManager>();
    public List<EnemyUnit> attackers = new List<EnemyUnit>();
    public AttackMarkerManager attackMarkerManager;
    public Dictionary<EnemyType, int> shootPeriod = new Dictionary<EnemyType, int>();

    public float _lastUnitTime = -1f;

    /// <summary>
    /// Cached end time of the current wave's spawning, rebuilt lazily while below zero;
    /// StartNextWave resets it to -1. Each subwave contributes startTime + deltaTime * count - 1,
    /// so start 2, deltaTime 1.5 and count 4 give 2 + 6 - 1 = 7.
    /// </summary>
    public float lastUnitTime
    {
        get
        {
            if (_lastUnitTime < 0f)
            {
                foreach (SubWave wave in waves[currentWave].subWaves)
                {
                    _lastUnitTime = Mathf.Max(_lastUnitTime, wave.startTime + (wave.deltaTime * wave.count - 1f));
                }
            }
            return _lastUnitTime;
        }
    }

    public void Init(MissionDescriptor _missionDescriptor, BeetweenWavesSave beetweenWavesSave = null )
    {
        missionDescriptor = _missionDescriptor;
        waves = missionDescriptor.waves;
        // The next infinite block is drawn from the network manager's random source and cloned.
        // Tournament and PvP games swap it in at once, so waves becomes a random block and another
        // next block is drawn.
        nextInfiniteBlockIndex = NetworkManager.Instance.GetRandom().Next(missionDescriptor.infiniteWavesBlocks.Count);
        nextInfiniteWavesBlock = CloneWaves(missionDescriptor.infiniteWavesBlocks[nextInfiniteBlockIndex].waves);
        bool tournament = GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament;
        if (tournament  || NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            SetRandomWavesBlock();
            GameService.instance.screenUIController.waveAttackersBlock.Init(waves,
                                                                            beetweenWavesSave == null ? 0 : beetweenWavesSave.nextWaveIndex,
                                                                            nextInfiniteWavesBlock);
        }
        else if (beetweenWavesSave != null && beetweenWavesSave.currentLevelData.infinityWave)
        {
            // A saved infinite game resumes with the block index stored in the save.
            waves = CloneWaves(missionDescriptor.infiniteWavesBlocks[beetweenWavesSave.currentInfiniteBlockIndex].waves);
        }
        foreach (WavePath path in missionDescriptor.pathes)
        {
            // Splines are added in path order, so a subwave's pathId indexes splines directly.
            BSpline newSpline = new BSpline(path.points.ToArray());
            splines.Add(newSpline);
        }
        currentWave = beetweenWavesSave == null ? 0 : beetweenWavesSave.nextWaveIndex;
        displayedWave = beetweenWavesSave == null ? waveIndex+1 : beetweenWavesSave.displayedWaveIndex;
        wavesFortificationLevel = beetweenWavesSave == null ? 0 : beetweenWavesSave.wavesFortificationLevel;
        currentWaveTime = 0f;
        GameService.instance.timeManager.tickEvent += TickEventHandler;
        EventDispatcher.instance.FireEvent(EventTypes.NextWaveStarted);
        // Dictionary.Add throws on a duplicate key, so Init can run only once per instance; every
        // enemy type starts its shoot counter at 0.
        foreach (EnemyType enemyType in System.Enum.GetValues(typeof(EnemyType)))
            shootPeriod.Add(enemyType, 0);
        attackMarkerManager.Init();
        if (beetweenWavesSave != null && beetweenWavesSave.currentLevelData.infinityWave)
            GameService.instance.screenUIController.waveAttackersBlock.Init(waves, beetweenWavesSave.nextWaveIndex, nextInfiniteWavesBlock);
        else
            GameService.instance.screenUIController.waveAttackersBlock.Init(waveIndex);
        // Infinite-wave parameters are chosen by mode: PvP first, then tournament, else single
        // player. TickEventHandler reads them to strengthen subwaves.
        var infiniteWavesData = InfiniteWavesParamsXMLReader.Read();
        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
            infWavesParams = infiniteWavesData.pvp;
        else if (tournament)
            infWavesParams = infiniteWavesData.tournament;
        else
            infWavesParams = infiniteWavesData.singlePlayer;
    }

    /// <summary>
    /// Unsubscribes from ticks, stops every subwave from spawning and hides the remaining
    /// attackers.
    /// </summary>
    public void FinishGame()
    {
        GameService.instance.timeManager.tickEvent -= TickEventHandler;
        foreach (var subwaveManager in subwaveManagers)
        {
            subwaveManager.enableCreate = false;
        }
        foreach (var attacker in attackers)
        {
            if (attacker != null && attacker.gameObject != null)
                attacker.gameObject.SetActive(false);
        }
    }

    private void SetRandomWavesBlock()
    {
        currentInfiniteBlockIndex = nextInfiniteBlockIndex;
        waves = nextInfiniteWavesBlock;
        nextInfiniteBlockIndex = NetworkManager.Instance.GetRandom().Next(missionDescriptor.infiniteWavesBlocks.Count);
        nextInfiniteWavesBlock = CloneWaves(missionDescriptor.infiniteWavesBlocks[nextInfiniteBlockIndex].waves);
    }

    /// <summary>
    /// Builds new Wave objects holding copies of each SubWave, so the factor increases applied in
    /// TickEventHandler land on the copies rather than on the descriptor's block lists.
    /// </summary>
    private List<Wave> CloneWaves(List<Wave> oldList)
    {
        List<Wave> resultList = new List<Wave>();
        foreach (var oldWave in oldList)
        {
            Wave newWave = new Wave();
            foreach (var oldSubw in oldWave.subWaves)
            {
                newWave.subWaves.Add(new SubWave(oldSubw));
            }
            resultList.Add(newWave);
        }
        return resultList;
    }

    private void TickEventHandler(float deltaTime)
    {
        if (pause) return;
        if (currentWave >= waves.Count) return;
        // The first tick of a wave adds a tiny extra so the time is never exactly zero again,
        // starts the path display and spawns nothing. The pause flag set by ShowPathes makes later
        // ticks return until the paths are shown.
        if (currentWaveTime == 0f)
        {
            currentWaveTime += deltaTime + 0.0001f;
            StartCoroutine(ShowPathes());
            return;
        }
        currentWaveTime += deltaTime;
        if (currentWave >= 0 && currentWave < waves.Count)
        {
            // The next-wave marker appears once time passes the last spawn time minus the marker's
            // bar time, except on the last wave.
            if ((currentWaveTime > lastUnitTime - attackMarkerManager.barTime) && (currentWave < waves.Count - 1))
            {
                attackMarkerManager.IndicateNextWave();
            }
            foreach (SubWave subWave in waves[currentWave].subWaves)
            {
                var sw = subWave;
                // A subwave starts once its start time is reached and no manager holds that same
                // SubWave object. Its health factor gains healthMultiplier times the fortification
                // level. Its speed factor gains the same product for speed, capped at
                // maxSpeedMultiplier; for example 0.1 at level 3 with a cap of 0.25 adds 0.25.
                if (subwaveManagers.AsEnumerable().FirstOrDefault(a => (a.subwave == sw)) == null &&
                    sw.startTime <= currentWaveTime)
                {
                    sw.factorHealth += infWavesParams.healthMultiplier * wavesFortificationLevel;
                    sw.factorSpeedMove += Mathf.Min(infWavesParams.speedMultiplier * wavesFortificationLevel, infWavesParams.maxSpeedMultiplier);
                    subwaveManagers.Add(new NewSubwaveManager(this, sw));
                    attackMarkerManager.IndicateSubwave(sw);
                }
            }
            foreach (NewSubwaveManager subwaveManager in subwaveManagers)
            {
                EnemyUnit enemyUnit;
                subwaveManager.TickHandler(deltaTime, out enemyUnit);
                if (enemyUnit != null)
                {
                    enemyUnit.cachedTransform.parent = attackersParent;
                    attackers.Add(enemyUnit);
                    enemyUnit.deathEvent += UnitDeath;
                }
            }
        }
    }

    /// <summary>
    /// Player-created units are removed and reported but never end a wave. A wave ends only when no
    /// other attackers remain and every subwave's last spawn time has passed, that is (count - 1) *
    /// deltaTime after its start, for example 5 + 2 * 2 = 9. It also needs waitingUnitsAfterDeath
    /// at 0 and every subwave manager finished.
    /// </summary>
    private void UnitDeath(EnemyUnit unit)
    {
        EventDispatcher.instance.FireEvent(EventTypes.AttackerRemove, unit);
        attackers.Remove(unit);
        if (unit.createByPlayer)
            return;
        unit.deathEvent -= UnitDeath;
        if (attackers.Where(a => !a.createByPlayer).ToList().Count != 0) return;
        foreach (SubWave subWave in waves[currentWave].subWaves)
        {
            if (subWave.startTime + (subWave.count - 1) * subWave.deltaTime > currentWaveTime) return;
        }
        bool allCreated = true;
        if (waitingUnitsAfterDeath == 0)
        {
            foreach (NewSubwaveManager subwaveManager in subwaveManagers)
            {
                if (!subwaveManager.allCreated)
                {
                    allCreated = false;
                    break;
                }
            }
            if (allCreated)
            {
                StartNextWave();
            }
        }
    }

    /// <summary>
    /// Units spawned outside the subwave managers join attackers with the same death handling.
    /// </summary>
    public void AddUnit(EnemyUnit unit)
    {
        unit.deathEvent += UnitDeath;
        attackers.Add(unit);
    }

    /// <summary>
    /// Advances both counters and clears per-wave state. PvP wraps first: past the last wave it
    /// returns to wave 0 of a new random block with fortification raised by one. Tournament and
    /// infinity games wrap the same way on reaching the end. Infinity games then save and fire the
    /// event, and a regular level past its last wave finishes. Any other case saves only in local
    /// games before firing NextWaveStarted.
    /// </summary>
    private void StartNextWave()
    {
        attackMarkerManager.HideAll();
        ++currentWave;
        ++displayedWave;
        //display wave
        _lastUnitTime = -1f;
        currentWaveTime = 0f;
        subwaveManagers.Clear();

        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP && currentWave >= waves.Count)
        {
            currentWave = 0;
            ++wavesFortificationLevel;
            SetRandomWavesBlock();
        }

        bool tournament = GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament;
        if (tournament)
        {
            EventsService.Instance.LogEvent("tournament_repair_money", new Dictionary<string, object>
            {
                {"wave", waveIndex.ToString()},
                {"money", ProfileService.instance.currentLevelData.repairMoney.ToString()}
            });
            if (currentWave == waves.Count)
            {
                currentWave = 0;
                ++wavesFortificationLevel;
                SetRandomWavesBlock();
                GameService.instance.screenUIController.waveAttackersBlock.Init(waves, 0, nextInfiniteWavesBlock);
            }
        }
        

        if (ProfileService.instance.currentLevelData.infinityWave)
        {
            if (currentWave == waves.Count)
            {
                currentWave = 0;
                ++wavesFortificationLevel;
                SetRandomWavesBlock();
                GameService.instance.screenUIController.waveAttackersBlock.Init(waves, 0, nextInfiniteWavesBlock);
            }
            ProfileService.instance.beetweenWavesData.Init();
            SaveLoader.Save();
            EventDispatcher.instance.FireEvent(EventTypes.NextWaveStarted);
        }
        else if (currentWave >= waves.Count && !tournament)
        {
            GameService.instance.mainWorkflow.FinishLevel();
        }
        else
        {
            if (!NetworkManager.NetworkGame && !NetworkManager.BotGame)
            {
                ProfileService.instance.beetweenWavesData.Init();
                SaveLoader.Save();
            }
            EventDispatcher.instance.FireEvent(EventTypes.NextWaveStarted);
        }
    }

    private bool pause;

    /// <summary>
    /// Draws each distinct path of the current wave once, in first-use order. It waits while the
    /// time scale is zero, then places a pooled path point every frame, advancing 1000 units per
    /// second of frame time along the spline until it ends, with half a second between paths.
    /// </summary>
    private System.Collections.IEnumerator ShowPathes()
    {
        pause = true;
        var pathes = new List<int>();
        foreach (var sw in waves[currentWave].subWaves)
        {
            if (!pathes.Contains(sw.pathId))
                pathes.Add(sw.pathId);
        }
        foreach (var pathId in pathes)
        {
             while (Time.timeScale == 0)
                yield return null;
            var speed = 1000f;
            var dist = 0f;
            var end = false;
            while (!end)
            {
                dist += Time.deltaTime*speed;
                Vector3 v3 = splines[pathId].GetPointByDistance(dist, out end);
                var go = GameService.instance.oftenTemporaryObjectsManager.GetObject(TemporaryObjectTypes.PathPoint);
                var pp = go.GetComponent<PathPoint>();
                pp.Init();
                pp.cachedTransform.position = v3 + new Vector3(0f, 0f, -0.5f);
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
        }
        pause = false;
    }

    /// <summary>
    /// StartNextWave clears the managers, so unfinished ones are kept and re-added to go on
    /// spawning their remaining units in the new wave.
    /// </summary>
    public void StartNextWaveFromAttackMarker()
    {
        var oldList = subwaveManagers.Where(a => !a.allCreated).ToList();
        StartNextWave();
        subwaveManagers.AddRange(oldList);
    }

    /// <summary>
    /// Sets the index to the mission's last wave so the increment in StartNextWave moves past it;
    /// with 10 mission waves, currentWave 9 and displayedWave 10 become 10 and 11.
    /// </summary>
    public void StartInfinityWave()
    {
        currentWave = missionDescriptor.waves.Count - 1;
        displayedWave = currentWave+1;
        StartNextWave();
    }

    /// <summary>
    /// Returns three flags indexed by enemy group, true for each group present in the next wave's
    /// subwaves, and all false on the last wave.
    /// </summary>
    public bool[] GetNextAttackersTypes()
    {
        bool[] typesArray = new bool[3] {false, false, false};
        if (currentWave >= waves.Count - 1)
            return typesArray;
        foreach (SubWave subWave in waves[currentWave + 1].subWaves)
        {
            EnemyGroups attackerGroup = EnemyUnitDescriptor.GetEnemyGroup(subWave.type);
            typesArray[(int)attackerGroup] = true;
        }
        return typesArray;
    }

    public void UpdateSorting()
    {
        // Sorts at most once per frame, smallest remaining distance first.
        if (Time.frameCount != lastFrameUpdate)
        {
            lastFrameUpdate = Time.frameCount;
            attackers.Sort(delegate(EnemyUnit a, EnemyUnit b) { return a.RemainingDistance().CompareTo(b.RemainingDistance()); });
        }
    }

    #region Cheats
    public void StartNextWaveCheat()
    {
        subwaveManagers.Clear();
        StartNextWave();
    }

    /// <summary>
    /// Steps both counters back so StartNextWave replays the same wave; clearing the managers first
    /// means none are carried over.
    /// </summary>
    public void RestartWaveCheat()
    {
        subwaveManagers.Clear();
        --currentWave;
        --displayedWave;
        StartNextWave();
    }
    #endregion
}
