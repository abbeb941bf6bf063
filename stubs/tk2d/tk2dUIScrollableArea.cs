// Stand-in for 2D Toolkit's tk2dUIScrollableArea: a scrolling area; it keeps the length of its content.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength { get; set; }
}
