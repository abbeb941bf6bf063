// Stand-in for 2D Toolkit's tk2dUIBaseItemControl: the base of its UI controls.
using UnityEngine;

public class tk2dUIBaseItemControl : MonoBehaviour
{
}
