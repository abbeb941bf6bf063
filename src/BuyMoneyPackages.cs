/// <summary>
/// Level-money packages of the bank.
/// </summary>
public enum BuyMoneyPackages
{
	MoneyPackage1,
	MoneyPackage2,
	MoneyPackage3
}
