/*
 * Shows one theme in the store, covering it with lock blocks until it is purchased and all its
 * pieces are shown. Init stores the data and sprite, then UpdateSlot draws the blocks. When pieces
 * are pending, a coroutine opens them one at a time, lowering pendingPieces and the counter text,
 * then saves the store data. OnDisable ends the animation and treats any remaining pending pieces
 * as shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIThemeStoreSlot : CachedMonoBehaviour {
	private ThemeStoreData relatedThemeData;
	public Image equippedImage;

	public GameObject blockedHolder;
	public ElementImageColorChangeAC grid;
	public ElementScaleAC[] blocks;
	public GameObject equippedHolder;
	public GameObject unlockTextHolder;
	public Text unlockText;
	public Image themeBackground;
	public Image themeImage;

	public Color UnselectedColor = Color.white;
	public Color SelectedColor = Color.white;

	private float waitBeforeUnlockAnimation = 0.5f;

	public UIThemeStoreSlot() {
	}

	public void Init(ThemeStoreData data, string currentUnlockingThemeId, float waitBeforeUnlockAnimation) {
		relatedThemeData = data;
		themeImage.sprite = StoreManager.GetStoreManager().GetThemeSpriteByName(data.spriteName);
		this.waitBeforeUnlockAnimation = waitBeforeUnlockAnimation;

		UpdateSlot(currentUnlockingThemeId);
	}

	public ThemeStoreData GetThemeData() {
		return relatedThemeData;
	}

	public void UpdateSlot(string currentUnlockingThemeId) {
		equippedImage.color = relatedThemeData.relatedColor;

		// The theme stays covered while it is unpurchased or pieces are still waiting to animate.
		blockedHolder.SetActive (!relatedThemeData.isPurchased || relatedThemeData.pendingPieces != 0);

		int currentActiveBlocksCount = 0; 

		if (blockedHolder.activeSelf) {
			grid.SwitchAnimation (false);

			// If there are more blocks than needed pieces, the loop is skipped, blocks keep their
			// state and the counter reads 0.
			if (blocks.Length <= relatedThemeData.neededPieces) {
				for (int c = 0; c < blocks.Length; c++) {
					// A block stays locked from index unlocked minus pending onward, e.g. 5
					// unlocked, 2 pending and 8 blocks leaves blocks 3 to 7 active, so the text
					// shows 5.
					bool mustBeActive = c >= (relatedThemeData.unlockedPieces - relatedThemeData.pendingPieces);
					blocks [c].CachedGameObject.SetActive (mustBeActive);
					if (mustBeActive) {
						blocks [c].ResetAnimation ();
						currentActiveBlocksCount++;
					}
				}
			}
		}

		equippedHolder.SetActive (relatedThemeData.isEquipped);

		if (relatedThemeData.isEquipped) {
			themeBackground.color = SelectedColor;
		} else {
			themeBackground.color = UnselectedColor;
		}

		unlockTextHolder.SetActive (!relatedThemeData.isPurchased || relatedThemeData.pendingPieces != 0);
		unlockText.text = Manager<GameTextManager>.GetInstance ().multipleReplace (GameTextManager.GetTextByID ("unlockTheme"), new string[] { "{{pieces}}" }, new string[] { currentActiveBlocksCount.ToString() });

		if (relatedThemeData.pendingPieces > 0) {
			// A refresh restarts a running animation: two would both count the pending pieces down.
			StopCoroutine ("DoUnlockAnimation");
			StartCoroutine ("DoUnlockAnimation");
		}
	}

	private IEnumerator DoUnlockAnimation() {
		// Waits a frame, then the configured delay, before opening any block.
		yield return 0;
		yield return new WaitForSeconds (waitBeforeUnlockAnimation);

		int activeLocks = CountActiveLocks ();
		
		uint startingLock = relatedThemeData.unlockedPieces - relatedThemeData.pendingPieces;
		for (int c = 0; c < blocks.Length; c++) { 
			bool canAnimate = blocks [c].CachedGameObject.activeSelf;
			if (canAnimate) {
				// Opens only the pending range, e.g. blocks 3 and 4 in the example above, so the
				// counter goes from 5 to 4 to 3.
				bool needAnimation = c >= startingLock && c < relatedThemeData.unlockedPieces;
				if (needAnimation) {
					// Decremented before the wait, so the data already counts the piece as shown
					// if the animation is cut short.
					relatedThemeData.pendingPieces--;

					blocks [c].SwitchAnimation (true);
					AudioManager.PlayAudioWithId ("abrirPopUp");
					yield return new WaitForSeconds (blocks [c].duration);

					activeLocks--;
					unlockText.text = Manager<GameTextManager>.GetInstance ().multipleReplace (GameTextManager.GetTextByID ("unlockTheme"), new string[] { "{{pieces}}" }, new string[] { activeLocks.ToString() });
				}
			}
		}

		// Saves the lowered pendingPieces.
		StoreManager.GetStoreManager ().saveLocalData (false);

		// Once purchased, the counter is hidden and the grid plays its own animation.
		if (relatedThemeData.isPurchased) {
			unlockTextHolder.SetActive (false);
			if (blockedHolder.activeSelf) {
				grid.SwitchAnimation (true);
				yield return new WaitForSeconds (grid.duration);
			}
		}

		yield return 0;
	}

	/// <summary>
	/// Uses the same rule as UpdateSlot but without its block-count check.
	/// </summary>
	private int CountActiveLocks() {
		int count = 0;

		for (int c = 0; c < blocks.Length; c++) { 
			bool mustBeActive = c >= (relatedThemeData.unlockedPieces - relatedThemeData.pendingPieces);
			if (mustBeActive) {
				count++;
			}
		}

		return count;
	}

	public void OnEquipPressed() {
		if (relatedThemeData.isPurchased) {
			AudioManager.PlayAudioWithId("boton");
			if (!relatedThemeData.isEquipped) {
				StoreManager.GetStoreManager ().SetTheme (relatedThemeData.themeId);
			}
		} else {
			AudioManager.PlayAudioWithId("accionInvalida");
		}
	}

	/// <summary>
	/// Zeroing pending pieces and saving means an unfinished animation is not replayed later.
	/// </summary>
	void OnDisable() {
		this.StopAllCoroutines ();
		this.relatedThemeData.pendingPieces = 0;
		StoreManager.GetStoreManager ().saveLocalData (false);
	}
}
