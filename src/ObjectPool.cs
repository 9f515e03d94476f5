using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool as the inspector sets it: its id, the prefab it clones and how many clones it makes
/// when registered. The pool's objects are kept here at run time; ObjectManager hands them out.
/// </summary>
[Serializable]
public class ObjectPool
{
	public string poolId;
	public GameObject prefab;
	// Clones made when the pool is registered.
	public int amount = 0;
	// When no clone is free: true makes a new one, false gives null.
	public bool canGrow = true;

	[NonSerialized]
	private List<PoolableObject> _allObjects;
	[NonSerialized]
	private List<PoolableObject> _freeObjects;

	public ObjectPool()
	{
	}

	public ObjectPool(string id, GameObject poolPrefab, int startAmount, bool grows = true)
	{
		poolId = id;
		prefab = poolPrefab;
		amount = startAmount;
		canGrow = grows;
	}

	public void Preload()
	{
		RemoveDestroyed();
		while (_allObjects.Count < amount)
		{
			PoolableObject obj = MakeObject();
			if (obj == null)
			{
				return;
			}
			obj.OnDespawn();
			_freeObjects.Add(obj);
		}
	}

	/// <summary>
	/// A despawned clone is handed out before a new one is made. Null when none is free and the
	/// pool cannot grow (or its prefab is gone).
	/// </summary>
	public PoolableObject Spawn(Vector3 position, Quaternion rotation, Transform parent, bool placeIt)
	{
		RemoveDestroyed();
		PoolableObject obj = null;
		if (_freeObjects.Count > 0)
		{
			obj = _freeObjects[0];
			_freeObjects.RemoveAt(0);
		}
		else if (canGrow || _allObjects.Count < amount)
		{
			obj = MakeObject();
		}

		if (obj == null)
		{
			return null;
		}

		if (placeIt)
		{
			obj.transform.SetParent(parent, false);
			obj.transform.localPosition = position;
			obj.transform.localRotation = rotation;
		}

		obj.isSpawned = true;
		bool firstTime = !obj.wasSpawnedBefore;
		obj.wasSpawnedBefore = true;
		obj.OnSpawn(firstTime);
		return obj;
	}

	public void Despawn(PoolableObject obj)
	{
		RemoveDestroyed();
		if (obj == null || !obj.isSpawned)
		{
			return;
		}
		obj.isSpawned = false;
		obj.OnDespawn();
		if (!_freeObjects.Contains(obj) && _allObjects.Contains(obj))
		{
			_freeObjects.Add(obj);
		}
	}

	public void DespawnAll()
	{
		RemoveDestroyed();
		// Copied, as OnDespawn may despawn other objects of this pool.
		List<PoolableObject> objects = new List<PoolableObject>(_allObjects);
		for (int i = 0; i < objects.Count; ++i)
		{
			Despawn(objects[i]);
		}
	}

	private PoolableObject MakeObject()
	{
		if (prefab == null)
		{
			Debug.LogWarning("ObjectPool[" + poolId + "] has no prefab.");
			return null;
		}

		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name + "_" + _allObjects.Count;
		PoolableObject obj = go.GetComponent<PoolableObject>();
		if (obj == null)
		{
			obj = go.AddComponent<PoolableObject>();
		}
		obj.originPool = this;
		_allObjects.Add(obj);
		return obj;
	}

	// Objects destroyed with their scene (or their parent) are dropped, never handed out. The lists
	// are made here, as the inspector (or a clone) may leave them unset.
	private void RemoveDestroyed()
	{
		if (_allObjects == null)
		{
			_allObjects = new List<PoolableObject>();
			_freeObjects = new List<PoolableObject>();
		}
		for (int i = _allObjects.Count - 1; i >= 0; --i)
		{
			if (_allObjects[i] == null)
			{
				_allObjects.RemoveAt(i);
			}
		}
		for (int i = _freeObjects.Count - 1; i >= 0; --i)
		{
			if (_freeObjects[i] == null)
			{
				_freeObjects.RemoveAt(i);
			}
		}
	}
}
