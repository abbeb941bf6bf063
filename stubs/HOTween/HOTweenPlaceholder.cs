// Stand-in for HOTween (Holoville.HOTween, the tweening library): the game imports the namespace and uses nothing from it, so it holds just this placeholder.
namespace Holoville.HOTween
{
	// Placeholder: a namespace exists only with a type in it.
	internal class HOTweenPlaceholder
	{
	}
}
