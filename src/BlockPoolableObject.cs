/*
 * Pooled block objects stay deactivated both when spawned from and returned to the pool.
 */
using UnityEngine;

public class BlockPoolableObject : PoolableObject {


	public override void OnSpawn (bool isFirstTime)
	{
		gameObject.SetActive (false);
	}


	public override void OnDespawn ()
	{
		gameObject.SetActive (false);
	}
}
