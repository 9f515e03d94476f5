/// <summary>
/// Three ad format kinds, with explicit integer values starting at zero.
/// </summary>
public enum AD_FORMATS
{
	BANNER = 0,
	INTERSTITIAL = 1,
	REWARDED_VIDEO = 2
}
