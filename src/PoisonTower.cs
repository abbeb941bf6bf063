/// <summary>
/// A tower type that adds nothing and runs BaseTower's behaviour unchanged.
/// </summary>
internal class PoisonTower : BaseTower
{
}
