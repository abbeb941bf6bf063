/// <summary>
/// A tower that shoots through the base and plays its descriptor's shoot sound.
/// </summary>
internal class RiflemanTower : BaseTower
{
	protected override void Shoot(EnemyUnit eu, float distance)
	{
		base.Shoot(eu, distance);
		GameService.instance.soundManager.PlaySound(this.descriptor.shootSound);
	}
}
