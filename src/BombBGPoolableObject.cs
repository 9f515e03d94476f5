/*
 * Pooled cell overlay that exposes an AlphaAnimation; its spawn and despawn hooks do nothing.
 */
using UnityEngine;

public class BombBGPoolableObject : PoolableObject
{
	public AlphaAnimation alphaAnimation;

	public override void OnSpawn(bool isFirstTime)
	{
	}
	
	public override void OnDespawn()
	{
	}
}
