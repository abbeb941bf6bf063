/// <summary>
/// Pooled short-lived objects of OftenTemporaryObjectsManager, each with its prefab.
/// </summary>
public enum TemporaryObjectTypes
{
	TowerBullet,
	Steps,
	EnemyDeathBonus,
	PathPoint
}
