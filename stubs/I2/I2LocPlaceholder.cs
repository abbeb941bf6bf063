// Stand-in for I2 Localization (I2.Loc): the game imports the namespace and uses nothing from it, so it holds just this placeholder.
namespace I2.Loc
{
	// Placeholder: a namespace exists only with a type in it.
	internal class I2LocPlaceholder
	{
	}
}
