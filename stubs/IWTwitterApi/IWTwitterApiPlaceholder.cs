// Stand-in for the maker's IWTwitterApi namespace: its types are global, the game only imports the namespace, so it holds just this placeholder.
namespace IWTwitterApi
{
	// Placeholder: a namespace exists only with a type in it.
	internal class IWTwitterApiPlaceholder
	{
	}
}
