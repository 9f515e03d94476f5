/// <summary>
/// Three mission sprite types, with fixed integer values starting at zero.
/// </summary>
public enum MISSION_SPRITE_TYPE
{
	SKIN = 0,
	THEME = 1,
	UNIVERSAL = 2
}
