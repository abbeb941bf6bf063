// Stand-in for UnityEngine's Animation: a legacy animation player; the game only holds a reference to one.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
	}
}
