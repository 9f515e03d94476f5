/*
 * Holds one bomb's countdown and explosion state. createBombOnCell arms the bomb and loads
 * currentCount from countDown. advanceCountDown decrements it, and at zero activateBomb clears the
 * active flag, sets isBombExploding and invokes OnCountDownReached. isBombExploding stays true
 * until other code clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BombPower : MonoBehaviour
{
	public int countDown;

	public float textScale;

	public FloatingTextPool counterTextPool;

	public Cell cell;

	public System.Action<BombPower> OnCountDownReached;

	[HideInInspector]
	public bool isBombActive;
	[HideInInspector]
	public CellsManager cellManager;

	public bool isBombExploding = false;
	
	[HideInInspector]
	public int currentCount;

	protected float bombScale;
	[HideInInspector]
	public FloatingTextBase currentText;

	[HideInInspector]
	public List<Cell> neighborCells;

	public void createBombOnCell(SpriteRenderer spriteToReplace, float sizeOnScreen, float scalePercent)
	{		
		isBombActive = true;
		currentCount = countDown;
	}

	public void advanceCountDown()
	{
		currentCount--;
		// Triggers only on exactly zero; with countDown 3, the third call explodes the bomb.
		if(currentCount == 0)
		{
			activateBomb();
		}
	}

	public void activateBomb()
	{
		isBombActive = false;
		isBombExploding = true;
		
		resetAnimation();

		// The null check covers a bomb with no subscribers.
		if(OnCountDownReached != null)
		{
			OnCountDownReached(this);
		}
	}

	public void setNeighbors()
	{
		neighborCells = cellManager.get8NeighborsOfCell(cell);
	}

	public void resetAnimation()
	{
	}
}
