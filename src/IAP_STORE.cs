/// <summary>
/// Store identifiers: NONE is zero, the enum's default, and seven stores follow it.
/// </summary>
public enum IAP_STORE
{
	NONE = 0,
	GOOGLEPLAY = 1,
	APPLEAPPSTORE = 2,
	WINDOWSSTORE = 3,
	TIZENSTORE = 4,
	SAMSUNGAPPS = 5,
	AMAZONAPPS = 6,
	MACAPPSTORE = 7
}
