/// <summary>
/// Base of the shop's buyable icons (tower upgrades, bonus levels): Init shows the element's state
/// from the profile, ReInit refreshes it after a purchase, Click selects it.
/// </summary>
internal class ShopBuyElement : BaseBehaviour
{
	// The tab the element is in.
	public ShopTab tab;

	public tk2dSprite icon;

	public virtual void Init()
	{
	}

	public virtual void ReInit()
	{
	}

	public virtual void Click()
	{
	}
}
