/*
 * Runs the visuals and the chain reaction of bomb explosions on a Match3 board. When a bomb fires
 * runExplodeAnimation, the code spawns pooled explosion animations on the bomb's cell and its
 * neighbors. It also spawns pooled background overlays on range cells that have none yet, and
 * tells matchManager the bomb will explode. A coroutine watches each explosion; when one ends it
 * is despawned and resolveExplosion runs. That arms any other bombs in range to detonate after a
 * delay, then despawns every active background. Start must set inverseExplosionHeight before
 * calculateExplosionScale gives a nonzero scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BombAnimation : MonoBehaviour
{
	public string backgroundBombID;
	public string animationBombID;
	public Match3Manager matchManager;

	public Sprite EXPLODE_ANIMATION;
	
	/// <summary>
	/// The explosion delay in seg after the Match3 created bombs.
	/// </summary>
	public float explosionDelay;

	/// <summary>
	/// The explosion time in seg for the bomb in each piece.
	/// </summary>
	public float explosionTime;
	
	/// <summary>
	/// Zero means not yet computed; calculateExplosionScale sets it once, and later calls keep the
	/// first value.
	/// </summary>
	protected float explosionScale;
	/// <summary>
	/// Reciprocal of the explosion sprite's pixel height, so multiplying by a target on-screen size
	/// gives the scale for the sprite.
	/// </summary>
	protected float inverseExplosionHeight;
	
	/// <summary>
	/// Backgrounds spawned so far; getCellsInAllBombsRange also reads it to skip cells already
	/// covered, so overlapping bomb ranges do not stack two backgrounds on one cell.
	/// </summary>
	protected List<BombBGPoolableObject> activeBombsBackground = new List<BombBGPoolableObject>();
	/// <summary>
	/// Explosion animations still tracked, so resetAnimation can stop them.
	/// </summary>
	protected List<ExplodeAnimation> activeExplosions = new List<ExplodeAnimation>();
	protected List<BombPower> activeBombs = new List<BombPower>();
	/// <summary>
	/// Bombs that have exploded and whose in-range bombs still have to be chained once an explosion
	/// animation finishes.
	/// </summary>
	protected List<BombPower> explosionsToResolve = new List<BombPower>();
	
	void Start()
	{
		// If this has not run yet, inverseExplosionHeight is zero, the computed scale is zero, and
		// the zero guard stays open for a later call.
		inverseExplosionHeight = 1 / EXPLODE_ANIMATION.rect.height;
	}
	
	public void calculateExplosionScale(float sizeOnScreen, float scalePercent)
	{
		// Example: size 100 px, sprite height 200 px and scalePercent 0.8 give 100 * 0.005 * 0.8 =
		// 0.4.
		if(explosionScale == 0)
		{
			explosionScale = sizeOnScreen* inverseExplosionHeight* scalePercent;
		}
	}
	
	public void setBomb(BombPower currentBomb)
	{
		activeBombs.Add(currentBomb);
	}
	
	/// <summary>
	/// The returned backgrounds pair by index with the range cells that had no background, one per
	/// such cell.
	/// </summary>
	protected List<BombBGPoolableObject> setBombBackGround(BombPower currentBomb)
	{
		List<BombBGPoolableObject> backgrounds = null;
		List<Cell> cellsInRange = getCellsInAllBombsRange(currentBomb);
		backgrounds = askForFreeBackgrounds(cellsInRange.Count);
		
		setBackgroundsPosition(cellsInRange, backgrounds);
		return backgrounds;
	}
	
	/// <summary>
	/// Takes the neighbors plus the center cell, then drops each cell whose world position equals
	/// an active background's position. The backward loop keeps RemoveAt from shifting cells not
	/// yet visited, and the break stops after one removal per cell.
	/// </summary>
	protected List<Cell> getCellsInAllBombsRange(BombPower currentBomb)
	{
		List<Cell> cellsInRange = new List<Cell>();
			
		cellsInRange = new List<Cell>(currentBomb.neighborCells);
		cellsInRange.Add(currentBomb.cell);
		
		for(int i = cellsInRange.Count-1; i >= 0 ; i--)
		{
		 	for(int j = 0; j < activeBombsBackground.Count; j++)
		 	{
		 		if(activeBombsBackground[j].transform.position == cellsInRange[i].transform.position)
		 		{
		 			cellsInRange.RemoveAt(i);
		 			break;
		 		}
		 	}
		}
		return cellsInRange;
	}
	
	/// <summary>
	/// Each spawned object joins activeBombsBackground right away, so later range checks see it as
	/// covering its cell.
	/// </summary>
	protected List<BombBGPoolableObject> askForFreeBackgrounds(int amount)
	{
		List<BombBGPoolableObject> backgrounds = new List<BombBGPoolableObject>();
		for(int i = 0; i < amount; i++)
		{
			backgrounds.Add(ObjectManager.Spawn(backgroundBombID) as BombBGPoolableObject);
			activeBombsBackground.Add(backgrounds[i]);
		}
		return backgrounds;	
	}
	
	/// <summary>
	/// backgrounds[i] goes onto cellsInRange[i], which needs both lists to be the same length, as
	/// setBombBackGround builds them. Parenting and then zeroing the local position and setting the
	/// local scale to one centers the overlay on the cell.
	/// </summary>
	protected void setBackgroundsPosition(List<Cell> cellsInRange, List<BombBGPoolableObject> backgrounds)
	{
		for(int i = 0; i < backgrounds.Count; i++)
		{
			backgrounds[i].transform.SetParent(cellsInRange[i].transform);
			backgrounds[i].transform.localPosition = new Vector3(0,0,0);
			backgrounds[i].transform.localScale =  new Vector3(1,1,1);
			backgrounds[i].alphaAnimation.SwitchAnimation(true);
		}
	}
	
	public void runBackGroundsAnimation(BombPower currentBomb)
	{
		List<BombBGPoolableObject> backgrounds = setBombBackGround(currentBomb);
		for(int i = 0; i < backgrounds.Count; i++)
		{
			backgrounds[i].alphaAnimation.SwitchAnimation(true);	
		}
	}
	
	public void runExplodeAnimation(BombPower currentBomb)
	{
		// Unsubscribing first makes this handler fire once per arming; BombManager.createBombAt
		// adds it again when a bomb is armed again.
		currentBomb.OnCountDownReached -= runExplodeAnimation;
		activeBombs.Remove(currentBomb);
		
		// Explosions are spawned before the bomb is queued for resolving, so the bomb is already
		// in explosionsToResolve when any animation finishes.
		setExplodeAnimations(currentBomb);
		explosionsToResolve.Add(currentBomb);
		matchManager.bombWillExplode(currentBomb);
		
		runBackGroundsAnimation(currentBomb);
	}
	
	protected void setExplodeAnimations(BombPower currentBomb)
	{
		// The center cell is appended last; initializeExplodeAnimation and
		// removeExplosionsFromBomb identify it by that position.
		List<Cell> cellsInRange = new List<Cell>(currentBomb.neighborCells);
		cellsInRange.Add(currentBomb.cell);
		initializeExplodeAnimation(cellsInRange);
	}
	
	protected void initializeExplodeAnimation(List<Cell> cellsInRange)
	{
		for(int i= 0; i < cellsInRange.Count; i++)
		{
			// Cells of type MATCH or NONE get no explosion. Other pieces explode after 1.3 ×
			// explosionDelay; a bomb explodes here only when it is the center, after the base
			// delay. Example: explosionDelay 0.5 gives 0.65 s for pieces and 0.5 s for the center.
			if (cellsInRange[i].contentType != Piece.EType.MATCH && cellsInRange[i].contentType  != Piece.EType.NONE)
			{
				if (cellsInRange[i].contentType != Piece.EType.BOMB)
				{
					explodeCell(cellsInRange[i], explosionDelay * 1.3f, 1, true);
				}
				else
				{
					//the last piece is the center and acts as a bomb.
					if(i == cellsInRange.Count-1)
					{
						explodeCell(cellsInRange[i], explosionDelay, 1, true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Bomb styling is used only when isExplodeAnimation is true and the cell holds a bomb, and
	/// then cellScaleMultiplier is ignored. Every spawned animation gets a watcher coroutine that
	/// despawns it and calls resolveExplosion when it ends.
	/// </summary>
	public ExplodeAnimation explodeCell(Cell cell, float delay, float cellScaleMultiplier = 1, bool isExplodeAnimation = false)
	{
		BombPoolableObject explodePooledObject = ObjectManager.Spawn(animationBombID) as BombPoolableObject;
		if(isExplodeAnimation)
		{
			if(cell.contentType == Piece.EType.BOMB)
			{
				explodePooledObject.explodeAnimation.initAnimation(cell, explosionScale, delay, true);
			}
			else
			{
				explodePooledObject.explodeAnimation.initAnimation(cell, explosionScale * cellScaleMultiplier, delay);
			}
		}
		else
		{
			explodePooledObject.explodeAnimation.initAnimation(cell, explosionScale * cellScaleMultiplier, delay);
		}

		StartCoroutine(removeExplosionsAfterAnimation(explodePooledObject.explodeAnimation));
		activeExplosions.Add(explodePooledObject.explodeAnimation);
		return explodePooledObject.explodeAnimation;
	}
	
	/// <summary>
	/// Runs once per finished explosion animation, so several explosions run it several times;
	/// later runs find the queue empty but still clear backgrounds. Clearing isBombExploding lets
	/// BombManager's exploding checks turn false.
	/// </summary>
	protected void resolveExplosion()
	{
		for(int i = explosionsToResolve.Count-1; i >= 0;  i--)
		{
			removeExplosionsFromBomb(explosionsToResolve[i]);
			 
			explosionsToResolve[i].isBombExploding = false;
			explosionsToResolve.RemoveAt(i);
		}
		removeBackGroundFromBomb();
	}
	
	protected void removeBackGroundFromBomb()
	{
		// Despawns every tracked background, including those of bombs not yet resolved.
		for(int i = activeBombsBackground.Count - 1; i >= 0; i-- )
		{
			ObjectManager.Despawn(activeBombsBackground[i]);
		}
		activeBombsBackground.Clear();
	}
	
	/// <summary>
	/// Skips the last entry, which is the exploding bomb itself. Each other bomb in range is
	/// registered with matchAnimation and activeBombs, then activated after 0.9 × explosionTime;
	/// for example, explosionTime 1 gives 0.9 s.
	/// </summary>
	protected void removeExplosionsFromBomb(BombPower currentBomb)
	{
		List<Cell> cellsInRange = new List<Cell>(currentBomb.neighborCells);
		cellsInRange.Add(currentBomb.cell);
		for(int i = 0; i < cellsInRange.Count; i++)
		{
			if(cellsInRange[i].contentType == Piece.EType.BOMB  && i != cellsInRange.Count -1)
			{
				matchManager.matchAnimation.setBomb(cellsInRange[i]);
				setBomb(cellsInRange[i].bombPower);
				StartCoroutine(runAnimationWithDelay(cellsInRange[i].bombPower, explosionTime * 0.9f));
			}
		}
	}
	
	IEnumerator runAnimationWithDelay(BombPower bomb, float delay)
	{
		yield return new WaitForSeconds(delay);
		// activateBomb invokes the bomb's OnCountDownReached subscribers, which may include
		// runExplodeAnimation, and that continues the chain.
		bomb.activateBomb();
		
		activeBombs.Remove(bomb);
	}
	
	IEnumerator removeExplosionsAfterAnimation(ExplodeAnimation animation)
	{
		// Polls once per frame until the animation clears isAnimating at its last frame.
		while(animation.isAnimating)
		{
			yield return 0;
		}
		animation.stopActiveCoroutines();
		activeExplosions.Remove(animation);

		resolveExplosion();
	}

	public void resetAnimation()
	{
		// resolveExplosion runs first, so queued bombs are chained and backgrounds despawned
		// before the remaining explosions are stopped.
		resolveExplosion();
		activeBombs.Clear();
		for(int i = 0; i < activeExplosions.Count; i++)
		{
			activeExplosions[i].stopActiveCoroutines();
		}
	}
}
