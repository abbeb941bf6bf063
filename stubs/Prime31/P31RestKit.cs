// Stand-in for Prime31's P31RestKit namespace (its REST helpers): the game only imports it, so it holds just this placeholder.
namespace P31RestKit
{
	// Placeholder: a namespace exists only with a type in it.
	internal class P31RestKitPlaceholder
	{
	}
}
