using UnityEngine;

/// <summary>
/// Base of the game's components: keeps the often used engine parts, each cached on first use.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
	private Transform _cachedTransform;
	private GameObject _cachedGameObject;
	private Collider _cachedCollider;

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public GameObject cachedGameObject
	{
		get
		{
			if (_cachedGameObject == null)
			{
				_cachedGameObject = gameObject;
			}
			return _cachedGameObject;
		}
	}

	/// <summary>
	/// The collider on this object (callers that need its size cast it to BoxCollider).
	/// </summary>
	public Collider cachedCollider
	{
		get
		{
			if (_cachedCollider == null)
			{
				_cachedCollider = collider;
			}
			return _cachedCollider;
		}
	}
}
