using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pieces: the pool of piece ids still to deal, and the pieces showing in the slots.
/// Piece prefabs are set by the scene in <c>piecePrefabs</c> and found by their GameObject name, the
/// piece id ("2A1", "4C1", ...): <c>startPreloading</c> looks them up, and each dealt piece is an
/// instance of its prefab, made ready with <c>Piece.init()</c> (its squares come from the pool named by
/// the prefab's <c>blockSpawnID</c>). A placed or removed piece's object is destroyed.
/// </summary>
public class PieceManager : Manager<PieceManager>
{
	public Action OnPreloadComplete;
	public Action OnPiecesToShowComplete;

	public List<Piece> piecePrefabs = new List<Piece>();

	/// <summary>
	/// How many pieces are dealt at once, one a slot.
	/// </summary>
	public int piecesToShow = 3;

	/// <summary>
	/// Square sprite and explosion colour of each <c>Piece.EColor</c>, indexed by its value (0 is NONE).
	/// </summary>
	public Sprite[] colorSprites;
	public Color[] colors;

	/// <summary>
	/// Colours, coin and bomb chances given to each piece dealt (see <c>Piece.maxColorAvailable</c>).
	/// </summary>
	public int maxColor = 3;
	public int softCurrencyPercent;
	public int bombPercent;

	/// <summary>
	/// The showing pieces by slot; a placed piece leaves null in its slot until the next deal.
	/// </summary>
	[HideInInspector]
	public List<Piece> showingPieces = new List<Piece>();
	[HideInInspector]
	public bool creatingPieces;

	protected Dictionary<string, Piece> loadedPieces = new Dictionary<string, Piece>();
	protected List<string> piecesPool = new List<string>();
	protected Dictionary<Piece.EColor, Sprite> spritesByColor;
	protected Dictionary<Piece.EColor, Color> colorsByColor;

	/// <summary>
	/// Looks up the prefab of each id and raises <c>OnPreloadComplete</c> at once: prefabs are already
	/// loaded with the scene. A missing id is logged.
	/// </summary>
	public void startPreloading(string[] pieceIds)
	{
		for (int i = 0; i < pieceIds.Length; i++)
		{
			if (loadedPieces.ContainsKey(pieceIds[i]))
				continue;
			Piece prefab = findPrefab(pieceIds[i]);
			if (prefab != null)
				loadedPieces.Add(pieceIds[i], prefab);
			else
				Debug.Log("PieceManager: no piece prefab named " + pieceIds[i]);
		}

		if (OnPreloadComplete != null)
			OnPreloadComplete();
	}

	protected Piece findPrefab(string pieceId)
	{
		Piece prefab;
		if (loadedPieces.TryGetValue(pieceId, out prefab))
			return prefab;
		for (int i = 0; i < piecePrefabs.Count; i++)
		{
			if (piecePrefabs[i] != null && piecePrefabs[i].gameObject.name == pieceId)
				return piecePrefabs[i];
		}
		return null;
	}

	/// <summary>
	/// Replaces the pool with "count_id" pairs joined by commas, e.g. "3_2A1,2_3A1".
	/// </summary>
	public void initializePiecesFromCSV(string csv)
	{
		piecesPool.Clear();
		string[] pairs = csv.Split(',');
		for (int i = 0; i < pairs.Length; i++)
		{
			string[] countAndId = pairs[i].Trim().Split('_');
			if (countAndId.Length != 2)
				continue;
			int count = int.Parse(countAndId[0]);
			for (int j = 0; j < count; j++)
				piecesPool.Add(countAndId[1]);
		}
	}

	public int getRemainingPiecesInPool()
	{
		return piecesPool.Count;
	}

