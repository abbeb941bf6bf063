// Stand-in for 2D Toolkit's tk2dTextMesh: a text label; it keeps its text (what the player reads), font, colour and scale, and Commit draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField]
	private string _text = "";
	// Not serialised here: the font is whatever was last assigned (none at first).
	private tk2dFontData _font;
	[SerializeField]
	private Color _color = Color.white;
	[SerializeField]
	private Vector3 _scale = new Vector3(1f, 1f, 1f);
	[SerializeField]
	private int _wordWrapWidth = 0;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public tk2dFontData font
	{
		get { return _font; }
		set { _font = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int wordWrapWidth
	{
		get { return _wordWrapWidth; }
		set { _wordWrapWidth = value; }
	}

	// Rebuilds the mesh in 2D Toolkit; there is no mesh here.
	public void Commit()
	{
	}
}
