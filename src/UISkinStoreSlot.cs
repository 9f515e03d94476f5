/*
 * Shows one skin in the store as either locked with a price or unlocked with its sprite, plus an
 * equipped marker. Init must run first to give it the skin data and the store screen. A press buys
 * the skin if locked or equips it if owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinStoreSlot : CachedMonoBehaviour {
	private SkinStoreData relatedSkinData;

	public Image blockedImage;
	public Image skinImage;
	public Image skinEquippedImage;

	public Text priceText;

	public GameObject blockedHolder;
	public GameObject unblockedHolder;
	public GameObject equippedHolder;

	private UIScreenInGameStore storeScreenManager;

	public UISkinStoreSlot() {
	}

	public void Init(SkinStoreData data, UIScreenInGameStore storeScreenManager) {
		this.storeScreenManager = storeScreenManager;

		relatedSkinData = data;
		UpdateSlot();
	}

	public void UpdateSlot() {
		blockedImage.color = relatedSkinData.relatedColor;
		priceText.text = relatedSkinData.price.ToString();
		skinEquippedImage.color = relatedSkinData.relatedColor;

		blockedHolder.SetActive (!relatedSkinData.isPurchased);
		unblockedHolder.SetActive (relatedSkinData.isPurchased);

		// The sprite is looked up only the first time the slot is drawn as purchased.
		if (relatedSkinData.isPurchased && skinImage.sprite == null) {
			skinImage.sprite = StoreManager.GetStoreManager ().GetSkinSprite (relatedSkinData);
		}

		equippedHolder.SetActive (relatedSkinData.isEquipped);
	}

	public bool IsSkinRelated(string skinId) {
		// Lets the store find the slot for a given skin id.
		return relatedSkinData.skinId == skinId;
	}

	public void OnSlotPressed() {
		if (relatedSkinData.isPurchased) {
			OnEquipPressed ();
		} else {
			OnUnlockPressed ();
		}
	}

	public void OnUnlockPressed() {
		// A failed purchase plays the invalid sound and leaves the slot unchanged.
		if (StoreManager.GetStoreManager().TryBuySkin(relatedSkinData.skinId)) {
			if (storeScreenManager != null) {
				// The moving-slot effect is skipped when Init was given no store screen.
				storeScreenManager.CreateMovingSlot(CachedRectTransform, relatedSkinData.relatedColor);
			}
			AudioManager.PlayAudioWithId("boton");
			UpdateSlot();
		} else {
			AudioManager.PlayAudioWithId("accionInvalida");
		}
	}

	public void OnEquipPressed() {
		AudioManager.PlayAudioWithId("boton");
		// Does not redraw this slot; the equipped marker changes on the next UpdateSlot.
		StoreManager.GetStoreManager().SetUniqueSkin(relatedSkinData.skinId);
	}
}
