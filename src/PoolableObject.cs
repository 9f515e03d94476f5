using System;
using UnityEngine;

/// <summary>
/// An object ObjectManager hands out and takes back. Subclasses show, hide and reset themselves in
/// OnSpawn and OnDespawn; the pool leaves activation to them.
/// </summary>
public class PoolableObject : CachedMonoBehaviour
{
	// Set by the pool that made this object.
	[NonSerialized]
	internal ObjectPool originPool;
	[NonSerialized]
	internal bool isSpawned;
	[NonSerialized]
	internal bool wasSpawnedBefore;

	/// <summary>
	/// isFirstTime is true on the first spawn of a newly made object, false when it is reused.
	/// </summary>
	public virtual void OnSpawn(bool isFirstTime)
	{
	}

	public virtual void OnDespawn()
	{
	}

	/// <summary>
	/// The T component of this pooled object, added when it has none.
	/// </summary>
	public T ForceGet<T>() where T : Component
	{
		T component = this as T;
		if (component == null)
		{
			component = GetComponent<T>();
		}
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}
}
