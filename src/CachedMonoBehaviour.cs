using UnityEngine;

/// <summary>
/// MonoBehaviour that keeps its GameObject and RectTransform after the first lookup.
/// </summary>
public class CachedMonoBehaviour : MonoBehaviour
{
	// Not serialized, so a clone made by Instantiate looks its own objects up again.
	[System.NonSerialized]
	private GameObject _cachedGameObject;
	[System.NonSerialized]
	private RectTransform _cachedRectTransform;

	public GameObject CachedGameObject
	{
		get
		{
			if(_cachedGameObject == null)
			{
				_cachedGameObject = gameObject;
			}

			return _cachedGameObject;
		}
	}

	/// <summary>
	/// Null when the object's transform is a plain Transform (not a UI element).
	/// </summary>
	public RectTransform CachedRectTransform
	{
		get
		{
			if(_cachedRectTransform == null)
			{
				_cachedRectTransform = transform as RectTransform;
			}

			return _cachedRectTransform;
		}
	}
}
