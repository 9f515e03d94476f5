/*
 * Runs a block-placement match round: it builds the grid and its bombs, preloads piece prefabs,
 * deals pieces into stock slots, places dropped pieces into free cells, and scores both the
 * placement and any same-color groups of three or more. Setup runs in a set order:
 * SetPreStartGameMode resets state and starts preloading, and only once preloading finishes does
 * it continue into the base setup. StartGame then loads a piece pool, whose dealt pieces reach
 * showPieces through the piece manager's completion event. Each successful drop runs
 * putPiecesOnGrid and then afterPiecePositioned, which advances bombs and missions and waits for
 * animations before checking whether any shown piece still fits. The field currencyMade is shared:
 * match and bomb scoring set it, and the next score text consumes it to launch currency pickups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Data;


/// <summary>
/// Each public Action field is checked for null before it is raised, so listeners are optional.
/// </summary>
public class Match3Manager : GameManager
{
    public System.Action OnPiecePositionated;
    public System.Action OnPiecesFinished;
    public System.Action OnDifficultyIncreased;
    public System.Action OnGameOver;
    /// <summary>
    /// Raised from addPoints with every amount awarded, both for placements and for matched groups.
    /// </summary>
    public System.Action<int> OnPointsEarned;

    public string gridName;
    /// <summary>
    /// Points awarded for each piece cell that a bomb explosion clears.
    /// </summary>
    public int explodedBlockScore;

    /// <summary>
    /// Per-color scale for blocks placed on the grid, computed from the first placement of that
    /// color and rebuilt each time SetPreStartGameMode runs.
    /// </summary>
    protected Dictionary<Piece.EColor, float> piecesScale;
    /// <summary>
    /// Per-color scale for stock pieces, computed from the piece's own sprite width, so it is kept
    /// apart from piecesScale.
    /// </summary>
    protected Dictionary<Piece.EColor, float> piecesScaleOnHUD;

    public CellsManager cellManager;
    public PieceManager pieceManager;
    public InputPiece inputPiece;
    public PiecesRandom randomPieces;
    public BombManager bombManager;
    public Outline outLine;
    public MatchAnimation matchAnimation;

    /// <summary>
    /// Stock slot positions, indexed by the shown piece's index. Rotation finds a stock piece by
    /// comparing its position with a slot position at z = 1.
    /// </summary>
    public Transform[] piecesInitialPosition;
    public Transform showingPiecesContainer;

    public FloatingTextPool scorePool;

    public float gameOverTime;

    protected Levels levelsInfo;
    /// <summary>
    /// Pending soft-currency count; the next showScoreTextAt call hands it to SpawnCurrencyRoutine,
    /// which resets it to zero.
    /// </summary>
    protected int currencyMade;

    private Grid currentLevel;

    [HideInInspector]
    public string currentPool;
    /// <summary>
    /// Denominator shown by piecesRemaining.
    /// </summary>
    [HideInInspector]
    public int poolMaximum;
    /// <summary>
    /// Index into colorsDif, softCurrencyProbabilityDif and bombsProbabilityDif;
    /// SetPreStartGameMode reads index 0 of each, so none of them may be empty.
    /// </summary>
    [HideInInspector]
    public int difficulty;

    public RectTransform spawnedCurrencyHolder;
    public List<int> colorsDif = new List<int>();
    public List<int> softCurrencyProbabilityDif = new List<int>();
    public List<int> bombsProbabilityDif = new List<int>();
    public float piecePositionedDelay = 0.1f;
    /// <summary>
    /// Points per matched group by group size, read at size minus one and clamped to the last
    /// entry. With entries 10,20,30,40 a group of 3 earns 30 and a group of 6 earns 40.
    /// </summary>
    public List<int> linesCreatedPoints = new List<int>();

    public int sizeGridX = 8;
    public int sizeGridY = 8;

    public Vector3 initialPieceScale = new Vector3(4.5f, 4.5f, 4.5f);
    /// <summary>
    /// Multiplier applied after the screen-based scale, so 0.97 leaves blocks at 97% of the
    /// computed size.
    /// </summary>
    public float scalePercent = 0.97f;

    /// <summary>
    /// Transforms of the blocks from the latest drop; they pick each group's anchor cell and get
    /// the scale-up animation.
    /// </summary>
    protected List<Transform> lastPositionatedTransforms = new List<Transform>();

    public float minSpawnRadius = 5f;
    public float maxSpawnRadius = 25f;
    /// <summary>
    /// Used as the exclusive upper bound of an integer Random.Range, so with 3 each batch spawns 1
    /// or 2 objects.
    /// </summary>
    public int maxCurrencyToSpawnPerTry = 3;
    public float minCurrencySpeed = 0.2f;
    public float maxCurrencySpeed = 0.5f;
    public float minWaitBetweenSpawns = 0.1f;
    public float maxWaitBetweenSpawns = 0.3f;

    List<UICurrencyObject> allSpawnedCurrency = new List<UICurrencyObject>();

    /// <summary>
    /// Prefab identifiers handed to the piece manager for preloading before the round can start.
    /// </summary>
    public string[] piecesToPreload = new string[]{"1A1", "2A1", "3A1", "4A1", "5A1", "6A1", "9A1", "3B1", "4B1", "5B1", "4C1", "5C1", "4D1", "5D1", "4E1", "5E1", "4F1", "5F1", "4G1", "5G1"};

    /// <summary>
    /// Hooks drag, drop and tap input to this manager before running the base initialization.
    /// </summary>
    public override void OnPreGamePlayManagersInitialized()
    {
        inputPiece.OnDrop += OnPieceDropped;
        inputPiece.OnDragStart += OnPieceDragStarted;
        inputPiece.OnTap += OnPieceTapped;
        base.OnPreGamePlayManagersInitialized();
    }

    private void OnPieceDragStarted(Piece piece)
    {
        AudioManager.PlayAudioWithId("scaleUpPieza");
    }

	/// <summary>
	/// The order matters here: pending coroutines such as gameOver or the sprite check are stopped
	/// first, the board is cleared, and the level-0 parameters are applied before anything new is
	/// created.
	/// </summary>
	public override void SetPreStartGameMode()
	{
        StopAllCoroutines();
        clearGame();
        difficulty = 0;
        pieceManager.maxColor = colorsDif[difficulty];
        pieceManager.softCurrencyPercent = softCurrencyProbabilityDif[difficulty];
        pieceManager.bombPercent = bombsProbabilityDif[difficulty];
        // Removed first, so a round prepared again keeps a single subscription.
        pieceManager.OnPiecesToShowComplete -= afterPiecesToShowInitialized;
        pieceManager.OnPiecesToShowComplete += afterPiecesToShowInitialized;

        bombManager.resetAnimation();
        matchAnimation.resetAnimation();

        scorePool.resetTextPool();

        // Bombs are added only when resizeGrid reports a change, one per shown cell. The code
        // relies on the bomb added for cell i being reachable at index i.
        if (cellManager.resizeGrid(sizeGridX, sizeGridY))
        {
            List<Cell> showCells = cellManager.getAllShowedCels();
            for (int i = 0; i < showCells.Count; i++)
            {
                bombManager.addBomb(showCells[i].bombPower);
                bombManager.getBombByIndex(i).counterTextPool = scorePool;
            }
        }

        // The scale caches are fresh each round, so a change in screen or sprite size is picked
        // up.
        piecesScale = new Dictionary<Piece.EColor, float>();
        piecesScaleOnHUD = new Dictionary<Piece.EColor, float>();

        // The base setup is deferred to OnPiecesPreloadComplete, which runs after preloading
        // finishes.
        pieceManager.OnPreloadComplete += OnPiecesPreloadComplete;
        pieceManager.startPreloading(piecesToPreload);
	}

    /// <summary>
    /// Unsubscribes itself first, so a later preload does not repeat the base setup.
    /// </summary>
    protected void OnPiecesPreloadComplete()
    {
        pieceManager.OnPreloadComplete -= OnPiecesPreloadComplete;
        base.SetPreStartGameMode();
    }

    protected void clearGame()
    {
        cellManager.destroyGrid();
        cellManager.gameObject.SetActive(false);
        pieceManager.removeAllShowingPieces();
        outLine.hideLines();
        pieceManager.showingPieces.Clear();
    }

	/// <summary>
	/// Runs the full pre-start reset and then StartGame straight away.
	/// </summary>
	public override void ResetGame()
	{
        SetPreStartGameMode();
        StartGame();
	}

	public override void PauseGame()
	{
        allowGameInput(false);
		base.PauseGame();
	}

	public override void ResumeGame()
	{
        allowGameInput(true);
		base.ResumeGame();
	}

	/// <summary>
	/// The pool is configured and pieces are requested before the grid is shown and reset. Input is
	/// opened and the score zeroed only after that.
	/// </summary>
	public override void StartGame()
	{
        pieceManager.initColorsAndSprites();
        configureLevel();

        cellManager.gameObject.SetActive(true);
        setGridFromLevel();

        allowGameInput (true);
        SetCurrentScore(0);
        outLine.showLines();
		base.StartGame();
	}

    /// <summary>
    /// poolMaximum counts three more than the pool's remaining pieces, so with 12 remaining
    /// piecesRemaining shows "12/15".
    /// </summary>
    private void configureLevel()
    {
        currentPool = randomPieces.returnRandomPieces(difficulty);
        initPiecesFromLevel(currentPool);
        poolMaximum = pieceManager.getRemainingPiecesInPool() + 3;
    }

    private void initPiecesFromLevel(PoolsXML pool)
    {
        initPiecesFromLevel(pool.pieces);
    }
    /// <summary>
    /// Loads the pool text into the piece manager, then asks it to deal the stock; the dealt pieces
    /// arrive through OnPiecesToShowComplete.
    /// </summary>
    private void initPiecesFromLevel(string pool)
    {
        pieceManager.initializePiecesFromCSV(pool);
        pieceManager.initializePiecesToShow(true);
    }

    private void afterPiecesToShowInitialized()
    {
        showPieces(pieceManager.getShowingPieces());
    }

    /// <summary>
    /// Piece i goes to slot i with z forced to 1, which is the z value rotatePiece compares
    /// against. The recorded positionOnScene and initialPieceScale are what the piece returns to
    /// after a rejected drop.
    /// </summary>
    public void showPieces(List<Piece> pieces)
    {
        for (int i = 0; i < pieces.Count; i++)
        {
            pieces[i].gameObject.SetActive(true);
            pieces[i].transform.position = new Vector3(piecesInitialPosition[i].position.x, piecesInitialPosition[i].position.y, 1);
            pieces[i].positionOnScene = pieces[i].transform.position;
            pieces[i].initialPieceScale = initialPieceScale;
            pieces[i].transform.localScale = initialPieceScale;
            pieces[i].transform.SetParent(showingPiecesContainer, false);
            registerPieceToAnimation(pieces[i]);
        }
        StartCoroutine("checkIfAllSpritesExist");
    }

    /// <summary>
    /// Registers every square of the piece so the match animation can act on it later.
    /// </summary>
    protected void registerPieceToAnimation(Piece piece)
    {
        for (int i = 0; i < piece.squares.Length; i++)
        {
            matchAnimation.registerAnimationsFrom(piece.squares[i].gameObject);
        }
    }

    /// <summary>
    /// Waits one frame, then finds the first square without a sprite, asks its piece to set one and
    /// restarts itself. The coroutine repeats each frame until every square of every shown piece
    /// has a sprite, and only then resizes the stock.
    /// </summary>
    private IEnumerator checkIfAllSpritesExist()
    {
        yield return 0;
        bool allExist = true;
        List<Piece> pieces = pieceManager.getShowingPieces();
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] == null)
                continue;

            for (int j = 0; j < pieces[i].squaresSprite.Length; j++)
            {
                if (pieces[i].squaresSprite[j].sprite == null)
                {
                    pieces[i].setSpriteByCurrentColor(j, j);
                    allExist = false;
                    break;
                }
            }
            if(!allExist)
                break;
        }
        if (allExist)
            resizePiecesOnStock();
        else
            StartCoroutine("checkIfAllSpritesExist");
    }

    /// <summary>
    /// Scale is screen width times cell percentage, divided by the sprite's pixel width, times
    /// scalePercent. For example 1080 × 0.1 / 128 × 0.97 ≈ 0.818. The first square of each color
    /// fixes that color's value.
    /// </summary>
    protected void resizePiecesOnStock()
    {
        List<Piece> pieces = pieceManager.getShowingPieces();
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] == null)
                continue;

            for (int j = 0; j < pieces[i].colors.Length; j++)
            {
                float scaleForPiece = 0;
                if (!piecesScaleOnHUD.ContainsKey(pieces[i].colors[j]))
                {
                    scaleForPiece = (cellManager.screenPixelsWidth * cellManager.cellScalePercentage) / pieces[i].squaresSprite[j].sprite.rect.width;
                    scaleForPiece *= scalePercent;
                    piecesScaleOnHUD.Add(pieces[i].colors[j], scaleForPiece);
                }
                else
                    scaleForPiece = piecesScaleOnHUD[pieces[i].colors[j]];

                pieces[i].squares[j].transform.localScale = new Vector3(scaleForPiece, scaleForPiece, scaleForPiece);
                pieces[i].initializeRandomRotation(cellManager.cellSize);
            }
        }
    }

    /// <summary>
    /// Sets every cell to type 1 whatever the level is.
    /// </summary>
    protected void setGridFromLevel()
    {
        cellManager.setAllCellsToType(1);
    }

    protected void OnPieceTapped(Piece piece)
    {
		rotatePiece(piece);
    }

	/// <summary>
	/// The argument chooses the direction; rotatePiece skips any piece not resting on a stock slot.
	/// </summary>
	public void rotateAllPiecesLeft(bool rotateLeft)
    {
        for (int i = 0; i < pieceManager.showingPieces.Count; i++)
        {
            if (pieceManager.showingPieces[i] == null)
                continue;

			rotatePiece(pieceManager.showingPieces[i], rotateLeft);
        }
    }

    /// <summary>
    /// Rotates whichever shown piece sits exactly on slot pieceIndex; Unity's Vector3 equality
    /// allows only tiny differences, so a piece being dragged is not matched.
    /// </summary>
    public void rotatePiece(int pieceIndex, bool rotateLeft = false)
    {
        List<Piece> pieces = pieceManager.getShowingPieces();
        Vector3 originalPoint = new Vector3(piecesInitialPosition[pieceIndex].position.x, piecesInitialPosition[pieceIndex].position.y, 1);
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] != null && pieces[i].transform.position == originalPoint)
            {
				rotatePiece(pieces[i], rotateLeft);
                break;
            }
        }
    }

    /// <summary>
    /// A GameObject with no Piece component is ignored.
    /// </summary>
    public void rotatePiece(GameObject pieceToRotate, bool rotateLeft = false)
    {
        Piece piece = pieceToRotate.GetComponent<Piece>();
        if (piece != null)
        {
            rotatePiece(piece, rotateLeft);
        }
    }

    /// <summary>
    /// Rotation, and its sound, happen only while the piece rests on one of the stock slots; the
    /// default direction is right.
    /// </summary>
    public void rotatePiece(Piece pieceToRotate, bool rotateLeft = false)
    {
        for (int j = 0; j < piecesInitialPosition.Length; j++)
        {
            Vector3 originalPoint = new Vector3(piecesInitialPosition[j].position.x, piecesInitialPosition[j].position.y, 1);
            if (pieceToRotate.transform.position == originalPoint)
            {
                AudioManager.PlayAudioWithId("girarPieza");

                if (!rotateLeft)
                    pieceToRotate.rotateToTheRight();
                else
                    pieceToRotate.rotateToTheLeft();
                break;
            }
        }
    }

    /// <summary>
    /// On a rejected drop the piece returns to its slot and input reopens. On an accepted drop
    /// input stays as afterPiecePositioned left it, and that method reopens it only when nothing
    /// matched. Input state is reset in both cases.
    /// </summary>
    private void OnPieceDropped(Piece piece)
    {
        if (!dropOnGrid(piece))
        {
            AudioManager.PlayAudioWithId("accionInvalida");
            inputPiece.returnSelectedToInitialState(true);
            allowGameInput(true);
        }
        inputPiece.reset();
    }


    /// <summary>
    /// A piece is accepted only when every one of its blocks has a free cell under it, so a partial
    /// overlap is rejected. The cell list is paired by index with the piece's squares.
    /// </summary>
    public bool dropOnGrid(Piece piece)
    {
        List<Cell> cellsUnderPiece = cellManager.getFreeCellsUnderPiece(piece);
        if (cellsUnderPiece.Count == piece.blocksCount)
        {
            putPiecesOnGrid(piece, cellsUnderPiece);
            afterPiecePositioned(piece, cellsUnderPiece);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Bomb-colored blocks are stored as BOMB type and all other blocks as the piece's current
    /// type. Each square is detached to the piece's parent and snapped onto its cell. It is then
    /// scaled from the cell's content sprite width, cached per color.
    /// </summary>
    private void putPiecesOnGrid(Piece piece, List<Cell> cellsUnderPiece)
    {
        lastPositionatedTransforms.Clear();
        Vector3 newPosition;
        float scaleForPiece = 0;
        for (int i = 0; i < piece.blocksCount; i++)
        {
            if (piece.colors[i] == Piece.EColor.BOMB)
            {
                cellManager.occupyAndConfigureCell(cellsUnderPiece[i], piece.squares[i], Piece.EType.BOMB, piece.colors[i], false);
            }
            else
            {
                cellManager.occupyAndConfigureCell(cellsUnderPiece[i], piece.squares[i], piece.currentType, piece.colors[i], false);
            }

            piece.squares[i].transform.SetParent(piece.transform.parent);
            piece.squaresSprite[i].sortingLayerName = "Pieces";
            newPosition = cellsUnderPiece[i].transform.position;
            piece.squares[i].transform.position = newPosition;

            if (!piecesScale.ContainsKey(piece.colors[i]))
            {
                scaleForPiece = (cellManager.screenPixelsWidth * cellManager.cellScalePercentage) / cellsUnderPiece[i].cachedContentSpriteRenderer.sprite.rect.width;
                scaleForPiece *= scalePercent;

                piecesScale.Add(piece.colors[i], scaleForPiece);
            }
            else
                scaleForPiece = piecesScale[piece.colors[i]];

            piece.squares[i].transform.localScale = new Vector3(scaleForPiece, scaleForPiece, scaleForPiece);

            lastPositionatedTransforms.Add(piece.squares[i].transform);
        }
    }

    /// <summary>
    /// A placement earns points equal to its block count. When the last shown piece is used,
    /// OnPiecesFinished fires and difficulty rises if the pool has at most piecesToShow − 1 left
    /// (with 3 shown, 2 or fewer); then a new stock is dealt.
    /// </summary>
    protected void afterPiecePositioned(Piece piece, List<Cell> cellsUnderPiece)
    {
        Match3Text newScoreText = null;
        AudioManager.PlayAudioWithId("piezaColocada");

        if (pieceManager.isAShowedPiece(piece))
        {
            pieceManager.removeFromShowedPieces(piece);
            
            if (pieceManager.piecesShowedCount == 0)
            {
                if (OnPiecesFinished != null)
                    OnPiecesFinished();

                if (pieceManager.getRemainingPiecesInPool() <= pieceManager.piecesToShow - 1)
                    increaseDifficulty();

                pieceManager.initializePiecesToShow(true);
            }

            newScoreText = showScoreTextAt(piece.transform.position - (Vector3.one * (cellManager.cellSize * 0.5f)), piece.blocksCount);
            newScoreText.setTextType(Match3Text.EScoreSize.SIZE_1, Match3Text.EScoreColor.COLOR_1);
        }

        // Groups are searched with a minimum size of 3, starting from the cells just filled.
        List<List<Cell>> matchedGroups = cellManager.searchAll3PlusSameColorNeighbors(3, cellsUnderPiece);

        if (matchedGroups.Count != 0)
        {
            evaluateMatch4Quest(matchedGroups);
            int pointsForMatch = 0;
            for (int i = 0; i < matchedGroups.Count; i++)
            {
               
                // Ordinary groups play the match animation from the cell of the latest drop; bomb
                // groups instead have each of their cells handed to the match animation as bombs.
                if (matchedGroups[i][0].contentColor != Piece.EColor.BOMB)
                {
                    matchAnimation.playMatchAnimation(getACellFromLastPositionated(matchedGroups[i]).transform, matchedGroups[i]);
                }
                else
                {
                    for (int j = 0; j < matchedGroups[i].Count; j++)
                    {
                        matchAnimation.setBomb(matchedGroups[i][j]);
                    }
                }

                if (matchedGroups[i].Count >= linesCreatedPoints.Count)
                    pointsForMatch = linesCreatedPoints[linesCreatedPoints.Count - 1];
                else
                    pointsForMatch = linesCreatedPoints[matchedGroups[i].Count - 1];
                
                newScoreText = showScoreTextAt(getACellFromLastPositionated(matchedGroups[i]).transform.position + (Vector3.one * (cellManager.cellSize * 0.5f)), pointsForMatch);
                newScoreText.configurateTextByQuantity(matchedGroups[i].Count);
                
            }
        }
        else
        {
            allowGameInput(true);
        }

        matchAnimation.animateScaleUpFor(lastPositionatedTransforms);
        // Bomb counters advance after every placement, whether or not anything matched.
        bombManager.advanceBombsCounter();

        if (_mustShowDebugInfo)
            Debug.Log("Starting Lose Conditions check:");

        // The lose check runs in a coroutine so it can wait for explosions, animations and dealing
        // to settle.
        StartCoroutine("checkIfLoseAfterWaiting");

        if (OnPiecePositionated != null)
            OnPiecePositionated();
    }

    /// <summary>
    /// Polls once per frame while a bomb is exploding, an animation plays, the game is paused or
    /// pieces are being created, then checks for a loss.
    /// </summary>
    protected IEnumerator checkIfLoseAfterWaiting()
    {
        if (_mustShowDebugInfo)
            Debug.Log("Starting Conditions: EXPLODING["+ bombManager.isAnyBombExploding +"] ANIMATING["+ matchAnimation.isAnimating +"] PAUSED["+ isGamePaused +"] CREATING PIECES["+ pieceManager.creatingPieces);
        while(bombManager.isAnyBombExploding || matchAnimation.isAnimating || isGamePaused || pieceManager.creatingPieces)
        {
            yield return 0;
            if (_mustShowDebugInfo)
                Debug.Log("Status: EXPLODING[" + bombManager.isAnyBombExploding + "] ANIMATING[" + matchAnimation.isAnimating + "] PAUSED[" + isGamePaused + "] CREATING PIECES[" + pieceManager.creatingPieces);
        }
        checkIfLose();
    }

    /// <summary>
    /// Keys each group by its color name; a repeated color gets the running counter appended so
    /// every group is counted. Two red groups and two blue groups give "RED", "RED0", "BLUE" and
    /// "BLUE1", so red and blue each advance twice and matches advances by 4.
    /// </summary>
    protected void evaluateMatch4Quest(List<List<Cell>> cellsMatch)
    {
        Dictionary<string, int> partialCount = new Dictionary<string, int>();
        int counter = 0;
        int elementCount = 0;
        for (int i = 0; i < cellsMatch.Count; i++)
        {
            if (partialCount.ContainsKey(cellsMatch[i][0].contentColor.ToString()))
            {
                partialCount.Add(cellsMatch[i][0].contentColor.ToString() + (counter++).ToString(), cellsMatch[i].Count);
            }
            else
                partialCount.Add(cellsMatch[i][0].contentColor.ToString(), cellsMatch[i].Count);

            elementCount += cellsMatch[i].Count;
        }

        foreach (KeyValuePair<string, int> dictionaryData in partialCount)
        {
           
            if (dictionaryData.Key.Contains(Piece.EColor.RED.ToString()))
            {
                MissionsManager.AdvanceMissionWithId("red", 1);

            }
            if (dictionaryData.Key.Contains(Piece.EColor.GREEN.ToString()))
            {
                MissionsManager.AdvanceMissionWithId("green", 1);

            }
            if (dictionaryData.Key.Contains(Piece.EColor.BLUE.ToString()))
            {
                MissionsManager.AdvanceMissionWithId("blue", 1);

            }
            if (dictionaryData.Key.Contains(Piece.EColor.PURPLE.ToString()))
            {
                MissionsManager.AdvanceMissionWithId("purple", 1);

            }
            if (dictionaryData.Key.Contains(Piece.EColor.PINK.ToString()))
            {
                MissionsManager.AdvanceMissionWithId("pink", 1);

            }
            if (dictionaryData.Key.Contains(Piece.EColor.GREY.ToString()))
            {
                MissionsManager.AdvanceMissionWithId("grey", 1);

            }

            // A SOFT group sets currencyMade to its size, and a later SOFT group overwrites it
            // rather than adding to it.
            if (dictionaryData.Key.Contains(Piece.EColor.SOFT.ToString()))
            {
                currencyMade = dictionaryData.Value;
            }
        }

        MissionsManager.AdvanceMissionWithId("matches", (uint)partialCount.Count);
       
    }

    /// <summary>
    /// Scans the latest drop's blocks in placement order and returns the first group cell sharing a
    /// position with one; returns null if none do.
    /// </summary>
    protected Cell getACellFromLastPositionated(List<Cell> cells)
    {
        Cell cellFinish = null;
        for (int i = 0; i < lastPositionatedTransforms.Count; i++)
        {
            for (int j = 0; j < cells.Count; j++)
            {
                if (cells[j].transform.position == lastPositionatedTransforms[i].position)
                {
                    cellFinish = cells[j];
                    return cellFinish;
                }
            }
        }
        return cellFinish;
    }

    /// <summary>
    /// Each neighbor holding a piece scores explodedBlockScore with delayed text and is then marked
    /// NONE. A SOFT neighbor sets currencyMade before its own score text, so the currency starts
    /// from that text.
    /// </summary>
    public void bombWillExplode(BombPower bomb)
    {
        AudioManager.PlayAudioWithId("explosionBomba");
        Match3Text newScoreText = null;
        for (int j = 0; j < bomb.neighborCells.Count; j++)
        {
            if (bomb.neighborCells[j].contentType == Piece.EType.PIECE)
            {
                if(bomb.neighborCells[j].contentColor == Piece.EColor.SOFT)
                {
                    currencyMade = 1;
                }


                newScoreText = showScoreTextAt(bomb.neighborCells[j].transform.position, explodedBlockScore, true);
                newScoreText.setTextType(Match3Text.EScoreSize.SIZE_1, Match3Text.EScoreColor.COLOR_1);
                bomb.neighborCells[j].contentType = Piece.EType.NONE;
            }
        }
    }

    /// <summary>
    /// Formats as remaining over maximum, for example "12/15".
    /// </summary>
    public string piecesRemaining()
    {
        return pieceManager.getRemainingPiecesInPool().ToString() + "/" + poolMaximum.ToString();
    }

    /// <summary>
    /// Each list is applied only while the new index is in range, so once a list runs out its last
    /// applied value stays. Here poolMaximum is the new pool size with nothing added.
    /// </summary>
    protected void increaseDifficulty()
    {
        difficulty++;
        if (difficulty < colorsDif.Count)
        {
            pieceManager.maxColor = colorsDif[difficulty];
        }
        if (difficulty < softCurrencyProbabilityDif.Count)
        {
            pieceManager.softCurrencyPercent = softCurrencyProbabilityDif[difficulty];
        }
        if (difficulty < bombsProbabilityDif.Count)
        {
            pieceManager.bombPercent = bombsProbabilityDif[difficulty];
        }

        currentPool = randomPieces.returnRandomPieces(difficulty);
        pieceManager.initializePiecesFromCSV(currentPool);
        poolMaximum = pieceManager.getRemainingPiecesInPool();

        if (OnDifficultyIncreased != null)
            OnDifficultyIncreased();
    }

    /// <summary>
    /// Raises the event, advances the score mission and adds to the current score, in that order.
    /// </summary>
    protected void addPoints(int amount)
    {
        if (OnPointsEarned != null)
            OnPointsEarned(amount);

        MissionsManager.AdvanceMissionWithId("score", (uint)amount);
        
        AddToCurrentScore((uint)amount);
    }

    /// <summary>
    /// Awarding the points is a side effect of this call. The text animates from the given point at
    /// z = 0 up to 2 units above it. Pending currency launches from this text.
    /// </summary>
    public Match3Text showScoreTextAt(Vector3 scorePosition, int score, bool useDelay = false)
    {
        Vector3 textPosition = new Vector3(scorePosition.x, scorePosition.y, scorePosition.z);

        addPoints(score);
        Match3Text newText = (Match3Text)scorePool.getFreeText();
        newText.myText.text = score.ToString();
        newText.myImage.enabled = true;
        scorePosition.z = 0;
        textPosition.y += 2;
        
        newText.startAnim(scorePosition, textPosition, useDelay);

        if (currencyMade > 0)
        {
            StartCoroutine("SpawnCurrencyRoutine", newText.myText.rectTransform);
        }

        return newText;
    }


    private void DespawnAllCurrency()
    {
        StopCoroutine("SpawnCurrencyRoutine");

        while(allSpawnedCurrency.Count > 0)
        {
            UICurrencyObject cObj = allSpawnedCurrency[0];

            cObj.StopAndDespawn();
            allSpawnedCurrency.RemoveAt(0);
        }
    }

	/// <summary>
	/// Takes and clears currencyMade at the start, then spawns in random batches clipped to the
	/// total. For 5 with maxCurrencyToSpawnPerTry 3, batches of 2, 2 and a clipped 1. A failed
	/// spawn is not counted but still waits, so it is retried.
	/// </summary>
	IEnumerator SpawnCurrencyRoutine(RectTransform spawnPosition)
	{
        int spawnedCurrency = 0;
        int currency = currencyMade;
        currencyMade = 0;

        while(spawnedCurrency < currency)
        {
            int currencyToSpawnThisTry = Random.Range(1, maxCurrencyToSpawnPerTry);

            if(spawnedCurrency + currencyToSpawnThisTry > currency)
            {
                currencyToSpawnThisTry = currency - spawnedCurrency;
            }

            for(uint i = 0; i < currencyToSpawnThisTry; i++)
            {
                PoolableObject Obj = ObjectManager.Spawn("Currency", spawnPosition.localPosition, Quaternion.identity, spawnedCurrencyHolder);

                if(Obj != null)
                {
                    UICurrencyObject cObj = Obj.ForceGet<UICurrencyObject>();
                    allSpawnedCurrency.Add(cObj);
                    cObj.CachedRectTransform.localScale = Vector3.one;
                    cObj.MoveFromTo(spawnPosition, spawnedCurrencyHolder, Random.Range(minSpawnRadius, maxSpawnRadius), Random.Range(minCurrencySpeed, maxCurrencySpeed), CurrencyFinished);
                    spawnedCurrency++;
                }

                yield return new WaitForSeconds(Random.Range(minWaitBetweenSpawns, maxWaitBetweenSpawns));
            }
        }

        currencyMade = 0;

        yield return 0;
	}

    /// <summary>
    /// Each object that arrives adds one currency to the player's data, then despawns and leaves
    /// the tracking list.
    /// </summary>
    void CurrencyFinished(UICurrencyObject cObj)
    {
        Manager<LocalDataManager<PlayerData>>.GetCastedInstance<DataManager>().AddCurrency(1);

        cObj.StopAndDespawn();
        allSpawnedCurrency.Remove(cObj);
    }

    /// <summary>
    /// The round is lost when no shown piece fits anywhere; input closes at once and the end is
    /// delayed by gameOver.
    /// </summary>
    protected void checkIfLose()
    {
        if (_mustShowDebugInfo)
            Debug.Log("Checking if Lose");
        bool canFitResult = false;
        canFitResult = checkIfIsPosiblePutPieces();
        if (_mustShowDebugInfo)
            Debug.Log("Can Fit Result[" + canFitResult + "]");
        if (!canFitResult)
        {
            Debug.Log("Ya perdio");
            StartCoroutine("gameOver");
            allowGameInput(false);            
        }
    }

    /// <summary>
    /// Waits gameOverTime, raises OnGameOver, then reports the final score; SetPreStartGameMode's
    /// StopAllCoroutines cancels a pending end.
    /// </summary>
    IEnumerator gameOver()
    {
        Debug.Log("Entre y esperare " + gameOverTime);
        yield return new WaitForSeconds(gameOverTime);

        if (OnGameOver != null)
            OnGameOver();
        
        Debug.Log("Llamare gamEnded");
        GameEndedWithScore(currentScore);
    }

    public bool checkIfIsPosiblePutPieces()
    {
        return cellManager.checkIfOnePieceCanFit(pieceManager.getShowingPieces());
    }

    public void allowGameInput(bool allowInput = true)
    {
        inputPiece.allowInput = allowInput;
    }
}
