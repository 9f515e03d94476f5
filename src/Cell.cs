using UnityEngine;

/// <summary>
/// One cell of the board. It holds the square placed on it (<c>content</c>, a pooled
/// <c>BlockPoolableObject</c>), the square's type and colour, and the cell's own <c>BombPower</c>.
/// Cells are made and laid out by <c>CellsManager</c>; a cell is free when its <c>contentType</c> is NONE.
/// </summary>
public class Cell : MonoBehaviour
{
	public Piece.EType contentType = Piece.EType.NONE;
	public Piece.EColor contentColor = Piece.EColor.NONE;

	/// <summary>
	/// The square on this cell, null when the cell is empty.
	/// </summary>
	public GameObject content;
	public SpriteRenderer cachedContentSpriteRenderer;

	/// <summary>
	/// The bomb of this cell. Found on the cell's own object when the prefab leaves it unset.
	/// </summary>
	public BombPower bombPower;

	/// <summary>
	/// Layout type set by <c>CellsManager.setAllCellsToType</c>: 0 is a hole (hidden, never used), any
	/// other value a playable cell.
	/// </summary>
	[HideInInspector]
	public int cellType = 1;
	[HideInInspector]
	public int column;
	[HideInInspector]
	public int row;

	public bool isFree
	{
		get
		{
			return cellType != 0 && contentType == Piece.EType.NONE;
		}
	}

	/// <summary>
	/// Empties the cell and returns its square to the pool. <paramref name="matched"/> is true when a
	/// match consumed the square and false when an explosion did; both empty the cell the same way.
	/// Calling it on an empty cell does nothing (a match and its closing explosion both call it).
	/// </summary>
	public void destroyCell(bool matched)
	{
		if (content != null)
		{
			// Explosions hide bomb sprites; a pooled square must come back visible.
			if (cachedContentSpriteRenderer != null)
				cachedContentSpriteRenderer.enabled = true;

			BlockPoolableObject block = content.GetComponent<BlockPoolableObject>();
			if (block != null)
				ObjectManager.Despawn(block);
			else
				content.SetActive(false);
		}
		content = null;
		cachedContentSpriteRenderer = null;
		contentType = Piece.EType.NONE;
		contentColor = Piece.EColor.NONE;
	}
}
