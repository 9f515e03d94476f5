/*
 * Plays one pooled explosion on one cell. initAnimation places the object, hides the sprite with a
 * zero scale, picks a color and starts runAnimation with a delay. After the delay, the cell's
 * content is destroyed or hidden and the sprite sequence plays from frame 0 at animScale.
 * checkForAnimationComplete then clears isAnimating on the last frame. BombAnimation polls that
 * flag and calls stopActiveCoroutines to despawn the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplodeAnimation : MonoBehaviour
{
	public SpriteRenderer explodeRenderer;
	public AnimatedSprite explodeAnimation;
	public BombPoolableObject poolObject;

	public Color bombColor;

	protected float animScale;
	
	public Cell explodedCell;
	
	public bool isAnimating;

	public void initAnimation(Cell currentCell, float scale, float delay, bool isBomb = false)
	{
		// Empty cells change nothing and start no coroutine.
		if (currentCell.contentType == Piece.EType.NONE)
			return;
		isAnimating = true;
		explodedCell = currentCell;

		transform.position		= explodedCell.transform.position;
		explodeRenderer.transform.localScale = Vector3.zero;
		explodeAnimation.enabled = false;
		explodeAnimation.autoUpdate = false;
			
		if(!isBomb)
		{
			explodeRenderer.color  	= Manager<PieceManager>.GetInstance().getColor(currentCell.contentColor);
			animScale = scale;
		}
		else
		{
			explodeRenderer.color = bombColor;
			// Sorting order 100 draws a bomb explosion above the other sprites in its layer.
			explodeRenderer.sortingOrder = 100;
			animScale = scale;
		}
	
		StartCoroutine("runAnimation", delay);
	}

	protected IEnumerator runAnimation(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// The bomb color marks a bomb-styled explosion, so that bomb cell is destroyed. A bomb
		// cell under a piece-colored explosion only has its sprite hidden.
		if (explodedCell.contentType == Piece.EType.BOMB)
		{
			if (explodeRenderer.color == bombColor)
			{
				explodedCell.destroyCell(false);
			}
			else
			{
				explodedCell.cachedContentSpriteRenderer.enabled = false;
			}
		}
		else
		{
			explodedCell.destroyCell(false);
		}
		
		explodeAnimation.enabled = true;
		explodeAnimation.autoUpdate = true;
		explodeAnimation.sequences[0].currentFrame = 0;

		explodeRenderer.transform.localScale = new Vector3(animScale, animScale, animScale);
		explodeRenderer.sortingLayerName = "Pieces";
		
		StartCoroutine("checkForAnimationComplete");
	}
	
	IEnumerator checkForAnimationComplete()
	{
		// Waits until the frame index reaches the last frame of the first sequence.
		yield return new WaitUntil(()=> explodeAnimation.sequences[0].currentFrame == explodeAnimation.sequences[0].frames.Length-1);
		
		explodeAnimation.enabled = false;
		explodeAnimation.autoUpdate = false;
		isAnimating = false;
	}
	
	public void stopActiveCoroutines()
	{
		StopAllCoroutines();
		ObjectManager.Despawn(poolObject);
	}
}
