/*
 * Timed speed and defense modifiers that a tower places on an EnemyUnit. Each one counts down in
 * scaled game time and removes itself from its unit's list once the timer goes negative. This is
 * why EnemyUnit.Update walks those lists backwards.
 */
using UnityEngine;

/// <summary>
/// Данные о замедлении, наложенном на юнита
/// </summary>
public class SlowDescriptor
{
    public BaseTower tower;
    public EnemyUnit unit;

    public float slowCoef;
    public float slowTimer;

    public SlowDescriptor(BaseTower _tower, EnemyUnit _unit, float _slowCoef, float _slowTimer)
    {
        tower = _tower;
        unit = _unit;
        slowCoef = _slowCoef;
        slowTimer = _slowTimer;
    }

    public void Update()
    {
        // Counting in game time means fast-forward shortens the slow in real seconds.
        slowTimer -= Time.deltaTime*GameService.instance.timeManager.timeScale;
        if (slowTimer < 0)
        {
            unit.speedCoefs.Remove(this);
        }
    }
}

/// <summary>
/// Defense counterpart: while present, its coefficient divides the damage the unit takes.
/// </summary>
public class DefenseDescriptor
{
    public BaseTower tower;
    public EnemyUnit unit;

    public float defenseCoef;
    public float defenseTimer;

    public DefenseDescriptor(BaseTower _tower, EnemyUnit _unit, float _defenseCoef, float _defenseTimer)
    {
        tower = _tower;
        unit = _unit;
        defenseCoef = _defenseCoef;
        defenseTimer = _defenseTimer;
    }

    public void Update()
    {
        defenseTimer -= Time.deltaTime * GameService.instance.timeManager.timeScale;
        if (defenseTimer < 0)
        {
            unit.defenseCoefs.Remove(this);
        }
    }
}
