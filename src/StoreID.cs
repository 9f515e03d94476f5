/*
 * Serializable pairing of one store-specific product id with its related IAP_STORE values.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreID 
{
	public string storeSpecificId;
	
	public IAP_STORE[] relatedStores;
}
