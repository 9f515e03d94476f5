using UnityEngine;

/// <summary>
/// Singleton manager: the first instance to wake registers itself; a later duplicate marks itself
/// invalid and destroys its GameObject. Subclasses that need Awake or OnDestroy override them and
/// call the base.
/// </summary>
public class Manager<T> : Manager where T : Manager
{
	protected static T _cachedInstance;

	/// <summary>
	/// Null until the instance has woken (and again after it is destroyed).
	/// </summary>
	public static T GetInstance()
	{
		return _cachedInstance;
	}

	public static U GetCastedInstance<U>() where U : T
	{
		return _cachedInstance as U;
	}

	protected virtual void Awake()
	{
		// Compared as a UnityEngine.Object, so an instance destroyed with its scene counts as gone.
		Object registered = _cachedInstance;

		if(registered == null)
		{
			_cachedInstance = this as T;

			if(_mustPersistSceneChange)
			{
				// Unity keeps only root objects across loads, so the whole holder is kept.
				Transform root = CachedGameObject.transform;

				while(root.parent != null)
				{
					root = root.parent;
				}

				DontDestroyOnLoad(root.gameObject);
			}

			if(_mustAutoStart)
			{
				StartManager();
			}
		}
		else if(registered != this)
		{
			if(_mustShowDebugInfo)
			{
				Debug.Log("Duplicate manager [" + typeof(T).Name + "] on [" + name + "] removed");
			}

			isThisManagerValid = false;
			Destroy(CachedGameObject);
		}
	}

	protected virtual void OnDestroy()
	{
		// Lets a scene loaded again (or the next test) register a fresh instance.
		if((object)_cachedInstance == (object)this)
		{
			_cachedInstance = null;
		}
	}
}
