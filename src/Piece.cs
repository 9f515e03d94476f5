using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The basic piece of the game.
/// It manages the spawning of squares and handles the colors/bomb/letters changes.
/// Each <c>Piece</c> should have <c>coordinatesForEvaluation</c> and <c>coordinatesForPosition</c> 
/// configured accordingly to the number of coordinates for each rotation.
/// </summary>
public class Piece : MonoBehaviour
{
    public enum EColor
    {
        NONE,
        RED,
        PINK,
        GREEN,
        BLUE,
        PURPLE,
        GREY,
        SOFT,
        BOMB
    }
    public enum EType
    {
        NONE,
        PIECE,
        BOMB,
        MATCH,
        LETTER
    }

    public ElementMoveAC moveAnim;
    public ElementScaleAC scaleAnim;

    /// <summary>
    /// The block spawn I.
    /// </summary>
    public string blockSpawnID;
    /// <summary>
    /// The blocks count.
    /// <c>Piece</c> prefab has a fixed amount of blocks, this number should match that amount always.
    /// </summary>
    public int blocksCount;

    public Sprite SPRITE_SOFTCURRENCY;
    /// <summary>
    /// Pool of Squares
    /// </summary>
    public GameObject[] squares;
    /// <summary>
    /// Each Square Sprite Color
    /// </summary>
    public EColor[] colors;

    /// <summary>
    /// Cached reference to each square sprite renderer.
    /// </summary>
    public SpriteRenderer[] squaresSprite;
    /// <summary>
    /// Initial type for the piece start
    /// </summary>
    public EType starterType;
    protected EType _currentType;

    protected Color rendererColor;
    protected EColor previousColor;
    /// <summary>
    /// After a type change this holds the colour rolled for the last square.
    /// </summary>
    public EColor currentColor;
    /// <summary>
    /// Maximium number of colors to appear. Ranging from 1 to 3 for colors, <c>EColor.SOFT</c>, <c>EColor.BOMB</c>.
    /// Letter is disabled.
    /// </summary>
    public int maxColorAvailable;
    /// <summary>
    /// Maximum percent range for <c>EColor.SOFT</c>
    /// </summary>
    public int currentPercent4SoftCurrency;
    /// <summary>
    /// Maximum percent range for <c>EColor.BOMB</c>
    /// </summary>
    public int currentPercent4Bomb;
    public float distanceBetweenSquares;
    [HideInInspector]
    public int createdIndex;
    [HideInInspector]
    public Vector3 positionOnScene;
    [HideInInspector]
    public Vector3 initialPieceScale;

    /// <summary>
    /// All the positions for each rotation. Not all the blocks are always present on every rotation.
    /// </summary>
    /// <value>The coordinates for position.</value>
    public List<SquareCoordinates> coordinatesForPosition;
    /// <summary>
    /// How many squares are occuppied and their positions for each rotation.
    /// </summary>
    /// <value>The coordinates for evaluation.</value>
    public List<SquareCoordinates> coordinatesForEvaluation;
    protected int currentRotation = 0;

    /// <summary>
    /// Spawns the blockPool based on the <c>blockSpawnID</c> attribute and prepares the sprites based on 
    /// the <c>starterType</c>. This method should be called before trying to use the <c>Piece</c>.
    /// </summary>
    public void init()
    {
        // Both arrays are rebuilt at blocksCount. init drops the old references without despawning
        // them, so call resetPiece first if squares already exist.
        squares = new GameObject[blocksCount];
        squaresSprite = new SpriteRenderer[blocksCount];
        for (int i = 0; i < blocksCount; ++i)
        {
            squares[i] = ObjectManager.Spawn(blockSpawnID).gameObject;

            squares[i].transform.SetParent(transform);
            squaresSprite[i] = squares[i].GetComponent<SpriteRenderer>();
        }
        // Must come after the spawn loop, because setting currentType rolls a colour per square
        // and reads squares and squaresSprite.
        currentType = starterType;
    }

    /// <summary>
    /// The current rotation.
    /// </summary>
    /// <value>The current rotation.</value>
    public int CurrentRotation
    {
        get
        {
            return currentRotation;
        }
    }

    protected void updateSpriteBasedOnType()
    {
        // Rebuilt on every type change, so all colours are rerolled, indexed in the same order as
        // squaresSprite.
        colors = new EColor[squares.Length];
        int i = 0;
        foreach (SpriteRenderer squareSprite in squaresSprite)
        {
            // Random.Range with ints excludes the upper bound, so this yields 1 to
            // maxColorAvailable and never NONE. Example: 3 gives RED, PINK or GREEN, while 7 or 8
            // already reach SOFT or BOMB.
            currentColor = (EColor)Random.Range(1, maxColorAvailable + 1);
            // Each roll is 1 to 100, so a value of 25 means a 25% chance. The bomb roll happens
            // only when the soft roll fails: soft 10 and bomb 20 give a bomb on 0.9 × 0.2 = 18% of
            // squares.
            if (Random.Range(1, 101) <= currentPercent4SoftCurrency)
            {
                currentColor = EColor.SOFT;
            }
            else if (Random.Range(1, 101) <= currentPercent4Bomb)
            {
                currentColor = EColor.BOMB;
            }
            colors[i] = currentColor;
            ++i;
            setSpriteByCurrentColor(squareSprite, currentColor);
        }
    }

