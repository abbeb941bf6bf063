/// <summary>
/// Special purchase offers: the extra percentage they give (30, 50, 80 or 100).
/// </summary>
public enum SpecialOfferTypes
{
	Bonus30,
	Bonus50,
	Bonus80,
	Bonus100
}
