// Stand-in for the maker's IWUtils namespace: its types are global, the game only imports the namespace, so it holds just this placeholder.
namespace IWUtils
{
	// Placeholder: a namespace exists only with a type in it.
	internal class IWUtilsPlaceholder
	{
	}
}
