/// <summary>
/// Lives packages of the bank; None (the default) marks a bank button that sells money instead.
/// </summary>
public enum BuyLivesPackages
{
	None,
	LivesPackage1,
	LivesPackage2,
	LivesPackage3
}
