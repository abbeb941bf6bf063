/// <summary>
/// What the shop's detail panel shows: a tower upgrade (UpgradeDescriptor) or a supply
/// (BonusDescriptor); the panel keeps either under this type and casts it back.
/// </summary>
public interface IShopDescriptor
{
}
