using System;

/// <summary>
/// An in-app product as the game sells it: its id, what it delivers and how much, its ids and
/// price on each store, and, for a promotion, the promo ids and price.
/// </summary>
[Serializable]
public class IAPProduct
{
	public string productId;
	public PRODUCT_VALUE_TYPE valueType;
	public uint value;
	public bool consumable;
	public string price;
	public StoreID[] storeIds;
	public string promoPrice;
	public StoreID[] promoStoreIds;
}
