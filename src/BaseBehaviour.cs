using UnityEngine;

/// <summary>
/// Base of the game's components: keeps the often used engine parts, each cached on first use.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
	private Transform _cachedTransform;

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
}
