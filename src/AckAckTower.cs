/// <summary>
/// Tower that fires through the base shot and then picks its sound by time scale: above normal
/// speed it calls PlaySoundOr with both sound names.
/// </summary>
class AckAckTower : BaseTower
{
    // Constructors
    public AckAckTower()
    {
    }

    // Methods
    protected override void Shoot(EnemyUnit eu, float distance)
    {
        base.Shoot(eu, distance);

		if (GameService.instance.timeManager.timeScale > 1f)
		{
            GameService.instance.soundManager.PlaySoundOr("fire_tower_d_fast", "fire_tower_d");
		}
		else
		{
        	GameService.instance.soundManager.PlaySound("fire_tower_d");
		}
    }
}
