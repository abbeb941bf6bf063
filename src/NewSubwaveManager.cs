/// <summary>
/// Spawns the units of one subwave for the wave manager. TickHandler adds tick time and, when the
/// total exceeds the subwave's deltaTime, creates a unit and resets the counter, stopping once
/// count units exist. Starting the counter at deltaTime makes the first unit appear on the first
/// tick with positive time.
/// </summary>
internal class NewSubwaveManager {
    public SubWave subwave;
    private int createdUnits;
    private float timeCounter;
    private NewWaveManager waveManager;
    public bool enableCreate = true;

    public NewSubwaveManager(NewWaveManager _waveManager, SubWave _subwave)
    {
        subwave = _subwave;
        waveManager = _waveManager;
        timeCounter = _subwave.deltaTime;
    }

    public bool allCreated { get { return !enableCreate; } }

    public void TickHandler(float deltaTime, out EnemyUnit enemyUnit)
    {
        enemyUnit = null;
        if (enableCreate)
        {
            timeCounter += deltaTime;
            if (timeCounter > subwave.deltaTime)
            {
                enemyUnit = CreateUnit();
                timeCounter = 0f;
                ++createdUnits;
                if (createdUnits >= subwave.count)
                {
                    enableCreate = false;
                }
            }
        }
    }

    private EnemyUnit CreateUnit()
    {
        EnemyUnit enemyUnit = EnemyUnit.CreateUnit(subwave.type, false);
        var descriptor = GameService.instance.enemyUnitDescriptorCollection.GetDescriptor(subwave.type);
        int shootPeriod = (int) descriptor.shootPeriod;
        // The per-type counter lives on the wave manager, so it runs across subwaves; with
        // shootPeriod 3, only the 1st, 4th and 7th unit of a type can shoot.
        var canShoot = waveManager.shootPeriod[subwave.type]%shootPeriod == 0;
        waveManager.shootPeriod[subwave.type]++;
        enemyUnit.Init(subwave, subwave.type, waveManager.splines[subwave.pathId], canShoot);
        return enemyUnit;
    }
}
