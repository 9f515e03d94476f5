/// <summary>
/// Four sub-item pick modes; Unique holds zero, so it is the default.
/// </summary>
public enum SubItemPickMode
{
	Unique = 0,
	Random = 1,
	Ordered = 2,
	InverseOrdered = 3
}
