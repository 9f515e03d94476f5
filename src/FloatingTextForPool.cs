/*
 * Subscribes the pool's releaseText to OnEnded, so the text is handed back to its pool when it
 * ends.
 */
using UnityEngine;

public class FloatingTextForPool : FloatingTextBase {

	protected FloatingTextPool pool;


	public void setPool(FloatingTextPool _pool) {
		pool = _pool;
		OnEnded += pool.releaseText;
	}

}
