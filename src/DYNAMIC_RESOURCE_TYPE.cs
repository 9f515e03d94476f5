/// <summary>
/// Four dynamic resource kinds; AUTOMATIC holds zero, the enum's default value.
/// </summary>
public enum DYNAMIC_RESOURCE_TYPE
{
	AUTOMATIC = 0,
	IMAGE = 1,
	SPRITE = 2,
	TEXT = 3
}
