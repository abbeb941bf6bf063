// Stand-in for the maker's IWUtilsBridge namespace: its types are global, the game only imports the namespace, so it holds just this placeholder.
namespace IWUtilsBridge
{
	// Placeholder: a namespace exists only with a type in it.
	internal class IWUtilsBridgePlaceholder
	{
	}
}
