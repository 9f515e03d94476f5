/*
 * Tracks themes, skins and fonts as DynamicResource arrays, restores the saved theme and skin
 * selection, and builds the sprites that other code looks up by name. StartManager must run first:
 * it builds id-to-index maps, and Load relies on them to restore saved ids, falling back to the
 * default theme or skin when a saved one is unknown or locked. Each theme or skin's texture and
 * JSON data are loaded from Resources into a SpriteSheet, and its sprites go into a nested map
 * keyed by sprite name and then by resource id. Setting, unsetting and unlocking update each
 * resource's active or unlocked state, persist it, and raise the static events.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexturesManager : Manager<TexturesManager> {

	/// <summary>
	/// Id is the resource id; active is true when a theme or skin is set, and false when a skin is
	/// unset or anything is unlocked.
	/// </summary>
	public delegate void ResourceChangedEvent(string Id, bool active);
	public static ResourceChangedEvent OnSkinChanged;
	public static ResourceChangedEvent OnThemeChanged;
	public static ResourceChangedEvent OnSkinUnlocked;
	public static ResourceChangedEvent OnThemeUnlocked;

	/// <summary>
	/// Indexes into allThemes and allSkins. Load reads both unconditionally as PlayerPrefs
	/// defaults, so each must be a valid index even when a saved id exists.
	/// </summary>
	public int defaultThemeIndex;
	public int defaultSkinIndex;

	/// <summary>
	/// Each path is joined to a resource's file name by plain concatenation, so it needs its
	/// trailing slash.
	/// </summary>
	public string themesPath = "Textures/Themes/";
	public string skinsPath = "Textures/Skins/";
	public string fontsPath = "Textures/Fonts/";

	/// <summary>
	/// The only font kept loaded; LoadFont replaces it. It stays null if the asset is not found.
	/// </summary>
	public Font currentFont;

	/// <summary>
	/// Becomes empty when UnsetSkin clears the current skin. A skin that allows multiple selections
	/// never becomes the current skin.
	/// </summary>
	public string currentThemeId = string.Empty;
	public string currentSkinId = string.Empty;

	/// <summary>
	/// Within each array, resourceId values must be unique, because CreateMaps uses Dictionary.Add,
	/// which throws on a duplicate. Fonts are keyed by resourceId but looked up with a theme's
	/// specialId.
	/// </summary>
	public DynamicResource[] allThemes;
	public DynamicResource[] allSkins;
	public DynamicResource[] allFonts;
	
	/// <summary>
	/// These three maps take a resource id to its index in the matching array.
	/// </summary>
	private Dictionary<string, int> themesMap = new Dictionary<string, int>();
	private Dictionary<string, int> skinsMap = new Dictionary<string, int>();
	private Dictionary<string, int> fontsMap = new Dictionary<string, int>();
	/// <summary>
	/// Maps each specialId to the ids of every skin that shares it, in array order.
	/// </summary>
	private Dictionary<string, List<string>> gameplaySkinsMap = new Dictionary<string, List<string>>();
	/// <summary>
	/// Keyed by textureName, so resources sharing a texture share one SpriteSheet.
	/// </summary>
	private Dictionary<string, SpriteSheet> spritesheetsMap = new Dictionary<string, SpriteSheet>();
	/// <summary>
	/// Two-level map of sprite name, then resource id, to Sprite. The same sprite name from two
	/// themes stays separate, for example spritesMap["Block"]["ThemeA"] and
	/// spritesMap["Block"]["ThemeB"].
	/// </summary>
	private Dictionary<string, Dictionary<string, Sprite>> spritesMap = new Dictionary<string, Dictionary<string, Sprite>>();
	
	/// <summary>
	/// allSpriteNames gets a sprite name the first time its inner map is created. allSpriteSheets
	/// receives each sheet added to spritesheetsMap and loses it when the sheet is unloaded.
	/// </summary>
	private List<string> allSpriteNames = new List<string>();
	private List<SpriteSheet> allSpriteSheets = new List<SpriteSheet>();


	#region MANAGER

	/// <summary>
	/// CreateMaps must come before Load, because Load resolves saved ids through the maps.
	/// </summary>
	public override void StartManager ()
	{
		CreateMaps ();
		Load ();

		base.StartManager ();
	}

	/// <summary>
	/// The maps are never cleared, so calling this a second time throws on the first repeated id.
	/// </summary>
	void CreateMaps ()
	{
		int i = 0;

		for (i = 0; i < allFonts.Length; i++)
			fontsMap.Add (allFonts [i].resourceId, i);

		for (i = 0; i < allThemes.Length; i++) {
			themesMap.Add (allThemes [i].resourceId, i);
			if (_mustShowDebugInfo)
				Debug.Log ("Adding Theme[" + allThemes [i].resourceId + "] to map");
		}

		for (i = 0; i < allSkins.Length; i++) {
			skinsMap.Add (allSkins [i].resourceId, i);
			// Besides getting an index entry, each skin is grouped under its specialId.
			AddSkinToGameplayMap (allSkins [i]);
		}
	}

	/// <summary>
	/// For example, skins A and B that share the specialId P produce gameplaySkinsMap["P"] = [A,
	/// B].
	/// </summary>
	void AddSkinToGameplayMap (DynamicResource skin)
	{
		if (gameplaySkinsMap.ContainsKey (skin.specialId)) {
			gameplaySkinsMap [skin.specialId].Add (skin.resourceId);
		} else {
			List<string> resourcesList = new List<string> ();
			resourcesList.Add (skin.resourceId);
			gameplaySkinsMap.Add (skin.specialId, resourcesList);
		}
	}

	/// <summary>
	/// First lets every theme and skin load its own saved state. Then it restores the saved ids,
	/// substitutes the unlocked defaults for any that are locked or unknown, activates the theme,
	/// and loads the textures of all unlocked skins.
	/// </summary>
	public void Load ()
	{
		int i = 0;
		for (i = 0; i < allThemes.Length; i++) {
			allThemes[i].Load ();
		}

		for (i = 0; i < allSkins.Length; i++) {
			allSkins[i].Load();

		}

		// On first run the default theme's id is used. A saved id missing from themesMap leaves
		// isCurrentThemeUnlocked false, which triggers the fallback below.
		currentThemeId = PlayerPrefs.GetString ("themeId", allThemes[defaultThemeIndex].resourceId);
		int themeMapId = -1;
		bool isCurrentThemeUnlocked = false;
		if (themesMap.TryGetValue (currentThemeId, out themeMapId)) {
			isCurrentThemeUnlocked = allThemes [themeMapId].isUnlocked;
		}

		currentSkinId = PlayerPrefs.GetString ("skinId", allSkins[defaultSkinIndex].resourceId);
		int skinMapId = -1;
		bool isCurrentSkinUnlocked = false;
		if (skinsMap.TryGetValue (currentSkinId, out skinMapId)) {
			isCurrentSkinUnlocked = allSkins [skinMapId].isUnlocked;
		}

		if(_mustShowDebugInfo)
			Debug.Log ("Load: Theme["+currentThemeId+"]["+isCurrentThemeUnlocked+"] Skin["+currentSkinId+"]["+isCurrentSkinUnlocked+"]");
				
		// Set Theme
		if (!isCurrentThemeUnlocked) {
			allThemes [defaultThemeIndex].isUnlocked = true;
			currentThemeId = allThemes [defaultThemeIndex].resourceId;
		}
		// forceSet is needed because currentThemeId already equals the id passed in. Without it,
		// SetTheme would skip an already active theme and load no texture or font. Since the ids
		// are equal, SetTheme deactivates no previous theme and unloads nothing.
		SetTheme (currentThemeId, true);
		
		// Set Skin
		if (!isCurrentSkinUnlocked) {
            allSkins[defaultSkinIndex].isUnlocked = true;
            // When the default skin allows multiple selections, currentSkinId is left as read and
            // no skin is set here. The loop below still loads the default skin's texture, now that
            // it is unlocked, unless its id equals currentSkinId.
            if (!allSkins[defaultSkinIndex].allowMultiple)
            {
				currentSkinId = allSkins[defaultSkinIndex].resourceId;
				SetSkin(currentSkinId);
			}
        } else {
            // The saved skin was never passed to SetSkin, so its texture is loaded here instead.
            LoadTextureIfNeeded(allSkins[skinMapId], false);
        }

		// Load any multiple Skin
		for (i = 0; i < allSkins.Length; i++) {
			// Skips currentSkinId, whose texture was handled above. Skins that share a textureName
			// reuse the sheet that is already cached.
			if(allSkins[i].resourceId != currentSkinId && allSkins[i].isUnlocked){
				LoadTextureIfNeeded(allSkins[i], false);
			}
		}
		
		// Saves only when a fallback changed the ids or unlocked a default.
		if (!isCurrentSkinUnlocked || !isCurrentThemeUnlocked) {
			Save ();
		}
	}
	
	/// <summary>
	/// Writes both current ids, then lets every resource persist its own state.
	/// </summary>
	public void Save ()
	{
		PlayerPrefs.SetString ("themeId", currentThemeId);
		PlayerPrefs.SetString ("skinId", currentSkinId);

		int i = 0;
		for (i = 0; i < allThemes.Length; i++) {
			allThemes [i].Save ();
		}
		
		for (i = 0; i < allSkins.Length; i++) {
			allSkins [i].Save ();
		}
	}
	
	#endregion

	
	#region THEMES
	
	/// <summary>
	/// Unknown or already unlocked ids do nothing, so the event fires once per unlock. The state is
	/// saved before listeners are notified, and the theme is then set only if setTheme is true.
	/// </summary>
	public void UnlockTheme (string themeId, bool setTheme = true)
	{
		int mapId = -1;
		if (themesMap.TryGetValue (themeId, out mapId)) {
			if (!allThemes [mapId].isUnlocked) {
				allThemes [mapId].Unlock ();
				Save ();
				if (OnThemeUnlocked != null) {
					OnThemeUnlocked (themeId, false);
				}
				if (setTheme) {
					SetTheme (themeId);
                }
			}
        }
	}
	
	/// <summary>
	/// Unknown ids count as locked.
	/// </summary>
	public bool IsThemeUnlocked (string themeId)
	{
		int mapId = -1;
		if (themesMap.TryGetValue (themeId, out mapId)) {
			return allThemes [mapId].isUnlocked;
		}
		return false;
	}
	
	public bool IsSkinUnlocked (string skinId)
	{
		int mapId = -1;
		if (skinsMap.TryGetValue (skinId, out mapId)) {
			return allSkins [mapId].isUnlocked;
		}
		return false;
	}
	
	/// <summary>
	/// Switching deactivates the old theme and its font, which is found through the old theme's
	/// specialId. It then activates the new theme, loads its texture and font, saves, and fires
	/// OnThemeChanged. Only then are the old theme's textures unloaded. A locked theme only logs a
	/// warning.
	/// </summary>
	public void SetTheme (string themeId, bool forceSet = false)
	{
		if (_mustShowDebugInfo)
			Debug.Log ("Trying to set  Theme["+ themeId + "] currentTheme["+ themeId +"]");
		
		int mapId = -1;
		if (themesMap.TryGetValue (themeId, out mapId)) {
			// Example: SetTheme("A") while "A" is current and active does nothing unless forceSet
			// is true.
			if( themeId != currentThemeId || !allThemes[mapId].isActive || forceSet ){
				int currentThemeMapId = -1;
				if (allThemes [mapId].isUnlocked) {
					// Runs only when moving to a different, known theme; otherwise
					// currentThemeMapId stays -1.
					if( allThemes[mapId].resourceId != currentThemeId && themesMap.TryGetValue (currentThemeId, out currentThemeMapId) ) {
						allThemes [currentThemeMapId].SetUnactive ();
						
						int fontMapId = -1;
						if(fontsMap.TryGetValue(allThemes [currentThemeMapId].specialId, out fontMapId)){
							allFonts[fontMapId].SetUnactive ();
						}
					}
					
					currentThemeId = allThemes [mapId].resourceId;
					allThemes [mapId].SetActive ();
					LoadTextureIfNeeded (allThemes [mapId], true);
					
					LoadFontIfNeeded(allThemes [mapId]);
					
					Save ();

					if (OnThemeChanged != null) {
						OnThemeChanged (themeId, true);
					}
					
					// Is 0 or more only when a previous theme was deactivated above.
					// UnloadTexturesForResource acts only if that theme is still inactive.
					if(currentThemeMapId >= 0){
	                    UnloadTexturesForResource(allThemes [currentThemeMapId]);
					}
				} else {
					if (_mustShowDebugInfo)
						Debug.LogWarning ("THEME With ID[" + themeId + "] NOT UNLOCKED!");
				}
			}else{
				if (_mustShowDebugInfo)
					Debug.Log ("THEME is the same than the current and it is already active!");
			}
		}else {
			if (_mustShowDebugInfo)
				Debug.LogWarning("THEME With ID[" + themeId + "] NOT FOUNDED!");
		}
	}

    #endregion
    


    #region SKINS

    /// <summary>
    /// Unlike UnlockTheme, this never activates the skin, and unknown or already unlocked ids are
    /// ignored.
    /// </summary>
    public void UnlockSkin(string skinId)
	{
		int mapId = -1;
		if (skinsMap.TryGetValue (skinId, out mapId)) {
			if(!allSkins[mapId].isUnlocked){
				allSkins[mapId].Unlock ();
				Save ();
				if (OnSkinUnlocked != null) {
					OnSkinUnlocked (skinId, false);
				}
			}
		}
	}

    /// <summary>
    /// Deactivates every other unlocked skin that shares this skin's specialId, then activates this
    /// one, leaving at most one active unlocked skin in the group. The deactivated skins get no
    /// OnSkinChanged event and keep their textures. Skins in other groups, including a previous
    /// current skin with a different specialId, are left as they are.
    /// </summary>
    public void SetUniqueSkin(string skinId)
    {
        if (_mustShowDebugInfo)
            Debug.Log("Trying to set UNIQUE Skin[" + skinId + "]");

        int mapId = -1;
        if (skinsMap.TryGetValue(skinId, out mapId))
        {
            if (allSkins[mapId].isUnlocked)
            {
                for (int i = 0; i < allSkins.Length; i++)
                {
                    if (i != mapId)
                    {
                        if (allSkins[i].isUnlocked)
                        {
                            if (allSkins[i].specialId == allSkins[mapId].specialId)
                            {
                                allSkins[i].SetUnactive();
                            }
                        }
                    }
                }

                // Only a skin that disallows multiple selections becomes the current skin.
                if (!allSkins[mapId].allowMultiple)
                {
                    currentSkinId = allSkins[mapId].resourceId;
                }

                allSkins[mapId].SetActive();
                Save();
                LoadTextureIfNeeded(allSkins[mapId], false);
                if (OnSkinChanged != null)
                {
                    OnSkinChanged(skinId, true);
                }
            }
        }
    }

    /// <summary>
    /// For a single-selection skin, the current skin is unset first, which fires OnSkinChanged(old,
    /// false), and then this skin becomes current. Setting the current skin again therefore fires
    /// false and then true. A skin that allows multiple selections is just activated next to the
    /// others.
    /// </summary>
    public void SetSkin (string skinId)
	{
		if (_mustShowDebugInfo)
			Debug.Log ("Trying to set  Skin["+ skinId + "]");
		
		int mapId = -1;
		if (skinsMap.TryGetValue (skinId, out mapId)) {
			if(allSkins[mapId].isUnlocked){
				if(!allSkins[mapId].allowMultiple){
					UnsetSkin(currentSkinId);
					currentSkinId = allSkins [mapId].resourceId;
				}
				allSkins[mapId].SetActive ();
				Save();
				LoadTextureIfNeeded(allSkins[mapId], false);
                if (OnSkinChanged != null) {
                    OnSkinChanged(skinId, true);
                }
			}
		}
	}
	
	/// <summary>
	/// Unknown or locked ids are ignored. The skin's textures stay loaded.
	/// </summary>
	public void UnsetSkin (string skinId)
	{
		if (_mustShowDebugInfo)
			Debug.Log ("Trying to unset  Skin["+ skinId + "]");
		
		int mapId = -1;
		if (skinsMap.TryGetValue (skinId, out mapId)) {
			if(allSkins[mapId].isUnlocked){
				// Clears currentSkinId only when skinId is the current skin.
				if (currentSkinId == skinId) {
					currentSkinId = string.Empty;
				}
				allSkins[mapId].SetUnactive ();
				Save();
				if (OnSkinChanged != null) {
					OnSkinChanged (skinId, false);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing while the resource is active. Otherwise it removes the sheet cached under the
	/// resource's textureName, destroys this resource's sprite for each sprite name in that sheet,
	/// and unloads the texture. Inner maps are left in spritesMap even when empty, so a later
	/// CreateSprites call refills them through its needSprite path.
	/// </summary>
	void UnloadTexturesForResource (DynamicResource resource)
	{
		if(_mustShowDebugInfo)
			Debug.LogWarning ("Trying to unload Texture for Resource["+resource.resourceId+"] isActive["+resource.isActive+"]");
		
		if(!resource.isActive){
			if(spritesheetsMap.ContainsKey(resource.textureName)){
				SpriteSheet spritesheetToUnload = spritesheetsMap[resource.textureName];
                spritesheetsMap.Remove(resource.textureName);
				allSpriteSheets.Remove(spritesheetToUnload);
				
				if(spritesheetToUnload != null){
					for(int s = 0 ; s < spritesheetToUnload.spriteSheetData.sprites.Count ; s++){
						if(spritesMap.ContainsKey(spritesheetToUnload.spriteSheetData.sprites[s].spriteName)){
	                        Dictionary<string, Sprite> spritesInMap = spritesMap[spritesheetToUnload.spriteSheetData.sprites[s].spriteName];
							if(spritesInMap.ContainsKey(resource.resourceId)){
								Sprite spriteToRemove = spritesInMap[resource.resourceId];
								spritesInMap.Remove(resource.resourceId);
								if(spriteToRemove != null){
									Destroy(spriteToRemove);
								}
							}
						}
						
					}
					Resources.UnloadAsset(spritesheetToUnload.texture);
					spritesheetToUnload.texture = null;
				}

			}
		}

	}

	/// <summary>
	/// The font is found through the theme's specialId. If no font matches, currentFont is left
	/// unchanged.
	/// </summary>
	void LoadFontIfNeeded (DynamicResource resource)
	{
		int fontMapId = -1;
		if(_mustShowDebugInfo)
			Debug.LogWarning ("Load Font if Needed["+resource.specialId+"]");
		
		if(fontsMap.TryGetValue(resource.specialId, out fontMapId)){
			// Compares the loaded font's name with the target font's textureName, so the same font
			// is not unloaded before being loaded again.
			if(currentFont != null && currentFont.name != allFonts[fontMapId].textureName){
				Resources.UnloadAsset(currentFont);
				currentFont = null;
			}
			
			allFonts[fontMapId].SetActive();
			LoadFont(allFonts[fontMapId].textureName);
		}
	}
	
	
	void LoadFont (string fontName)
	{
		if(_mustShowDebugInfo)
			Debug.Log("Loading font["+fontsPath+"] at["+fontName+"]");

		currentFont = Resources.Load<Font>(fontsPath + fontName);
	}

	/// <summary>
	/// Themes load from themesPath and skins from skinsPath. If either the texture or its JSON
	/// (textAssetName) is missing, nothing is cached, so a later call tries again.
	/// </summary>
	void LoadTextureIfNeeded (DynamicResource resource, bool isTheme)
	{
		string path = isTheme ? themesPath : skinsPath;
		
		if (!spritesheetsMap.ContainsKey (resource.textureName)) {
			if(_mustShowDebugInfo)
				Debug.Log("Creating spritesheet for ["+resource.resourceId+"] with ["+resource.textureName+"]");
			
			Texture2D texture = Resources.Load<Texture2D>(path + resource.textureName);
			TextAsset asset = Resources.Load<TextAsset>(path + resource.textAssetName);
			
			if(asset != null && texture != null){
				// The JSON is parsed with JsonUtility into SpriteSheetDatas, which supplies the
				// sprite names and the sprites cut from the texture.
				SpriteSheetDatas datas = JsonUtility.FromJson<SpriteSheetDatas>(asset.text);
				SpriteSheet sheet = new SpriteSheet(texture, datas);
				spritesheetsMap.Add(resource.textureName, sheet);
				
				allSpriteSheets.Add(sheet);

				CreateSprites(sheet, resource, isTheme );
			}else{
				if(_mustShowDebugInfo)
					Debug.LogWarning("Could NOt create spritesheet for["+resource.textureName+"] with json["+resource.textAssetName+"]");
			}
		} else {
			
			// A cached sheet whose texture is null gets the texture loaded again before its
			// sprites are built.
			if(spritesheetsMap[resource.textureName].texture == null){
				if(_mustShowDebugInfo)
					Debug.Log("Load texture for ["+resource.resourceId+"] with ["+resource.textureName+"]");
				spritesheetsMap[resource.textureName].texture = Resources.Load<Texture2D>(path + resource.textureName);
			}
			
            // A sheet shared with another resource still gets sprites created for this resource
            // id.
            CreateSprites(spritesheetsMap [resource.textureName], resource, isTheme);			
		}
	}

    /// <summary>
    /// For each sprite in the sheet's data, this ensures that spritesMap[name][resourceId] exists.
    /// GetSpriteAt builds a sprite only when one is missing. needMap marks a sprite name seen for
    /// the first time; needSprite marks a known name that lacks this resource.
    /// </summary>
    void CreateSprites (SpriteSheet spriteSheet, DynamicResource resource, bool isTheme)
	{
		for(int i = 0; i < spriteSheet.spriteSheetData.sprites.Count; i++){
			string spriteName = spriteSheet.spriteSheetData.GetSpriteNameAt (i);
			Dictionary<string, Sprite> spritesInMap = null;
			bool needMap = false;
			bool needSprite = false;
			if (spritesMap.ContainsKey (spriteName)) {
				spritesInMap = spritesMap [spriteName];
				if(!spritesInMap.ContainsKey (resource.resourceId)){
					needSprite = true;
				}
			} else {
				needMap = true;
			}
			if(needMap || needSprite){
				if(_mustShowDebugInfo)
					Debug.Log("Creating ["+spriteSheet.spriteSheetData.sprites.Count+"] Sprites");
                Sprite spr = spriteSheet.spriteSheetData.GetSpriteAt(i, spriteSheet.texture);
				if(spr != null){

					if(needSprite){
						if(_mustShowDebugInfo)
							Debug.Log("Adding to MAP ["+spr.name+"] Sprite for["+resource.resourceId+"] ");
						// The inner map is fetched again by the created sprite's name, not by
						// spriteName.
						spritesInMap = spritesMap [spr.name];
						if(!spritesInMap.ContainsKey (resource.resourceId)){
							spritesInMap.Add (resource.resourceId, spr);
						}else{
							if(_mustShowDebugInfo)
								Debug.Log("MAP["+spr.name+"] for["+resource.resourceId+"] with Sprite["+spritesInMap [resource.resourceId].name+"] is already available.");
						}

					}else{
						if(_mustShowDebugInfo)
							Debug.Log("Creating New MAP ["+spr.name+"] and adding Sprite for["+resource.resourceId+"] ");
						spritesInMap = new Dictionary<string, Sprite>();
						spritesInMap.Add(resource.resourceId, spr);
						spritesMap.Add(spr.name, spritesInMap);
						
						allSpriteNames.Add(spr.name);
					}

				}else{
					if(_mustShowDebugInfo)
						Debug.Log("Could not create Sprite["+i+"]");
				}
			}
		}
	}

	/// <summary>
	/// resourceId stays "InvalidId" only when the sprite name is unknown. Once the name is found,
	/// it becomes currentThemeId even if no sprite exists for that theme. In that case the method
	/// returns null and logs the entries that do exist.
	/// </summary>
	public Sprite GetSpriteForCurrentThemeWithName (string spriteName, out string resourceId )
	{
		Sprite spriteToReturn = null;
		resourceId = "InvalidId";
		if (spritesMap.ContainsKey (spriteName)) {
            Dictionary<string, Sprite> spritesInMap = spritesMap[spriteName];
            resourceId = currentThemeId;
			if (!spritesInMap.TryGetValue(currentThemeId, out spriteToReturn)) {
				Debug.LogError("No Sprite Founded for Theme["+currentThemeId+"] with the Name["+spriteName+"] spritesInMap["+spritesInMap.Count+"]");
				
				foreach(KeyValuePair<string, Sprite> item in spritesInMap){
					Debug.Log("["+item.Key+"]->["+item.Value.name+"]");
				}
			}else{
				if(_mustShowDebugInfo)
					Debug.Log("Sprite for theme["+currentThemeId+"] founded["+spriteToReturn.name+"] fromTexture["+allThemes[themesMap[currentThemeId]].textureName+"]");
			}
		}
		return spriteToReturn;
	}

    /// <summary>
    /// Like the other static helpers, this forwards to _cachedInstance, which must be set before it
    /// is called.
    /// </summary>
    public static Sprite GetCurrentThemeSpriteWithName(string spriteName, out string resourceId)
    {
        return _cachedInstance.GetSpriteForCurrentThemeWithName(spriteName, out resourceId);
    }

    /// <summary>
    /// When useUniqueSkin is false, this returns the first active skin in the group, in array
    /// order. On that path resourceId stays "InvalidId". When it is true, the lookup uses
    /// currentSkinId, and only if that skin belongs to the group and is active.
    /// </summary>
    public Sprite GetSkinSpriteForGameplayWithId (string gameplayId, out string resourceId, bool useUniqueSkin = false)
    {
        Sprite spriteToReturn = null;
		resourceId = "InvalidId";
        if (gameplaySkinsMap.ContainsKey (gameplayId)) {
            if (useUniqueSkin) {
                if (gameplaySkinsMap [gameplayId].Contains (currentSkinId)) {
                    if (skinsMap.ContainsKey (currentSkinId)) {
                        DynamicResource skin = _cachedInstance.allSkins [_cachedInstance.skinsMap [currentSkinId]];
                        if (skin.isActive) {
                            // The skin's sprite is found by the skin's spriteName, under the
                            // current skin's id.
                            if (spritesMap.ContainsKey (skin.spriteName)) {
                                Dictionary<string, Sprite> spritesInMap = spritesMap [skin.spriteName];
								resourceId = currentSkinId;
                                if (!spritesInMap.TryGetValue (currentSkinId, out spriteToReturn)) {
                                    Debug.LogError ("No Sprite Founded for current Skin[" + currentSkinId + "] with the Name[" + skin.spriteName + "]");

                                    foreach (KeyValuePair<string, Sprite> item in spritesInMap)
                                    {
                                        Debug.Log ("[" + item.Key + "]->[" + item.Value.name + "]");
                                    }
                                }
                            }
                        } else {
							if(_mustShowDebugInfo)
							    Debug.LogWarning("Skin NOT Active[" + skin.resourceId + "] [" + skin.specialId + "]");
                        }
                    }
                } else {
					if(_mustShowDebugInfo)
						Debug.LogWarning ("GameplaySkinsMap["+gameplayId+"]  doesnt contains [" + currentSkinId + "]");
                }
            } else {
                return GetActiveSkinspriteForGameplayWithId(gameplayId);
            }
        } else {
			if(_mustShowDebugInfo)
				Debug.LogWarning ("GameplaySkinsMap doesnt contains [" + gameplayId + "]");
        }
        return spriteToReturn;
    }

	/// <summary>
	/// Returns the first active skin in array order whose specialId matches, or "InvalidId" when
	/// the group is unknown or has no active skin.
	/// </summary>
	public string GetSkinResourceIdFromGameplayWithId (string gameplayId)
    {
		if (gameplaySkinsMap.ContainsKey (gameplayId)) {
			for(int i = 0; i < allSkins.Length; i++){
				if(allSkins[i].isActive && allSkins[i].specialId == gameplayId){
					return allSkins[i].resourceId;
				}
			}
		} else {
			if(_mustShowDebugInfo)
				Debug.LogWarning ("GameplaySkinsMap doesnt contains [_" + gameplayId + "_]");
        }
        return "InvalidId";
    }

    /// <summary>
    /// Returns null when no skin in the group is active, or when that skin's sprite has not been
    /// built.
    /// </summary>
    public Sprite GetActiveSkinspriteForGameplayWithId (string gameplayId)
    {
        if (gameplaySkinsMap.ContainsKey (gameplayId)) {
			for(int i = 0; i < allSkins.Length; i++){
                if (allSkins[i].isActive && allSkins[i].specialId == gameplayId) {
                    return GetSkinSprite(allSkins[i].resourceId);
                }
            }
            if (_mustShowDebugInfo)
                Debug.Log("Could not found Active skin sprite for[" + gameplayId + "]");
        } else {
            if (_mustShowDebugInfo)
                Debug.LogWarning("GameplaySkinsMap[" + gameplayId + "]  doesnt contains [" + currentSkinId + "]");
        }

        return null;
    }

    /// <summary>
    /// Picks any skin in the group, even a locked or inactive one. A sprite comes back only if that
    /// skin's texture was loaded.
    /// </summary>
    public Sprite GetRandomSkinSpriteForGameplayWithId (string gameplayId, out string resourceId)
    {
		Sprite spriteToReturn = null;
		resourceId = "InvalidId";
		if (gameplaySkinsMap.ContainsKey (gameplayId)) {
			if(_mustShowDebugInfo)
				Debug.Log ("Looking for skin sprites with gameplayId["+gameplayId+"] from ["+gameplaySkinsMap[gameplayId].Count+"]");
			// Random.Range with integer arguments excludes its maximum. A group of 3 gives an
			// index from 0 to 2. Groups are never empty, because each is created holding one id.
			string skinId = gameplaySkinsMap [gameplayId][Random.Range (0, gameplaySkinsMap [gameplayId].Count)];
			if(_mustShowDebugInfo)
				Debug.Log("skin id obtained["+skinId+"]");
			if (skinsMap.ContainsKey (skinId)) {
				DynamicResource skin = _cachedInstance.allSkins [_cachedInstance.skinsMap [skinId]];
				if(_mustShowDebugInfo)
					Debug.Log ("skin obtained["+skin.spriteName+"]from["+ skin.textureName +"]");
				if (spritesMap.ContainsKey (skin.spriteName)) {
					Dictionary<string, Sprite> spritesInMap = spritesMap [skin.spriteName];
					resourceId = skinId;
					if (!spritesInMap.TryGetValue (skinId, out spriteToReturn)) {
						Debug.LogError ("No Random Sprite Founded for Skin[" + skinId + "] with the Name[" + skin.spriteName + "]");
						
						foreach(KeyValuePair<string, Sprite> item in spritesInMap){
							Debug.Log("["+item.Key+"]->["+item.Value.name+"]");
						}
					}
				}
			}
		}
        
        return spriteToReturn;
    }

    public static Sprite GetSpriteForCurrentSkinWithGameplayId (string gameplayId, out string resourceId, bool useUniqueSkin = false)
    {
        return _cachedInstance.GetSkinSpriteForGameplayWithId(gameplayId, out resourceId, useUniqueSkin);
    }

	public static string GetResourceIdForCurrentSkinWithGameplayId (string gameplayId)
    {
        return _cachedInstance.GetSkinResourceIdFromGameplayWithId (gameplayId);
    }

    public static Sprite GetRandomSpriteForGameplayId(string gameplayId, out string resourceId)
    {
        return _cachedInstance.GetRandomSkinSpriteForGameplayWithId(gameplayId, out resourceId);
    }
	
	/// <summary>
	/// resourceId is always currentThemeId, even when currentFont is null.
	/// </summary>
	public Font GetCurrentThemeFont (out string resourceId)
	{
		resourceId = currentThemeId;
		return currentFont;
	}

	public static DynamicResource GetSkinWithId (string skinId)
	{
		return _cachedInstance.GetSkin (skinId);
	}
	
	/// <summary>
	/// Returns null for unknown ids.
	/// </summary>
	public DynamicResource GetSkin (string skinId)
	{
		int mapId = -1;
		if (skinsMap.TryGetValue (skinId, out mapId)) {
			return allSkins[mapId];
		}
		return null;
	}
	
	/// <summary>
	/// Returns null when the skin is unknown or its sprites were never built.
	/// </summary>
	public Sprite GetSkinSprite (string skinId)
	{
		Sprite spriteToReturn = null;
		if (skinsMap.ContainsKey (skinId)) {
			DynamicResource skin = _cachedInstance.allSkins [_cachedInstance.skinsMap [skinId]];
			if(_mustShowDebugInfo)
				Debug.Log ("skin obtained["+skin.spriteName+"] from["+ skin.textureName +"]");
			if (spritesMap.ContainsKey (skin.spriteName)) {
				Dictionary<string, Sprite> spritesInMap = spritesMap [skin.spriteName];
				if (!spritesInMap.TryGetValue (skinId, out spriteToReturn)) {
					Debug.LogError ("No Random Sprite Founded for Skin[" + skinId + "] with the Name[" + skin.spriteName + "]");
							
					foreach(KeyValuePair<string, Sprite> item in spritesInMap){
						Debug.Log("["+item.Key+"]->["+item.Value.name+"]");
					}
				}

			} else {
				if(_mustShowDebugInfo)
					Debug.LogWarning("SpritesMap Doesnt Contains[" + skin.spriteName + "]");
			}
		}
		return spriteToReturn;
	}

	/// <summary>
	/// Returns the first active skin using this sprite name, or an empty string when there is none.
	/// </summary>
	string GetActiveRelatedSkinId (string spriteName)
	{
		for(int i = 0; i < allSkins.Length; i++){
			if(allSkins[i].isActive && allSkins[i].spriteName == spriteName){
				return allSkins[i].resourceId;
			}
		}

		return string.Empty;
	}
	
	public Sprite GetSkinSpriteWithSpriteName (string spriteName)
	{

		Sprite spriteToReturn = null;
		if (spritesMap.ContainsKey (spriteName)) {
			Dictionary<string, Sprite> spritesInMap = spritesMap [spriteName];
			string activeSkinId = GetActiveRelatedSkinId(spriteName);
			if(activeSkinId != string.Empty){
				if (!spritesInMap.TryGetValue (activeSkinId, out spriteToReturn)) {
					Debug.LogError ("No Sprite Founded for Skin[" + activeSkinId + "] with the Name[" + spriteName + "]");
					foreach(KeyValuePair<string, Sprite> item in spritesInMap){
						Debug.Log("["+item.Key+"]->["+item.Value.name+"]");
					}
				}
			}else{
				if(_mustShowDebugInfo)
					Debug.LogWarning("Could not found an active skin for spriteName["+spriteName+"]");
			}

		} else {
			if(_mustShowDebugInfo)
				Debug.LogWarning("SpritesMap Doesnt Contains[" + spriteName + "]");
		}
		return spriteToReturn;
	}

	
	/// <summary>
	/// Unlike GetSpriteForCurrentThemeWithName, this gives back no resource id and returns null
	/// while currentThemeId is empty.
	/// </summary>
	public Sprite GetThemeSpriteWithSpriteName (string spriteName )
	{
		Sprite spriteToReturn = null;
		if (spritesMap.ContainsKey (spriteName)) {
			Dictionary<string, Sprite> spritesInMap = spritesMap [spriteName];
			if(currentThemeId != string.Empty){
				if (!spritesInMap.TryGetValue(currentThemeId, out spriteToReturn)) {
					Debug.LogError("No Sprite Founded for Theme["+currentThemeId+"] with the Name["+spriteName+"]");
					foreach(KeyValuePair<string, Sprite> item in spritesInMap){
						Debug.Log("["+item.Key+"]->["+item.Value.name+"]");
					}
				}
				
			}else{
				if(_mustShowDebugInfo)
					Debug.LogWarning("Could not found an active theme for spriteName["+spriteName+"] and theme["+currentThemeId+"]");
			}
		}else{
			if(_mustShowDebugInfo)
				Debug.LogWarning("SpritesMap Doesnt Contains[" + spriteName + "]");
		}
		return spriteToReturn;
	}
	
	public static DynamicResource GetThemeWithId (string themeId)
	{
		return _cachedInstance.GetTheme (themeId);
	}
	
	/// <summary>
	/// Returns null for unknown ids.
	/// </summary>
	public DynamicResource GetTheme (string themeId)
	{
		int mapId = -1;
		if (themesMap.TryGetValue (themeId, out mapId)) {
			return allThemes[mapId];
		}
		return null;
	}
	
	#endregion

}
