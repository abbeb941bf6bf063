/// <summary>
/// How a tower cannon shoots: single bullets or a continuous flow (flamethrower).
/// </summary>
public enum BulletType
{
	Bullet,
	Flow
}
