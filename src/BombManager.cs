/*
 * Registers the board's bombs, configures them and wires them to BombAnimation. addBomb gives each
 * bomb the shared countdown and cells manager and computes its neighbors. The createBombAt
 * overloads arm a bomb, register it with BombAnimation, compute the explosion scale and subscribe
 * runExplodeAnimation, so reaching zero starts the explosion. advanceBombsCounter ticks only
 * active bombs. The exploding checks and resetAnimation read or clear state across all bombs.
 */
using System.Collections.Generic;

using UnityEngine;

public class BombManager : MonoBehaviour
{
	public Match3Manager match3Manager;
	public CellsManager cellManager;
	public BombAnimation bombAnimation;

	public int matchLengthRequired;
	public int countDown;

	protected List<BombPower> allBombs = new List<BombPower>();
	
	public void addBomb(BombPower bomb)
	{
		allBombs.Add(bomb);
		allBombs[allBombs.Count -1].countDown = countDown;
		allBombs[allBombs.Count -1].cellManager = cellManager;
		// Must follow the cellManager assignment, since setNeighbors reads it.
		bomb.setNeighbors();
	}
	
	public BombPower getBombByIndex(int bombIndex)
	{
		return allBombs[bombIndex];
	}
	
	//this option is for to need to activate the bombs before the level starts and to the animation and
	//activation on the bomb itself 
	public BombPower createBombAt(int bombIndex, SpriteRenderer spriteToReplace)
	{				
		return createBombAt(allBombs[bombIndex], spriteToReplace);
	}

	public BombPower createBombAt(Cell cell)
	{		
		// Marks the cell as a bomb and shows its content before arming the cell's own BombPower
		// with the cell's cached sprite renderer.
		cell.contentType = Piece.EType.BOMB;
		cell.content.SetActive(true);
		return createBombAt (cell.bombPower, cell.cachedContentSpriteRenderer);
	}

	public BombPower createBombAt(BombPower bomb, SpriteRenderer spriteToReplace)
	{			
		// The cell's on-screen size is screenPixelsWidth × cellScalePercentage; the same value
		// feeds the explosion scale.
		bomb.createBombOnCell(spriteToReplace ,cellManager.screenPixelsWidth * cellManager.cellScalePercentage,	match3Manager.scalePercent);
		bombAnimation.setBomb(bomb);
		bombAnimation.calculateExplosionScale(cellManager.screenPixelsWidth * cellManager.cellScalePercentage,	match3Manager.scalePercent);
		// Each call adds one more subscription; runExplodeAnimation removes one each time it
		// fires.
		bomb.OnCountDownReached += bombAnimation.runExplodeAnimation;
		return bomb;
	}

	public ExplodeAnimation explodeCell(Cell cell, float delay, float scaleMultiplier = 1, bool removeAfterFinish = false)
	{
		// Computing the scale here too gives explosions a scale even when no bomb has been created
		// through createBombAt.
		bombAnimation.calculateExplosionScale(cellManager.screenPixelsWidth * cellManager.cellScalePercentage,	match3Manager.scalePercent);
		return bombAnimation.explodeCell(cell, delay, scaleMultiplier, removeAfterFinish);
	}
	
	public void advanceBombsCounter()
	{
		for(int i = 0; i < allBombs.Count; i++)
		{
			if(allBombs[i].isBombActive)
			{
				allBombs[i].advanceCountDown();
			}
		}
	}
	
	/// <summary>
	/// Returns the same result as isAnyBombExploding, but scans every bomb instead of stopping at
	/// the first match.
	/// </summary>
	public bool bombTriggered()
	{
		bool exploding = false;
		for(int i = 0; i < allBombs.Count; i++)
		{
			if(allBombs[i].isBombExploding)
			{
				exploding = true;
			}
		}
		return exploding;
	}
	
	public void activateBomb(int bombIndex)
	{
		allBombs[bombIndex].activateBomb();
	}
	
	public bool isAnyBombExploding
	{
		get
		{
			for(int i = 0; i < allBombs.Count; i++)
			{
				if (allBombs[i].isBombExploding)
					return true;
			}
			return false;
		}
	}
	
	public void resetAnimation()
	{
		bombAnimation.resetAnimation();
		for(int i = 0; i < allBombs.Count; i++)
		{
			allBombs[i].isBombActive = false;
			allBombs[i].resetAnimation();
		}
	}
}
