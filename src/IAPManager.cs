/*
 * Keeps the product list in step with StoreBilling and the saved IAPData. StartManager registers
 * every product's store id, and a promo id when the product has one. Purchases, restores and price
 * lookups then translate between product ids and those store ids. Store answers come back through
 * OnPurchaseAnswered or OnPurchasesRestored, and both lead into Deliver, which records, credits
 * and announces the product. The promotion is driven by the pop-up counters: CheckPromoStart sets
 * a saved end date once, Update checks it every second, and EndPromo clears it when it lapses or
 * the promoted product is bought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data;

/// <summary>
/// In-app purchases through the store's billing: prices and values of the products, buying and
/// restoring, and a no-ads promotion that starts once the store pop-ups have shown enough times.
/// A paid purchase is delivered here: coins are credited, or no-ads is set, once.
/// </summary>
public class IAPManager : LocalDataManager<IAPData>
{
	/// <summary>
	/// valueDelivered is the product's configured value, for instance the coin count of a
	/// SOFT_CURRENCY product.
	/// </summary>
	public delegate void ProductPurchased(PRODUCT_VALUE_TYPE productType, uint valueDelivered);
	public static ProductPurchased OnProductPurchased;
	public delegate void PromoEnded();
	public static PromoEnded OnPromoEnded;
	public delegate void PromoCooldownChanged();
	public static PromoCooldownChanged OnPromoCooldownChanged;

	public IAP_STORE currentStore = IAP_STORE.GOOGLEPLAY;
	public IAPProduct[] products;

	// The promotion: on promoProductId, starts when both store pop-ups together have shown
	// popUpsShowedToStartPromo times, once, and lasts promoDurationInMinutes.
	public string promoProductId = "NoAds";
	public uint popUpsShowedToStartPromo = 3;
	public double promoDurationInMinutes = 60;

	/// <summary>
	/// Seconds gathered since the last promotion tick; each tick resets it to zero, so any part
	/// beyond one second is dropped.
	/// </summary>
	private float promoTickTimer = 0;

	public static IAPManager GetIAPManager()
	{
		return GetCastedInstance<IAPManager>();
	}

	public override void StartManager()
	{
		if (alreadystarted)
		{
			return;
		}
		base.StartManager();

		if (products != null)
		{
			for (int i = 0; i < products.Length; i++)
			{
				// Each product is registered under its id for currentStore, so currentStore must
				// be set before StartManager runs.
				StoreBilling.AddProduct(GetStoreId(products[i], false), products[i].price, products[i].consumable);
				if (products[i].promoStoreIds != null && products[i].promoStoreIds.Length > 0)
				{
					// The promo variant is registered at promoPrice under its own store id, so
					// both prices exist in the store at the same time.
					StoreBilling.AddProduct(GetStoreId(products[i], true), products[i].promoPrice, products[i].consumable);
				}
			}
		}
	}

	void Update()
	{
		// A promoEndDate of 0 means no promotion, so Update stays idle until CheckPromoStart sets
		// a date.
		if (!alreadystarted || currentData.promoEndDate == 0)
		{
			return;
		}
		// Once a second the promotion's countdown is told, or its end.
		promoTickTimer += Time.deltaTime;
		if (promoTickTimer < 1f)
		{
			return;
		}
		promoTickTimer = 0;
		if (IsPromoActive())
		{
			if (OnPromoCooldownChanged != null)
			{
				OnPromoCooldownChanged();
			}
		}
		else
		{
			// An expired promotion, or one whose product has since been bought, is ended on the
			// next tick.
			EndPromo();
		}
	}

	public string GetCurrentPriceString(string productId)
	{
		IAPProduct product = GetProduct(productId);
		if (product == null)
		{
			return string.Empty;
		}
		// While the promotion is on for this product, the promo store id is asked, so the
		// discounted price is shown.
		return StoreBilling.GetPriceString(GetStoreId(product, IsPromoOn(product)));
	}

	public uint GetCurrentValue(string productId)
	{
		IAPProduct product = GetProduct(productId);
		// The value ignores the promotion: both store ids of a product deliver the same value.
		return product != null ? product.value : 0;
	}

	public bool HasPurchasedProductWithId(string productId)
	{
		// Deliver records only non-consumables, so this is always false for consumable products.
		return currentData.purchasedProducts.Contains(productId);
	}

	public void BuyProductWithId(string productId)
	{
		IAPProduct product = GetProduct(productId);
		if (product == null)
		{
			Debug.LogWarning("IAPManager: no product [" + productId + "]");
			return;
		}
		if (!product.consumable && HasPurchasedProductWithId(productId))
		{
			Debug.Log("IAPManager: [" + productId + "] is already bought");
			return;
		}
		// The answer comes to OnPurchaseAnswered with the store id used here, which maps back to
		// this product.
		StoreBilling.Purchase(GetStoreId(product, IsPromoOn(product)), OnPurchaseAnswered);
	}

	public void RestorePurchases()
	{
		StoreBilling.RestorePurchases(OnPurchasesRestored);
	}

	public bool IsPromoActive()
	{
		// Turns false as soon as the promoted product is owned, even before EndPromo clears the
		// date.
		return currentData.promoEndDate != 0 && !HasPurchasedProductWithId(promoProductId) && SessionManager.GetNow() < DateTime.FromBinary(currentData.promoEndDate);
	}

	public TimeSpan GetTimeTillPromoEnd(DateTime now)
	{
		if (currentData.promoEndDate == 0)
		{
			return TimeSpan.Zero;
		}
		// Measured from the caller's now: with an end at 10:30, a now of 10:20 gives 10 minutes
		// and a now of 10:40 gives zero.
		TimeSpan left = DateTime.FromBinary(currentData.promoEndDate) - now;
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	public void AddIAPPopUpShowed()
	{
		currentData.iapPopUpShowed++;
		CheckPromoStart();
		// Saving after CheckPromoStart also keeps a newly set end date.
		saveLocalData(false);
	}

	public void AddIAPMiniPopUpShowed()
	{
		currentData.iapMiniPopUpShowed++;
		CheckPromoStart();
		saveLocalData(false);
	}

	private void CheckPromoStart()
	{
		// promoAlreadyStarted stays true after the promotion ends, so the promotion runs only
		// once; it also never starts for an owned or unlisted promo product.
		if (currentData.promoAlreadyStarted || HasPurchasedProductWithId(promoProductId) || GetProduct(promoProductId) == null)
		{
			return;
		}
		// With popUpsShowedToStartPromo at 3, two full pop-ups and one mini pop-up give 2 + 1 = 3
		// and start it.
		if (currentData.iapPopUpShowed + currentData.iapMiniPopUpShowed >= popUpsShowedToStartPromo)
		{
			currentData.promoAlreadyStarted = true;
			// Stored through DateTime.ToBinary so it saves as a number; a current date never gives
			// 0, which stays the no-promotion marker.
			currentData.promoEndDate = SessionManager.GetNow().AddMinutes(promoDurationInMinutes).ToBinary();
			// Restarting the timer makes the first countdown tick come a full second later.
			promoTickTimer = 0;
			if (_mustShowDebugInfo)
			{
				Debug.Log("IAPManager: promotion on [" + promoProductId + "] until [" + DateTime.FromBinary(currentData.promoEndDate) + "]");
			}
		}
	}

	private void EndPromo()
	{
		currentData.promoEndDate = 0;
		saveLocalData(false);
		if (OnPromoEnded != null)
		{
			OnPromoEnded();
		}
	}

	private void OnPurchaseAnswered(string storeId, bool paid)
	{
		IAPProduct product = GetProductByStoreId(storeId);
		// A cancelled or failed purchase, or a store id that matches no product, delivers nothing.
		if (!paid || product == null)
		{
			Debug.Log("IAPManager: purchase of [" + storeId + "] not completed");
			return;
		}
		Deliver(product);
	}

	private void OnPurchasesRestored(List<string> storeIds)
	{
		for (int i = 0; i < storeIds.Count; i++)
		{
			IAPProduct product = GetProductByStoreId(storeIds[i]);
			// Consumables are skipped so restoring never credits coins again, and products already
			// recorded are not delivered twice.
			if (product != null && !product.consumable && !HasPurchasedProductWithId(product.productId))
			{
				Deliver(product);
			}
		}
	}

	private void Deliver(IAPProduct product)
	{
		if (!product.consumable)
		{
			// Recording a non-consumable before saving is what blocks buying it again and
			// delivering it twice on restore.
			currentData.purchasedProducts.Add(product.productId);
		}
		saveLocalData(false);

		if (product.valueType == PRODUCT_VALUE_TYPE.SOFT_CURRENCY)
		{
			DataManager.GetDataManager().AddCurrency(product.value);
		}
		else if (product.valueType == PRODUCT_VALUE_TYPE.NO_ADS)
		{
			DataManager.GetDataManager().SetNoAdsAsPurchased();
		}
		Debug.Log("IAPManager: delivered [" + product.productId + "] (" + product.valueType + " " + product.value + ")");

		// Buying the promoted product ends its promotion.
		if (product.productId == promoProductId && currentData.promoEndDate != 0)
		{
			EndPromo();
		}
		if (OnProductPurchased != null)
		{
			OnProductPurchased(product.valueType, product.value);
		}
	}

	private bool IsPromoOn(IAPProduct product)
	{
		// False for products without promo ids, so they always use their normal store id and
		// price.
		return product.productId == promoProductId && product.promoStoreIds != null && product.promoStoreIds.Length > 0 && IsPromoActive();
	}

	private IAPProduct GetProduct(string productId)
	{
		if (products != null)
		{
			for (int i = 0; i < products.Length; i++)
			{
				if (products[i].productId == productId)
				{
					return products[i];
				}
			}
		}
		return null;
	}

	private IAPProduct GetProductByStoreId(string storeId)
	{
		if (products != null)
		{
			for (int i = 0; i < products.Length; i++)
			{
				// A store answer may carry either the normal or the promo id; both map to the same
				// product, the first listed.
				if (GetStoreId(products[i], false) == storeId || GetStoreId(products[i], true) == storeId)
				{
					return products[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The product's id on the current store (its promo id when asked): the StoreID listing the
	/// store, or else the product id.
	/// </summary>
	private string GetStoreId(IAPProduct product, bool promo)
	{
		StoreID[] storeIds = promo ? product.promoStoreIds : product.storeIds;
		if (storeIds != null)
		{
			for (int i = 0; i < storeIds.Length; i++)
			{
				if (storeIds[i].relatedStores != null && Array.IndexOf(storeIds[i].relatedStores, currentStore) >= 0)
				{
					return storeIds[i].storeSpecificId;
				}
			}
		}
		// For example, product NoAds with no StoreID for currentStore gives NoAds, or NoAds_promo
		// when the promo id is asked; StartManager registers that promo id only when promoStoreIds
		// is not empty.
		return promo ? product.productId + "_promo" : product.productId;
	}
}
