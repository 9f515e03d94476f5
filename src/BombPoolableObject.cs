/*
 * Pooled wrapper for an ExplodeAnimation that activates its GameObject on spawn and deactivates it
 * on despawn.
 */
using UnityEngine;

public class BombPoolableObject : PoolableObject
{
	public ExplodeAnimation explodeAnimation;

	public override void OnSpawn(bool isFirstTime)
	{
		this.gameObject.SetActive(true);
	}
	
	public override void OnDespawn()
	{
		this.gameObject.SetActive(false);
	}
}
