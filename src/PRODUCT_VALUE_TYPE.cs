/// <summary>
/// Four product value types, with explicit integer values from zero to three.
/// </summary>
public enum PRODUCT_VALUE_TYPE
{
	SOFT_CURRENCY = 0,
	HARD_CURRENCY = 1,
	NO_ADS = 2,
	OTHER = 3
}
