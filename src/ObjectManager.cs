using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools by id. Pools are registered once (GameManager does it with its inspector list) and last
/// across scenes; objects destroyed with a scene are skipped and replaced by new clones.
/// </summary>
public static class ObjectManager
{
	private static Dictionary<string, ObjectPool> _pools = new Dictionary<string, ObjectPool>();

	/// <summary>
	/// Registers the pool and makes its first clones. A pool with the same id is replaced unless it
	/// is the same entry (re-registering it only tops up its clones).
	/// </summary>
	public static void AddPool(ObjectPool pool)
	{
		if (pool == null || string.IsNullOrEmpty(pool.poolId))
		{
			Debug.LogWarning("ObjectManager: pool without id not added.");
			return;
		}

		ObjectPool current;
		if (_pools.TryGetValue(pool.poolId, out current) && current != pool)
		{
			// Objects still out stay with the old entry; Despawn returns them there.
			Debug.Log("ObjectManager: pool [" + pool.poolId + "] replaced.");
		}
		_pools[pool.poolId] = pool;
		pool.Preload();
	}

	public static ObjectPool GetPool(string poolId)
	{
		ObjectPool pool = null;
		if (poolId == null || !_pools.TryGetValue(poolId, out pool))
		{
			Debug.LogWarning("ObjectManager: no pool [" + poolId + "].");
		}
		return pool;
	}

	/// <summary>
	/// Spawns where the object is (callers place it). Null when nothing is free.
	/// </summary>
	public static PoolableObject Spawn(string poolId)
	{
		ObjectPool pool = GetPool(poolId);
		if (pool == null)
		{
			return null;
		}
		return pool.Spawn(Vector3.zero, Quaternion.identity, null, false);
	}

	/// <summary>
	/// Spawns under parent at the local position and rotation. Null when nothing is free.
	/// </summary>
	public static PoolableObject Spawn(string poolId, Vector3 position, Quaternion rotation, Transform parent)
	{
		ObjectPool pool = GetPool(poolId);
		if (pool == null)
		{
			return null;
		}
		return pool.Spawn(position, rotation, parent, true);
	}

	/// <summary>
	/// Spawn typed as T; null (and nothing left spawned) when the object is not a T.
	/// </summary>
	public static T SpawnLike<T>(string poolId, Vector3 position, Quaternion rotation, Transform parent) where T : PoolableObject
	{
		PoolableObject obj = Spawn(poolId, position, rotation, parent);
		if (obj == null)
		{
			return null;
		}
		T typed = obj as T;
		if (typed == null)
		{
			Debug.LogWarning("ObjectManager: pool [" + poolId + "] does not hold " + typeof(T).Name + ".");
			Despawn(obj);
		}
		return typed;
	}

	public static void Despawn(PoolableObject obj)
	{
		if (obj == null)
		{
			return;
		}
		if (obj.originPool == null)
		{
			Debug.LogWarning("ObjectManager: " + obj.name + " was not spawned by a pool.");
			return;
		}
		obj.originPool.Despawn(obj);
	}

	public static void DespawnAllObjectsFromPool(string poolId)
	{
		ObjectPool pool = GetPool(poolId);
		if (pool != null)
		{
			pool.DespawnAll();
		}
	}
}
