using System.Collections.Generic;

/// <summary>
/// Contains relative-to-origin coordinates for the <c>SquareCoordinates</c>.
/// </summary>
[System.Serializable]
public class SquareCoordinates
{
    /// <summary>
    /// The coordinates.
    /// </summary>
    public List<UnityEngine.Vector2> coordinates;
}
