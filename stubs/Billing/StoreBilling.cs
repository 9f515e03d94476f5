// Stand-in for the store's billing service (Unity IAP over Google Play / the App Store): the
// products the game registers, each with its price; a purchase is answered as not paid (the buyer
// cancels) unless a test's own call has set PayingForTests; restore answers with the
// non-consumable products that were paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingProduct
{
	public string storeId;
	public string price;
	public bool consumable;
}

public static class StoreBilling
{
	/// <summary>Only tests set this: while it is set a purchase is paid.</summary>
	public static bool PayingForTests = false;

	private static readonly Dictionary<string, BillingProduct> products = new Dictionary<string, BillingProduct>();
	private static readonly List<string> paidNonConsumables = new List<string>();

	public static void AddProduct(string storeId, string price, bool consumable)
	{
		BillingProduct product = new BillingProduct();
		product.storeId = storeId;
		product.price = price;
		product.consumable = consumable;
		products[storeId] = product;
	}

	/// <summary>The product's price as the store shows it; empty for a product it does not know.</summary>
	public static string GetPriceString(string storeId)
	{
		BillingProduct product;
		if (storeId != null && products.TryGetValue(storeId, out product))
		{
			return product.price;
		}
		return string.Empty;
	}

	/// <summary>Buys the product; onResult(storeId, paid) answers before this returns.</summary>
	public static void Purchase(string storeId, Action<string, bool> onResult)
	{
		BillingProduct product;
		bool paid = false;
		if (storeId == null || !products.TryGetValue(storeId, out product))
		{
			Debug.Log("[Billing] purchase of unknown product " + storeId + " failed");
		}
		else if (!PayingForTests)
		{
			Debug.Log("[Billing] purchase of " + storeId + " (" + product.price + ") not paid: cancelled");
		}
		else
		{
			paid = true;
			if (!product.consumable && !paidNonConsumables.Contains(storeId))
			{
				paidNonConsumables.Add(storeId);
			}
			Debug.Log("[Billing] purchase of " + storeId + " (" + product.price + ") paid");
		}
		onResult(storeId, paid);
	}

	/// <summary>onRestored gets the store ids of the non-consumable products paid.</summary>
	public static void RestorePurchases(Action<List<string>> onRestored)
	{
		Debug.Log("[Billing] restoring " + paidNonConsumables.Count + " purchases");
		onRestored(new List<string>(paidNonConsumables));
	}

	/// <summary>Forgets every product and payment and stops paying (for tests).</summary>
	public static void Reset()
	{
		PayingForTests = false;
		products.Clear();
		paidNonConsumables.Clear();
	}
}
