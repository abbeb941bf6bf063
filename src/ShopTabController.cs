/// <summary>
/// Base hooks for per-tab logic; the shop calls these when a tab is set up, refreshed, shown or
/// hidden.
/// </summary>
public class ShopTabController : BaseBehaviour
{
	public virtual void Init()
    {
	}

	public virtual void Reinit()
    {
	}

    /// <summary>
    /// Виликається при відкритии таба. Оверайд попазкі
    /// </summary>
	public virtual void OnShow()
    {
	}

    /// <summary>
    /// Виликається при закритии таба. Оверайд попазкі
    /// </summary>
	public virtual void OnHide()
    {
	}
}