    /// <summary>
    /// Sets the sprite using the same color as a particular block.
    /// </summary>
    /// <param name="squareSpriteIndex">Index of the square whose current sprite is going to be changed.</param>
    /// <param name="colorIndex">Index of the square whose color is going to be used.</param>
    public void setSpriteByCurrentColor(int squareSpriteIndex, int colorIndex)
    {
        setSpriteByCurrentColor(squaresSprite[squareSpriteIndex], colors[colorIndex]);
    }

    /// <summary>
    /// Sets the sprite color based on the color parameter.
    /// </summary>
    /// <param name="squareSprite">Square sprite.</param>
    /// <param name="color">Color.</param>
    public void setSpriteByCurrentColor(SpriteRenderer squareSprite, EColor color)
    {
        Sprite colorSprite = Manager<PieceManager>.GetInstance().getSpriteByCurrentColor(color);
        // A colour without a sprite leaves the square's previous sprite in place.
        if (colorSprite == null)
        {
            return;
        }
        squareSprite.sprite = colorSprite;
    }

    /// <summary>
    /// The current type of the piece: <c>EType</c>
    /// </summary>
    /// <value>The type of the current.</value>
    public EType currentType
    {
        get
        {
            return _currentType;
        }
        set
        {
            // Any assignment, even of the same value, also overwrites starterType and rerolls
            // every square's colour.
            starterType = value;
            _currentType = value;
            updateSpriteBasedOnType();
        }
    }

    /// <summary>
    /// Initializes the piece to a random rotation for the instance given squares size.
    /// </summary>
    /// <param name="squaresSize">Squares size.</param>
    public void initializeRandomRotation(float squaresSize)
    {
        distanceBetweenSquares = squaresSize;
        // The integer range excludes the upper bound, so this picks 0 to Count - 1.
        currentRotation = Random.Range(0, coordinatesForPosition.Count);
        updateToRotation();
    }

    /// <summary>
    /// Rotates to the left.
    /// </summary>
    public void rotateToTheLeft()
    {
        currentRotation--;
        // Wraps from 0 to the last rotation, while rotateToTheRight wraps the other way.
        if (currentRotation <= -1)
        {
            currentRotation = coordinatesForPosition.Count - 1;
        }
        updateToRotation();
    }

    /// <summary>
    /// Rotates to the right.
    /// </summary>
    public void rotateToTheRight()
    {
        currentRotation++;
        if (currentRotation >= coordinatesForPosition.Count)
        {
            currentRotation = 0;
        }
        updateToRotation();
    }

    /// <summary>
    /// Updates all the blockPool position based on the current rotation.
    /// </summary>
    public void updateToRotation()
    {
        Vector3 squarePositionCoordinate = Vector3.zero;
        for (int i = 0; i < squares.Length; ++i)
        {
            // Every square is reactivated. Each rotation's coordinate list needs at least
            // squares.Length entries.
            squares[i].SetActive(true);
            squarePositionCoordinate = new Vector3(coordinatesForPosition[currentRotation].coordinates[i].x, coordinatesForPosition[currentRotation].coordinates[i].y, 0);
            // Example: coordinate (1, -2) with distanceBetweenSquares 0.5 gives local position
            // (0.5, -1, 0).
            squares[i].transform.localPosition = squarePositionCoordinate * distanceBetweenSquares;
        }
    }

    /// <summary>
    /// Gets the local position of a particular block.
    /// </summary>
    /// <returns>The block position at.</returns>
    /// <param name="positionIndex">Position index.</param>
    public Vector3 GetBlockPositionAt(int positionIndex)
    {
        Vector3 squarePositionCoordinate = new Vector3(coordinatesForPosition[currentRotation].coordinates[positionIndex].x, coordinatesForPosition[currentRotation].coordinates[positionIndex].y, 0);
        return squarePositionCoordinate * distanceBetweenSquares;
    }

    /// <summary>
    /// Gets the <c>SquareCoordinates</c> for the current rotation.
    /// </summary>
    /// <returns>The evaluation coordinates.</returns>
    public SquareCoordinates getevaluationCoordinates()
    {
        return getevaluationCoordinates(currentRotation);
    }

    /// <summary>
    /// Gets the evaluation coordinates.
    /// </summary>
    /// <returns>The evaluation coordinates.</returns>
    /// <param name="rotationIndex">Rotation index.</param>
    public SquareCoordinates getevaluationCoordinates(int rotationIndex)
    {
        return coordinatesForEvaluation[rotationIndex];
    }

    /// <summary>
    /// Despawns all <c>BlockPoolableObject</c> inside the <c>Piece</c> so they can be returned
    /// back to the pool and reused for other <c>Piece</c>.
    /// </summary>
    public void resetPiece()
    {
        for (int i = 0; i < squares.Length; ++i)
        {
            ObjectManager.Despawn(squares[i].GetComponent<BlockPoolableObject>());
            // Unparented so the pooled square no longer moves with this piece.
            squares[i].transform.SetParent(null);
        }
        clearSquaresReferences();
    }

    /// <summary>
    /// Clears the references to the <c>BlockPoolableObject</c> inside of the <c>Piece</c>.
    /// </summary>
    public void clearSquaresReferences()
    {
        // The arrays are left empty rather than null, so loops over them run zero times until init
        // spawns new squares.
        System.Array.Resize(ref squares, 0);
        System.Array.Resize(ref squaresSprite, 0);
    }
}
