// Stand-in for Unity's Standard Assets script CombineChildren: merges its children's meshes into one for drawing; nothing is drawn here, so Combine changes nothing visible.
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
	public void Combine()
	{
	}
}
