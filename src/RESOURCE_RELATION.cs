/// <summary>
/// Two resource relations: THEME at zero is the default, and SKIN is one.
/// </summary>
public enum RESOURCE_RELATION
{
	THEME = 0,
	SKIN = 1
}
