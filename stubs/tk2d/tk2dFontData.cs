// Stand-in for 2D Toolkit's tk2dFontData: a bitmap font (the art is not here).
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}
