/// <summary>
/// Store packages. The stars packages come first: from CrystallsPackage1 on a package pays crystals.
/// </summary>
public enum PurchasePackages
{
	StarsPackage1,
	StarsPackage2,
	StarsPackage3,
	StarsPackage4,
	StarsPackage5,
	StarsPackage6,
	CrystallsPackage1,
	CrystallsPackage2,
	CrystallsPackage3,
	CrystallsPackage4,
	BeginnerPack
}
