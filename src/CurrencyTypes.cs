/// <summary>
/// Currencies a free-currency button pays: Gold, Silver and Lives.
/// </summary>
public enum CurrencyTypes
{
	Gold,
	Silver,
	Lives
}
