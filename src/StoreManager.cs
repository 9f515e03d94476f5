/*
 * Tracks which skins and themes are owned and equipped, and copies that state onto the
 * SkinStoreData and ThemeStoreData arrays so lookups and purchase checks can read their flags
 * directly. StartManager builds id-to-index maps, runs the base start-up, then copies the saved
 * lists onto the arrays. Buying a skin spends player currency, unlocks and equips the skin through
 * TexturesManager, and adds one piece to the theme being unlocked. A completed theme is unlocked
 * and equipped, and the next unpurchased theme becomes the target. Static delegates announce each
 * change, and changes are written back with saveLocalData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that stores all StoreData.
/// </summary>
[System.Serializable]
public class StoreData : Data.BasicData
{
	/// <summary>
	/// Several ids can be equipped at once, because SetUniqueSkin only unequips skins whose
	/// TexturesManager specialId matches the one being equipped.
	/// </summary>
	public List<string> equippedSkins;
	public List<string> unlockedSkins;
	public string equippedTheme;
	public List<string> unlockedThemes;
	/// <summary>
	/// An empty string means no theme is collecting pieces, and TryToUnlockTheme then awards
	/// nothing.
	/// </summary>
	public string currentUnlockingTheme;
	public uint currentThemePieces;

	public StoreData() : base() { }

	/// <summary>
	/// The defaults are read from TexturesManager through the StoreManager instance, so that
	/// instance and its arrays must already exist.
	/// </summary>
	public void fillDefaultData()
	{
		currentThemePieces = 0;
		StoreManager _storeManager = StoreManager.GetStoreManager();
		_storeManager.FillDefaultSkinsAndThemes(out equippedSkins, out unlockedSkins, out equippedTheme, out unlockedThemes, out currentUnlockingTheme);
	}

	public void EquipSkin(string skinId)
	{
		equippedSkins.Add(skinId);
	}

	public void UnequipSkin(string skinId)
	{
		equippedSkins.Remove(skinId);
	}

	public void UnlockSkin(string skinId)
	{
		unlockedSkins.Add(skinId);
	}

	public void EquipTheme(string themeId)
	{
		equippedTheme = themeId;
	}

	public void UnlockTheme(string themeId)
	{
		// The counter is reset so the next theme starts collecting from zero.
		currentThemePieces = 0;
		unlockedThemes.Add(themeId);
	}

	public override void updateFrom(Data.BasicData readOnlyRemote, bool ignoreVersion = false)
	{
		base.updateFrom(readOnlyRemote, ignoreVersion);
	}
}

[System.Serializable]
public class SkinStoreData
{
	public string skinId;
	public uint price;
	public Color relatedColor;
	public bool isPurchased;
	public bool isEquipped;
}

[System.Serializable]
public class ThemeStoreData
{
	public string themeId;
	public uint unlockedPieces;
	public uint pendingPieces;
	/// <summary>
	/// Each skin purchase in TryBuySkin adds one piece, so by default ten purchases complete a
	/// theme.
	/// </summary>
	public uint neededPieces = 10;
	public Color relatedColor;
	public bool isPurchased;
	public bool isEquipped;
	public string spriteName;
}

[System.Serializable]
public class CurrencyData
{
	public string uniqueId;
	public Sprite associatedSprite;
	public Color associatedColor = Color.white;
}

/// <summary>
/// Class that manages store data. It interacts with PlayerData too.
/// </summary>
[ExecuteInEditMode]
public class StoreManager : Data.LocalDataManager<StoreData>
{
	public delegate void EquipChanged(string id);
	public static EquipChanged OnEquippedSkinChanged;

	public delegate void SkinUnlocked(string skinId);
	public static SkinUnlocked OnSkinUnlocked;

	public static EquipChanged OnEquippedThemeChanged;

	public delegate void ThemeUnlocked(string themeId);
	public static ThemeUnlocked OnThemeUnlocked;

	public delegate void ThemePieceUnlocked(uint pieceNumber);
	public static ThemePieceUnlocked OnThemePieceUnlocked;

	public SkinStoreData[] allSkinDatas;
	public ThemeStoreData[] allThemeDatas;

	/// <summary>
	/// CreateMaps fills these maps from array ids to array indices. Every lookup by id goes through
	/// them.
	/// </summary>
	private Dictionary<string, int> skinsMap;
	private Dictionary<string, int> themesMap;
	public string themeUnlockingTextId;

	public Sprite[] themeSprites;

	public string GetCurrentUnlockingThemeId() { return currentData.currentUnlockingTheme; }

	public CurrencyData[] currencyDatas;
	private Dictionary<string, int> currencyMap;

	/// <summary>
	/// CreateMaps runs first so the maps exist before any lookup. UpdateData runs last because it
	/// reads currentData after the base start-up.
	/// </summary>
	public override void StartManager()
	{
		CreateMaps();
		base.StartManager();
		UpdateData();
	}

	protected override void fillDefaultData()
	{
		getCurrentData().fillDefaultData();
	}

	/// <summary>
	/// Saved data wins over the array values. For example, a theme with neededPieces 10 that is
	/// currently being unlocked with currentThemePieces 3 shows unlockedPieces 3. A purchased theme
	/// shows 10.
	/// </summary>
	private void UpdateData()
	{
		for (int i = 0; i < allSkinDatas.Length; i++)
		{
			allSkinDatas[i].isEquipped = currentData.equippedSkins.Contains(allSkinDatas[i].skinId);
			allSkinDatas[i].isPurchased = currentData.unlockedSkins.Contains(allSkinDatas[i].skinId);
		}

		for (int i = 0; i < allThemeDatas.Length; i++)
		{
			allThemeDatas[i].isEquipped = (currentData.equippedTheme == allThemeDatas[i].themeId);
			allThemeDatas[i].isPurchased = currentData.unlockedThemes.Contains(allThemeDatas[i].themeId);

			if (allThemeDatas[i].isPurchased)
			{
				allThemeDatas[i].unlockedPieces = allThemeDatas[i].neededPieces;
			}

			if (allThemeDatas[i].themeId == currentData.currentUnlockingTheme)
			{
				allThemeDatas[i].unlockedPieces = currentData.currentThemePieces;
			}
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate or null key, so ids must be distinct and non-null
	/// within each array.
	/// </summary>
	private void CreateMaps()
	{
		int i = 0;
		currencyMap = new Dictionary<string, int>();
		for (i = 0; i < currencyDatas.Length; ++i)
		{
			currencyMap.Add(currencyDatas[i].uniqueId, i);
		}

		skinsMap = new Dictionary<string, int>();
		for (i = 0; i < allSkinDatas.Length; ++i)
		{
			skinsMap.Add(allSkinDatas[i].skinId, i);
		}

		themesMap = new Dictionary<string, int>();
		for (i = 0; i < allThemeDatas.Length; ++i)
		{
			themesMap.Add(allThemeDatas[i].themeId, i);
		}
	}

	/// <summary>
	/// With no cached instance this returns white. An unknown id also yields white in
	/// GetCurrencyColorById.
	/// </summary>
	public static Color GetCurrencyColor(string currencyId)
	{
		if (Manager<Data.LocalDataManager<StoreData>>._cachedInstance != null)
		{
			return ((StoreManager)Manager<Data.LocalDataManager<StoreData>>._cachedInstance).GetCurrencyColorById(currencyId);
		}
		return Color.white;
	}

	public Color GetCurrencyColorById(string currencyId)
	{
		int index = -1;
		if (currencyMap.TryGetValue(currencyId, out index))
		{
			return currencyDatas[index].associatedColor;
		}

		return Color.white;
	}

	public static Sprite GetCurrencySprite(string currencyId)
	{
		if (Manager<Data.LocalDataManager<StoreData>>._cachedInstance != null)
		{
			return ((StoreManager)Manager<Data.LocalDataManager<StoreData>>._cachedInstance).GetCurrencySpriteById(currencyId);
		}
		return null;
	}

	public Sprite GetCurrencySpriteById(string currencyId)
	{
		int index = -1;
		if (currencyMap.TryGetValue(currencyId, out index))
		{
			return currencyDatas[index].associatedSprite;
		}

		return null;
	}

	public static StoreManager GetStoreManager()
	{
		return Manager<Data.LocalDataManager<StoreData>>.GetCastedInstance<StoreManager>();
	}

	/// <summary>
	/// This is a linear scan by asset name: the first match wins, and it returns null when nothing
	/// matches.
	/// </summary>
	public Sprite GetThemeSpriteByName(string spriteName)
	{
		for (int i = 0; i < themeSprites.Length; i++)
		{
			if (themeSprites[i].name == spriteName)
			{
				return themeSprites[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Skins or themes that TexturesManager does not return are skipped. If several themes report
	/// active, the last one in array order becomes equipped. For example, with themes A purchased
	/// and B and C not, the result is themesUnlocked [A] and unlockingTheme B.
	/// </summary>
	public void FillDefaultSkinsAndThemes(out List<string> skinsEquipped, out List<string> skinsBuyed, out string themeEquipped,
		out List<string> themesUnlocked, out string unlockingTheme)
	{
		skinsEquipped = new List<string>();
		skinsBuyed = new List<string>();
		themeEquipped = string.Empty;
		unlockingTheme = string.Empty;
		themesUnlocked = new List<string>();

		uint i = 0;

		for (i = 0; i < allSkinDatas.Length; i++)
		{
			DynamicResource skin = TexturesManager.GetSkinWithId(allSkinDatas[i].skinId);

			if (skin != null)
			{
				allSkinDatas[i].isPurchased = skin.isUnlocked;
				allSkinDatas[i].isEquipped = skin.isActive;

				if (allSkinDatas[i].isEquipped)
				{
					skinsEquipped.Add(allSkinDatas[i].skinId);
				}
				if (allSkinDatas[i].isPurchased)
				{
					skinsBuyed.Add(allSkinDatas[i].skinId);
				}
			}
		}

		for (i = 0; i < allThemeDatas.Length; i++)
		{
			DynamicResource theme = TexturesManager.GetThemeWithId(allThemeDatas[i].themeId);

			if (theme != null)
			{
				allThemeDatas[i].isPurchased = theme.isUnlocked;
				allThemeDatas[i].isEquipped = theme.isActive;

				if (_mustShowDebugInfo)
				{
					Debug.Log("Theme[" + allThemeDatas[i].themeId + "] purchased[" + allThemeDatas[i].isPurchased + "] equipped[" + allThemeDatas[i].isEquipped + "]");
				}
				if (allThemeDatas[i].isEquipped)
				{
					themeEquipped = allThemeDatas[i].themeId;
					if (_mustShowDebugInfo)
					{
						Debug.Log("Setting themeEquipped[" + allThemeDatas[i].themeId + "].");
					}
				}
				if (allThemeDatas[i].isPurchased)
				{
					themesUnlocked.Add(allThemeDatas[i].themeId);
					if (_mustShowDebugInfo)
					{
						Debug.Log("Adding themeUnlocked[" + allThemeDatas[i].themeId + "].");
					}
				}
				else if (unlockingTheme == string.Empty)
				{
					unlockingTheme = allThemeDatas[i].themeId;
					if (_mustShowDebugInfo)
					{
						Debug.Log("Setting theme to unlock[" + allThemeDatas[i].themeId + "].");
					}
				}
			}
		}
	}

	public Sprite GetSkinSprite(SkinStoreData data)
	{
		return Manager<TexturesManager>.GetInstance().GetSkinSprite(data.skinId);
	}

	public static Color GetSkinRelatedColorFromSkinId(string skinId)
	{
		return GetStoreManager().GetSkinRelatedColor(skinId);
	}

	public Color GetSkinRelatedColor(string skinId)
	{
		int index = -1;
		if (skinsMap.TryGetValue(skinId, out index))
		{
			return allSkinDatas[index].relatedColor;
		}
		return Color.white;
	}

	/// <summary>
	/// The method returns false for an unknown id, an already purchased skin, or too little
	/// currency. isPurchased must be true before SetUniqueSkin runs, because SetUniqueSkin only
	/// equips purchased skins.
	/// </summary>
	public bool TryBuySkin(string skinId)
	{
		int index = -1;
		if (skinsMap.TryGetValue(skinId, out index))
		{
			SkinStoreData skinData = allSkinDatas[index];
			DataManager playerDataManager = Manager<Data.LocalDataManager<PlayerData>>.GetCastedInstance<DataManager>();
			if (!skinData.isPurchased)
			{
				if (playerDataManager.GetCurrentCurrency() >= skinData.price)
				{
					TexturesManager texturesManager = Manager<TexturesManager>.GetInstance();
					texturesManager.UnlockSkin(skinId);

					playerDataManager.RemoveCurrency(skinData.price);
					currentData.UnlockSkin(skinData.skinId);

					if (OnSkinUnlocked != null)
					{
						OnSkinUnlocked(skinId);
					}

					skinData.isPurchased = true;

					SetUniqueSkin(skinId);

					uint pieceUnlocked = 0;
					int themeUnlockIndex = -1;

					// A completed theme is already marked purchased by TryToUnlockTheme, which
					// SetTheme requires. SetNewUnlockingThemeId comes last because the preceding
					// calls still read currentUnlockingTheme.
					if (TryToUnlockTheme(out pieceUnlocked, out themeUnlockIndex))
					{
						texturesManager.UnlockTheme(currentData.currentUnlockingTheme, true);
						currentData.UnlockTheme(currentData.currentUnlockingTheme);

						SetTheme(currentData.currentUnlockingTheme);

						allThemeDatas[themeUnlockIndex].isEquipped = true;
						if (OnThemeUnlocked != null)
						{
							OnThemeUnlocked(allThemeDatas[themeUnlockIndex].themeId);
						}
						SetNewUnlockingThemeId();
					}
					else if (currentData.currentUnlockingTheme != string.Empty && pieceUnlocked > 0)
					{
						if (OnThemePieceUnlocked != null)
						{
							OnThemePieceUnlocked(pieceUnlocked);
						}
					}

					saveLocalData();
					return true;
				}
				else if (_mustShowDebugInfo)
				{
					Debug.LogWarning("Insufficient Currency[" + playerDataManager.GetCurrentCurrency() + "] < [" + skinData.price + "]");
				}
			}
			else if (_mustShowDebugInfo)
			{
				Debug.LogWarning("Already buyed!");
			}
		}
		return false;
	}

	/// <summary>
	/// The first unpurchased theme in array order becomes the target. If every theme is purchased,
	/// the target stays empty.
	/// </summary>
	private void SetNewUnlockingThemeId()
	{
		currentData.currentUnlockingTheme = string.Empty;

		for (int i = 0; i < allThemeDatas.Length; ++i)
		{
			if (!allThemeDatas[i].isPurchased)
			{
				currentData.currentUnlockingTheme = allThemeDatas[i].themeId;
				return;
			}
		}
	}

	/// <summary>
	/// Example: with neededPieces 10 and unlockedPieces 9, the count becomes 10 and the theme is
	/// marked purchased. The method returns true with unlockedPiece 10. Below the threshold, the
	/// new count is saved to currentThemePieces and the method returns false.
	/// </summary>
	public bool TryToUnlockTheme(out uint unlockedPiece, out int themeIndex)
	{
		unlockedPiece = 0;
		themeIndex = -1;

		if (currentData.currentUnlockingTheme != string.Empty)
		{
			if (themesMap.TryGetValue(currentData.currentUnlockingTheme, out themeIndex))
			{
				if (!allThemeDatas[themeIndex].isPurchased)
				{
					allThemeDatas[themeIndex].unlockedPieces++;
					allThemeDatas[themeIndex].pendingPieces++;
					unlockedPiece = allThemeDatas[themeIndex].unlockedPieces;

					if (allThemeDatas[themeIndex].unlockedPieces >= allThemeDatas[themeIndex].neededPieces)
					{
						allThemeDatas[themeIndex].isPurchased = true;
						return true;
					}

					currentData.currentThemePieces = allThemeDatas[themeIndex].unlockedPieces;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The matching skin is equipped, and other skins with the same specialId are unequipped. The
	/// event and the save happen even when the skin was not purchased or was already equipped.
	/// </summary>
	public void SetUniqueSkin(string skinId)
	{
		TexturesManager texturesManager = Manager<TexturesManager>.GetInstance();
		DynamicResource skin = texturesManager.GetSkin(skinId);
		int i;
		SkinStoreData skinData;
		for (i = 0; i < allSkinDatas.Length; ++i)
		{
			skinData = allSkinDatas[i];
			if (skinData.skinId == skinId)
			{
				if (skinData.isPurchased)
				{
					if (!skinData.isEquipped)
					{
						skinData.isEquipped = true;
						texturesManager.SetUniqueSkin(skinId);
						currentData.EquipSkin(skinId);
					}
					else if (_mustShowDebugInfo)
					{
						Debug.LogWarning("Skin already equipped[" + skinId + "]");
					}
				}
				else if (_mustShowDebugInfo)
				{
					Debug.LogWarning("Not buyed!");
				}
			}
			else
			{
				DynamicResource skinCompare = texturesManager.GetSkin(skinData.skinId);
				// A skin unknown to TexturesManager shares no specialId.
				if (skin != null && skinCompare != null && skin.specialId == skinCompare.specialId)
				{
					skinData.isEquipped = false;
					currentData.UnequipSkin(skinData.skinId);
				}
			}
		}

		if (OnEquippedSkinChanged != null)
		{
			OnEquippedSkinChanged(skinId);
		}

		saveLocalData();
	}

	/// <summary>
	/// Equipping is exclusive: every other theme is cleared. Unknown ids are ignored.
	/// </summary>
	public void SetTheme(string themeId)
	{
		int index = -1;
		if (themesMap.TryGetValue(themeId, out index))
		{
			ThemeStoreData selectedThemeData = allThemeDatas[index];
			if (selectedThemeData.isPurchased)
			{
				if (!selectedThemeData.isEquipped)
				{
					TexturesManager texturesManager = Manager<TexturesManager>.GetInstance();
					for (int i = 0; i < allThemeDatas.Length; i++)
					{
						if (i == index)
						{
							continue;
						}
						ThemeStoreData themeData = allThemeDatas[i];
						themeData.isEquipped = false;
					}
					selectedThemeData.isEquipped = true;
					texturesManager.SetTheme(themeId, false);
					currentData.EquipTheme(themeId);
					saveLocalData();
					if (OnEquippedThemeChanged != null)
					{
						OnEquippedThemeChanged(themeId);
					}
				}
				else if (_mustShowDebugInfo)
				{
					Debug.LogWarning("Theme already equipped[" + themeId + "]");
				}
			}
			else if (_mustShowDebugInfo)
			{
				Debug.LogWarning("Not buyed!");
			}
		}
	}
}
