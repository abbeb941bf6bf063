// Stand-in for 2D Toolkit's tk2dBaseSprite: a sprite keeps its sprite (by name and id), its collection, colour and scale; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// The collection SetSprite was last given (none at first).
	protected tk2dSpriteCollectionData collectionInst;
	[SerializeField]
	protected Color _color = Color.white;
	[SerializeField]
	protected Vector3 _scale = new Vector3(1f, 1f, 1f);
	[SerializeField]
	protected int _spriteId = 0;

	public tk2dSpriteCollectionData Collection
	{
		get { return collectionInst; }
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

	public int spriteId
	{
		get { return _spriteId; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return tk2dSpriteCollectionData.GetDefinition(_spriteId); }
	}

	// The sprite as the inspector names it (a prefab file sets it with "spriteName = name").
	public string spriteName
	{
		set { SetSprite(value); }
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		_spriteId = tk2dSpriteCollectionData.GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collectionInst = newCollection;
		_spriteId = newSpriteId;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collectionInst = newCollection;
		_spriteId = tk2dSpriteCollectionData.GetSpriteIdByName(spriteName);
	}

	// The sprite's box before trimming, in local space, scaled.
	public Bounds GetUntrimmedBounds()
	{
		Vector3[] data = CurrentSprite.untrimmedBoundsData;
		return new Bounds(Vector3.Scale(data[0], _scale), Vector3.Scale(data[1], _scale));
	}

	// Builds the mesh in 2D Toolkit; there is no mesh to build here.
	public virtual void Build()
	{
	}
}
