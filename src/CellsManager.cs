using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: a grid of <c>Cell</c>s cloned from <c>cellPrefab</c> under this object, centred on its
/// position, row 0 at the top and column 0 at the left, one <c>cellSize</c> apart in world units.
/// A cell is one <c>screenPixelsWidth * cellScalePercentage</c> sprite pixels wide on screen, which is
/// <c>cellSize</c> world units at <c>pixelsPerUnit</c> sprite pixels per unit.
/// </summary>
public class CellsManager : MonoBehaviour
{
	/// <summary>
	/// A GameObject with a <c>Cell</c> and a <c>BombPower</c>.
	/// </summary>
	public GameObject cellPrefab;
	/// <summary>
	/// Optional: the lines around the board, placed once the grid is built.
	/// </summary>
	public Outline outline;

	/// <summary>
	/// The width the board is laid out for, in sprite pixels.
	/// </summary>
	public float screenPixelsWidth = 800;
	/// <summary>
	/// The part of <c>screenPixelsWidth</c> one cell takes.
	/// </summary>
	public float cellScalePercentage = 0.08f;
	public float pixelsPerUnit = 100;

	protected List<Cell> cells = new List<Cell>();
	protected int columns;
	protected int rows;

	/// <summary>
	/// World distance between two neighbouring cell centres.
	/// </summary>
	public float cellSize
	{
		get
		{
			return screenPixelsWidth * cellScalePercentage / pixelsPerUnit;
		}
	}

