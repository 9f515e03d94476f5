using System;
using System.Collections.Generic;

/// <summary>
/// What IAPManager keeps: the products bought (those bought once for good), how often the store
/// pop-ups showed, and the promotion (its end as DateTime.ToBinary, 0 when none runs).
/// </summary>
[Serializable]
public class IAPData : Data.BasicData
{
	public List<string> purchasedProducts;
	public uint iapPopUpShowed;
	public uint iapMiniPopUpShowed;
	public bool promoAlreadyStarted;
	public long promoEndDate;

	public IAPData() : base()
	{
		purchasedProducts = new List<string>();
	}
}
