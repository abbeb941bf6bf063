// Stand-in for the maker's IWUtilsBridge library's IWIAPProduct: a store product as the store describes it (id, title, localised price text, description, currency).
public class IWIAPProduct
{
	public string productId;
	public string title;
	public string price;
	public string description;
	public string currencyCode;

	public IWIAPProduct(string productId, string title, string price, string description, string currencyCode)
	{
		this.productId = productId;
		this.title = title;
		this.price = price;
		this.description = description;
		this.currencyCode = currencyCode;
	}

	// The game logs each product it gets from the store.
	public override string ToString()
	{
		return productId + " '" + title + "' " + currencyCode + " " + price;
	}
}