	/// <summary>
	/// Builds a <paramref name="sizeX"/> x <paramref name="sizeY"/> grid. Returns true only when cells were
	/// made; the same size again keeps the cells (and their bombs) already there.
	/// </summary>
	public bool resizeGrid(int sizeX, int sizeY)
	{
		if (cells.Count > 0 && sizeX == columns && sizeY == rows)
			return false;

		for (int i = 0; i < cells.Count; i++)
			Destroy(cells[i].gameObject);
		cells.Clear();

		columns = sizeX;
		rows = sizeY;
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				GameObject cellObject = Instantiate(cellPrefab);
				cellObject.name = "Cell_" + c + "_" + r;
				cellObject.transform.SetParent(transform, false);
				cellObject.transform.position = getCellPosition(c, r);

				Cell cell = cellObject.GetComponent<Cell>();
				cell.column = c;
				cell.row = r;
				if (cell.bombPower == null)
					cell.bombPower = cellObject.GetComponent<BombPower>();
				cell.bombPower.cell = cell;
				cells.Add(cell);
			}
		}

		if (outline != null)
			outline.initialize(rows, columns, cellSize, cellSize, getCellPosition(0, 0));
		return true;
	}

	/// <summary>
	/// Empties every cell (its square back to the pool) and disarms its bomb. The cells stay.
	/// </summary>
	public void destroyGrid()
	{
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].destroyCell(false);
			BombPower bomb = cells[i].bombPower;
			bomb.OnCountDownReached = null;
			bomb.isBombActive = false;
			bomb.isBombExploding = false;
		}
	}

	public List<Cell> getAllShowedCels()
	{
		List<Cell> result = new List<Cell>();
		for (int i = 0; i < cells.Count; i++)
		{
			if (cells[i].cellType != 0)
				result.Add(cells[i]);
		}
		return result;
	}

	/// <summary>
	/// Gives every cell the layout type (0 hides it) and shows the others.
	/// </summary>
	public void setAllCellsToType(int cellType)
	{
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].cellType = cellType;
			cells[i].gameObject.SetActive(cellType != 0);
		}
	}

	public Cell getCellAt(int column, int row)
	{
		if (column < 0 || row < 0 || column >= columns || row >= rows)
			return null;
		return cells[row * columns + column];
	}

	/// <summary>
	/// The cell whose square contains the world point, or null off the board.
	/// </summary>
	protected Cell getCellUnderPoint(Vector3 point)
	{
		if (cells.Count == 0)
			return null;
		Vector3 first = getCellPosition(0, 0);
		int column = (int)System.Math.Floor((point.x - first.x) / cellSize + 0.5f);
		int row = (int)System.Math.Floor((first.y - point.y) / cellSize + 0.5f);
		return getCellAt(column, row);
	}

	/// <summary>
	/// The up to 8 cells around <paramref name="cell"/>, row by row from the top left, without the cell.
	/// </summary>
	public List<Cell> get8NeighborsOfCell(Cell cell)
	{
		List<Cell> result = new List<Cell>();
		for (int dy = -1; dy <= 1; dy++)
		{
			for (int dx = -1; dx <= 1; dx++)
			{
				if (dx == 0 && dy == 0)
					continue;
				Cell neighbor = getCellAt(cell.column + dx, cell.row + dy);
				if (neighbor != null)
					result.Add(neighbor);
			}
		}
		return result;
	}

	/// <summary>
	/// The free cells under the piece's squares, in the order of <c>piece.squares</c>. Empty when any
	/// square is off the board or over a taken cell.
	/// </summary>
	public List<Cell> getFreeCellsUnderPiece(Piece piece)
	{
		List<Cell> result = new List<Cell>();
		for (int i = 0; i < piece.squares.Length; i++)
		{
			Cell cell = getCellUnderPoint(piece.squares[i].transform.position);
			if (cell == null || !cell.isFree || result.Contains(cell))
				return new List<Cell>();
			result.Add(cell);
		}
		return result;
	}

	/// <summary>
	/// Puts <paramref name="square"/> on the cell with its type and colour. A square still on the cell
	/// goes back to the pool. <paramref name="positionate"/> also moves the square onto the cell.
	/// </summary>
	public void occupyAndConfigureCell(Cell cell, GameObject square, Piece.EType type, Piece.EColor color, bool positionate)
	{
		if (cell.content != null && cell.content != square)
			cell.destroyCell(false);

		cell.content = square;
		cell.cachedContentSpriteRenderer = square.GetComponent<SpriteRenderer>();
		cell.contentType = type;
		cell.contentColor = color;
		if (positionate)
			square.transform.position = cell.transform.position;
	}

	/// <summary>
	/// The groups of at least <paramref name="minLength"/> side-by-side cells of one colour that hold a
	/// square (PIECE or BOMB, not MATCH) and touch one of <paramref name="cells"/>; each group once.
	/// </summary>
	public List<List<Cell>> searchAll3PlusSameColorNeighbors(int minLength, List<Cell> cells)
	{
		List<List<Cell>> groups = new List<List<Cell>>();
		List<Cell> visited = new List<Cell>();
		for (int i = 0; i < cells.Count; i++)
		{
			if (visited.Contains(cells[i]) || !canMatch(cells[i]))
				continue;

			List<Cell> group = new List<Cell>();
			group.Add(cells[i]);
			visited.Add(cells[i]);
			for (int g = 0; g < group.Count; g++)
			{
				Cell current = group[g];
				addSameColor(group, visited, current, getCellAt(current.column + 1, current.row));
				addSameColor(group, visited, current, getCellAt(current.column - 1, current.row));
				addSameColor(group, visited, current, getCellAt(current.column, current.row + 1));
				addSameColor(group, visited, current, getCellAt(current.column, current.row - 1));
			}
			if (group.Count >= minLength)
				groups.Add(group);
		}
		return groups;
	}

	protected bool canMatch(Cell cell)
	{
		return cell.contentColor != Piece.EColor.NONE && (cell.contentType == Piece.EType.PIECE || cell.contentType == Piece.EType.BOMB);
	}

	protected void addSameColor(List<Cell> group, List<Cell> visited, Cell from, Cell neighbor)
	{
		if (neighbor == null || visited.Contains(neighbor) || !canMatch(neighbor) || neighbor.contentColor != from.contentColor)
			return;
		visited.Add(neighbor);
		group.Add(neighbor);
	}

	/// <summary>
	/// True when at least one of the pieces fits on free cells somewhere, in any of its rotations (the
	/// player can turn a waiting piece). Null entries are skipped.
	/// </summary>
	public bool checkIfOnePieceCanFit(List<Piece> pieces)
	{
		for (int p = 0; p < pieces.Count; p++)
		{
			if (pieces[p] == null)
				continue;
			List<SquareCoordinates> rotations = pieces[p].coordinatesForEvaluation;
			if (rotations == null || rotations.Count == 0)
				rotations = pieces[p].coordinatesForPosition;

			for (int r = 0; r < rotations.Count; r++)
			{
				for (int i = 0; i < cells.Count; i++)
				{
					if (fitsAt(rotations[r].coordinates, cells[i].column, cells[i].row))
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Whether the shape fits with its first square on (column,row). Coordinates are in cells, y up.
	/// </summary>
	protected bool fitsAt(List<Vector2> coordinates, int column, int row)
	{
		for (int i = 0; i < coordinates.Count; i++)
		{
			int dx = (int)System.Math.Round(coordinates[i].x - coordinates[0].x);
			int dy = (int)System.Math.Round(coordinates[i].y - coordinates[0].y);
			Cell cell = getCellAt(column + dx, row - dy);
			if (cell == null || !cell.isFree)
				return false;
		}
		return true;
	}

	protected Vector3 getCellPosition(int column, int row)
	{
		Vector3 center = transform.position;
		return new Vector3(center.x + (column - (columns - 1) * 0.5f) * cellSize, center.y + ((rows - 1) * 0.5f - row) * cellSize, center.z);
	}
}
