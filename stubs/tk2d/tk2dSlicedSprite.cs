// Stand-in for 2D Toolkit's tk2dSlicedSprite: a sprite stretched to dimensions with fixed borders; subclasses build its mesh from the mesh arrays.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public float borderTop;
	public float borderBottom;
	public float borderLeft;
	public float borderRight;
	[SerializeField]
	private Vector2 _dimensions;

	protected Vector2[] meshUvs;
	protected Vector3[] meshVertices;
	protected Color32[] meshColors;
	protected Vector3[] meshNormals;
	protected Vector4[] meshTangents;
	protected int[] meshIndices;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