	/// <summary>
	/// Deals up to <c>piecesToShow</c> pieces from the pool into the slots, drawn at random when
	/// <paramref name="randomOrder"/> is set (else in pool order), then raises <c>OnPiecesToShowComplete</c>.
	/// </summary>
	public void initializePiecesToShow(bool randomOrder)
	{
		creatingPieces = true;
		removeAllShowingPieces();
		for (int i = 0; i < piecesToShow && piecesPool.Count > 0; i++)
		{
			int index = randomOrder ? UnityEngine.Random.Range(0, piecesPool.Count) : 0;
			string pieceId = piecesPool[index];
			piecesPool.RemoveAt(index);

			Piece prefab = findPrefab(pieceId);
			if (prefab == null)
			{
				Debug.Log("PieceManager: no piece prefab named " + pieceId);
				continue;
			}
			Piece piece = Instantiate(prefab);
			piece.gameObject.name = pieceId;
			piece.createdIndex = showingPieces.Count;
			piece.maxColorAvailable = maxColor;
			piece.currentPercent4SoftCurrency = softCurrencyPercent;
			piece.currentPercent4Bomb = bombPercent;
			piece.init();
			showingPieces.Add(piece);
		}
		creatingPieces = false;

		if (OnPiecesToShowComplete != null)
			OnPiecesToShowComplete();
	}

	public List<Piece> getShowingPieces()
	{
		return showingPieces;
	}

	/// <summary>
	/// The piece in slot <paramref name="index"/>, or null.
	/// </summary>
	public Piece getShowedPieceByIndex(int index)
	{
		if (index < 0 || index >= showingPieces.Count)
			return null;
		return showingPieces[index];
	}

	public bool isAShowedPiece(Piece piece)
	{
		return piece != null && showingPieces.Contains(piece);
	}

	/// <summary>
	/// Empties the piece's slot. Its squares now belong to the board, so only the piece's object goes.
	/// </summary>
	public void removeFromShowedPieces(Piece piece)
	{
		int index = showingPieces.IndexOf(piece);
		if (index < 0)
			return;
		showingPieces[index] = null;
		piece.clearSquaresReferences();
		Destroy(piece.gameObject);
	}

	public int piecesShowedCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < showingPieces.Count; i++)
			{
				if (showingPieces[i] != null)
					count++;
			}
			return count;
		}
	}

	/// <summary>
	/// Returns the squares of every showing piece to the pool and destroys the pieces.
	/// </summary>
	public void removeAllShowingPieces()
	{
		for (int i = 0; i < showingPieces.Count; i++)
		{
			if (showingPieces[i] == null)
				continue;
			showingPieces[i].resetPiece();
			Destroy(showingPieces[i].gameObject);
		}
		showingPieces.Clear();
	}

	/// <summary>
	/// Reads <c>colorSprites</c> and <c>colors</c> into the look-ups by colour.
	/// </summary>
	public void initColorsAndSprites()
	{
		spritesByColor = new Dictionary<Piece.EColor, Sprite>();
		colorsByColor = new Dictionary<Piece.EColor, Color>();
		for (int i = 0; colorSprites != null && i < colorSprites.Length; i++)
		{
			if (colorSprites[i] != null)
				spritesByColor[(Piece.EColor)i] = colorSprites[i];
		}
		for (int i = 0; colors != null && i < colors.Length; i++)
			colorsByColor[(Piece.EColor)i] = colors[i];
	}

	/// <summary>
	/// The square sprite for the colour, or null when there is none.
	/// </summary>
	public Sprite getSpriteByCurrentColor(Piece.EColor color)
	{
		if (spritesByColor == null)
			initColorsAndSprites();
		Sprite sprite;
		spritesByColor.TryGetValue(color, out sprite);
		return sprite;
	}

	/// <summary>
	/// The explosion colour for the colour, white when there is none.
	/// </summary>
	public Color getColor(Piece.EColor color)
	{
		if (colorsByColor == null)
			initColorsAndSprites();
		Color result;
		if (!colorsByColor.TryGetValue(color, out result))
			result = Color.white;
		return result;
	}
}
