/*
 * Runs the in-game store screen, which switches between a skins panel and a themes panel and
 * builds their slots from StoreManager data. Activate subscribes to StoreManager and DataManager
 * events, hides both panels, then waits a frame in a coroutine before showing the starting store.
 * Deactivate removes those handlers and tears down any moving slots. Slot instances stay between
 * activations in a list and an id-keyed map, so later visits only refresh them. Skin slots can
 * spawn pooled moving slots, which report back through RemoveMovingSkinSlot, and the themes list
 * scrolls to the first theme with pending pieces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class UIScreenInGameStore : UIScreen {
  public enum STORE_TYPE{ SKINS, THEMES, NONE }
	
  private StoreManager storeManager;
  public UISkinStoreSlot skinSlotPrefab;
  public RectTransform skinsHolder;
  public UIThemeStoreSlot themeSlotPrefab;
  public RectTransform themesHolder;
  public ElementScaleAC themesUnactiveButton;
  public float goToUnlockingThemeDuration = 0.5f;
  public STORE_TYPE startingStoreType;
  public Text currencyLabel;

  public AudioButtonController audioButtonController;

  public GameObject skinsStoreActiveButton;
  public GameObject skinsStoreUnactiveButton;
  public GameObject themesStoreActiveButton;
  public GameObject themesStoreUnactiveButton;

  public int groupQuantity = 3;

  public GameObject skinsMainHolder;
  public Transform movingSkinsHolder;
  public GameObject themesMainHolder;
  
  public CanvasGroup skinsCanvasGroup;
  public CanvasGroup themesCanvasGroup;

  public string mainMenuScreenId = "MainMenu";
  public string iapsPopUpId = "IAPs";
  public string gmIapsPopUpId = "GM_IAPs";

  public ScrollRect themesScrollRect;
  public string skinSlotPoolName = "SkinSlot";

  private List<MovingSkinSlot> movingSlots = new List<MovingSkinSlot>();

  /// <summary>
  /// NONE makes the first switch differ from the current type. RefreshCurrentStoreType handles NONE
  /// through its themes branch.
  /// </summary>
  private STORE_TYPE currentStoreType = STORE_TYPE.NONE;

  /// <summary>
  /// The list keeps creation order, which RefreshThemeSlots uses as the scroll index. The id-keyed
  /// map stops a slot being created twice when the create coroutines run again.
  /// </summary>
  private List<UISkinStoreSlot> allSkinSlots = new List<UISkinStoreSlot>();
  private Dictionary<string, UISkinStoreSlot> skinSlotsMap = new Dictionary<string, UISkinStoreSlot>();

  private List<UIThemeStoreSlot> allThemeSlots = new List<UIThemeStoreSlot>();
  private Dictionary<string, UIThemeStoreSlot> themeSlotsMap = new Dictionary<string, UIThemeStoreSlot>();

  public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback){
    // The manager is looked up once and the reference is kept across later activations.
    if(storeManager == null){
      storeManager = StoreManager.GetStoreManager();
    }

    audioButtonController.UpdateButton();

    // Events
    StoreManager.OnSkinUnlocked += OnSkinUnlocked;
    StoreManager.OnEquippedSkinChanged += OnEquippedSkinChanged;
    StoreManager.OnEquippedThemeChanged += OnEquippedThemeChanged;
    StoreManager.OnThemePieceUnlocked += OnThemePieceUnlocked;
    StoreManager.OnThemeUnlocked += OnThemeUnlocked;
    // The label is set now because the subscription below only reports later changes. Handlers are
    // added on every Activate and removed only in Deactivate, so the two calls must stay paired.
    UpdateCurrency(DataManager.GetDataManager().GetCurrentCurrency());
    DataManager.OnCurrencyChanged += UpdateCurrency;

    base.Activate(screenChangeCallback);

    // Disable both menus
    skinsMainHolder.SetActive(false);
    // Both panels stay hidden until SwitchToStartingStore picks one.
    themesMainHolder.SetActive(false);

    Manager<AdsManager>.GetInstance().ShowBanner();
    // The switch is forced because currentStoreType is not reset on Deactivate. If the last visit
    // ended on the same type, an unforced switch would only refresh and would not rebuild the
    // panel.
    StartCoroutine("SwitchToStartingStore",1);
  }

  /// <summary>
  /// Each moving slot is stopped first, then the list is cleared and the whole pool is despawned,
  /// so no slot is still in flight once the screen is left.
  /// </summary>
  private void CleanAllMovingSlots(){
    for(int i=0; i<movingSlots.Count; i++){
      movingSlots[i].StopMoving();
    }
    movingSlots.Clear();
    ObjectManager.DespawnAllObjectsFromPool(skinSlotPoolName);
  }

  /// <summary>
  /// For example, a currency of 250 shows as "x250".
  /// </summary>
  private void UpdateCurrency(uint currency){
    currencyLabel.text = "x"+currency;
  }

  /// <summary>
  /// Each yield waits one frame, so framesToWait 1 skips exactly one frame and 0 switches
  /// immediately.
  /// </summary>
  IEnumerator SwitchToStartingStore(int framesToWait){
    int currentFrame = 0;
    while(currentFrame < framesToWait){
      yield return 0;
      currentFrame++;
    }

    SwitchToStoreOfType(startingStoreType, true);
  }

  public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack){
    base.UpdateScreen(screenUpdatedCallBack);
  }

  public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback){
    // Unsubscribing from events
    StoreManager.OnSkinUnlocked -= OnSkinUnlocked;
    StoreManager.OnEquippedSkinChanged -= OnEquippedSkinChanged;
    StoreManager.OnEquippedThemeChanged -= OnEquippedThemeChanged;
    StoreManager.OnThemePieceUnlocked -= OnThemePieceUnlocked;
    StoreManager.OnThemeUnlocked -= OnThemeUnlocked;
    DataManager.OnCurrencyChanged -= UpdateCurrency;
    CleanAllMovingSlots();

    base.Deactivate(screenChangeCallback);
  }

  #region events
  /// <summary>
  /// Only slots that report a relation to skinId are updated, not every slot.
  /// </summary>
  public void OnSkinUnlocked(string skinId){
    for(int i=0; i<allSkinSlots.Count; i++){
      if(allSkinSlots[i].IsSkinRelated(skinId)){
        allSkinSlots[i].UpdateSlot();
      }
    }
  }

  public void OnEquippedSkinChanged(string skinId){
    RefreshCurrentStoreType();
  }

  public void OnEquippedThemeChanged(string themeId){
    RefreshCurrentStoreType();
  }

  public void OnThemeUnlocked(string themeId){
  }

  public void OnThemePieceUnlocked(uint pieceNumber){
  }
  #endregion events

  /// <summary>
  /// If the type is already shown and the switch is not forced, the current panel is only
  /// refreshed. A type of NONE matches neither branch but is still stored as the current type.
  /// </summary>
  private void SwitchToStoreOfType(STORE_TYPE type, bool forceSwitch = false){
    if(_mustShowDebugInfo){ Debug.Log("Trying to Switch to store of type["+type+"], currenType["+ currentStoreType +"]"); }
    if(currentStoreType != type || forceSwitch){
      if(_mustShowDebugInfo){ Debug.Log("Switching to store of type["+type+"]"); }
      if(type == STORE_TYPE.SKINS){
        // render the skins store
        skinsMainHolder.SetActive(true);
        themesMainHolder.SetActive(false);

        skinsStoreActiveButton.SetActive(true);
        skinsStoreUnactiveButton.SetActive(false);
        themesStoreActiveButton.SetActive(false);
        themesStoreUnactiveButton.SetActive(true);

        // This turns off the button animation that RemoveMovingSkinSlot turns on.
        themesUnactiveButton.SwitchAnimation(false);
        StartCoroutine("CreateSkinsSlots");
        // This stops any scroll animation from moving the themes list while it is hidden.
        StopCoroutine("GoToUnlockingTheme");
      }else if(type == STORE_TYPE.THEMES){
        // render the themes store
        skinsMainHolder.SetActive(false);
        themesMainHolder.SetActive(true);

        skinsStoreActiveButton.SetActive(false);
        skinsStoreUnactiveButton.SetActive(true);
        themesStoreActiveButton.SetActive(true);
        themesStoreUnactiveButton.SetActive(false);

        StartCoroutine("CreateThemesSlots");
      }

      currentStoreType = type;
    }else{
      RefreshCurrentStoreType();
    }
  }

  /// <summary>
  /// Slots are built only when their count differs from the data length, and ids that are already
  /// mapped are skipped. When the counts match, the existing slots are only refreshed.
  /// </summary>
  IEnumerator CreateSkinsSlots(){
    if(allSkinSlots.Count != storeManager.allSkinDatas.Length){
      // Disable canvas group until the correct positions are obtained
      skinsCanvasGroup.alpha = 0;

      // Create new slots, just the necessary
      for(int i=0; i< storeManager.allSkinDatas.Length; i++){
        if(!skinSlotsMap.ContainsKey(storeManager.allSkinDatas[i].skinId)){
          UISkinStoreSlot slot = Instantiate(skinSlotPrefab);
          if(slot != null){
            RectTransform slotTransform = slot.CachedRectTransform;

            // Passing false keeps the prefab's local layout values under the new parent instead of
            // its world position.
            slotTransform.SetParent(skinsHolder, false);
            slotTransform.SetAsLastSibling();
            slotTransform.localScale = Vector3.one;
            slot.Init(storeManager.allSkinDatas[i], this);
            allSkinSlots.Add(slot);
            skinSlotsMap.Add(storeManager.allSkinDatas[i].skinId, slot);
          }
        }
      }

      // The panel stays at alpha 0 until the end of the frame, so slots are not seen before layout
      // places them.
      yield return new WaitForEndOfFrame();
      skinsCanvasGroup.alpha = 1;
    }else{
      RefreshSkinSlots();
    }
  }

  /// <summary>
  /// Called from outside with a source slot. A pooled copy is spawned under movingSkinsHolder and
  /// given the source's scale, position and rect, so it overlaps the source. It is then initialised
  /// with the inactive themes button's position. It is tracked in movingSlots so
  /// CleanAllMovingSlots can stop it.
  /// </summary>
  public void CreateMovingSlot(RectTransform originSlot, Color color){
    MovingSkinSlot slot = ObjectManager.SpawnLike<MovingSkinSlot>(skinSlotPoolName, originSlot.position, Quaternion.identity, movingSkinsHolder);
    if(slot != null){
      slot.CachedRectTransform.localScale = originSlot.localScale;
      slot.CachedRectTransform.position = originSlot.position;
      slot.CachedRectTransform.CopyRectTransform( originSlot );

      slot.Init(originSlot.position, themesStoreUnactiveButton.transform.position, color, this);
      movingSlots.Add(slot);
      slot.StartMove();

      AudioManager.PlayAudioWithId("scaleUpPieza");
    }
  }

  /// <summary>
  /// Called when a moving slot is done, and starts the themes button animation.
  /// </summary>
  public void RemoveMovingSkinSlot(MovingSkinSlot skinSlot){
    movingSlots.Remove(skinSlot);

    themesUnactiveButton.SwitchAnimation(true);
  }

  /// <summary>
  /// This follows the same create-only-missing pattern as the skins coroutine. Unlike it, it always
  /// ends with RefreshThemeSlots, even right after creating slots, so the scroll to the unlocking
  /// theme also runs on the first visit.
  /// </summary>
  IEnumerator CreateThemesSlots(){
    if(allThemeSlots.Count != storeManager.allThemeDatas.Length){
      // Disable canvas group until the correct positions are obtained
      themesCanvasGroup.alpha = 0;

      // Create new slots, just the necessary
      for(int i=0; i< storeManager.allThemeDatas.Length; i++){
        if(!themeSlotsMap.ContainsKey(storeManager.allThemeDatas[i].themeId)){
          UIThemeStoreSlot slot = Instantiate(themeSlotPrefab);
          if(slot != null){
            RectTransform slotTransform = slot.CachedRectTransform;

            slotTransform.SetParent(themesHolder, false);
            slotTransform.SetAsLastSibling();
            slotTransform.localScale = Vector3.one;
            // The slot gets the scroll duration plus one frame; for example, 0.5 plus 0.016 gives
            // 0.516 seconds.
            slot.Init(storeManager.allThemeDatas[i], storeManager.GetCurrentUnlockingThemeId(), goToUnlockingThemeDuration+Time.deltaTime);

            allThemeSlots.Add(slot);
            themeSlotsMap.Add(storeManager.allThemeDatas[i].themeId, slot);
          }
        }
      }

      yield return new WaitForEndOfFrame();
      themesCanvasGroup.alpha = 1;

      yield return new WaitForSeconds(0.3f);
      if(_mustShowDebugInfo) Debug.Log("ScrollRectPos["+themesScrollRect.normalizedPosition+"] ContentBounds["+themesScrollRect.horizontalNormalizedPosition+"]");
    }

    RefreshThemeSlots();
  }

  /// <summary>
  /// Any type other than SKINS, including NONE, refreshes the themes panel. The matching panel is
  /// re-enabled if it was hidden.
  /// </summary>
  private void RefreshCurrentStoreType(){
    if(_mustShowDebugInfo){ Debug.Log("Refreshing store of type["+currentStoreType+"]"); }
    if(currentStoreType == STORE_TYPE.SKINS){
      if(!skinsMainHolder.activeSelf){
        skinsMainHolder.SetActive(true);
      }

      RefreshSkinSlots();
    }else{
      if(!themesMainHolder.activeSelf){
        themesMainHolder.SetActive(true);
      }

      RefreshThemeSlots();
    }
  }

  private void RefreshSkinSlots(){
    if(_mustShowDebugInfo){ Debug.Log("Refreshing SKIN Slots"); }
    for(int i=0; i<allSkinSlots.Count; i++){
      allSkinSlots[i].UpdateSlot();
    }
  }

  /// <summary>
  /// Every slot is updated with the current unlocking theme id. The lowest index with pendingPieces
  /// above 0 becomes the scroll target. If no theme has pending pieces, no scroll starts.
  /// </summary>
  private void RefreshThemeSlots(){
    if(_mustShowDebugInfo){ Debug.Log("Refreshing THEME Slots"); }
    string currentUnlockingThemeId = storeManager.GetCurrentUnlockingThemeId();
    bool goToUnlockingTheme = false;
    int unlockingThemeScrollIndex = -1;
    for(int i=0; i<allThemeSlots.Count; i++){
      allThemeSlots[i].UpdateSlot(currentUnlockingThemeId);

      if(allThemeSlots[i].GetThemeData().pendingPieces > 0 && !goToUnlockingTheme){
        goToUnlockingTheme = true;
        unlockingThemeScrollIndex = i;
      }
    }

    if(goToUnlockingTheme){
      StartCoroutine("GoToUnlockingTheme", unlockingThemeScrollIndex);
    }
  }

  /// <summary>
  /// Index 0 maps to 1, the top of the list. For example, index 2 of 8 children gives a target of 1
  /// - 2/8 = 0.75.
  /// </summary>
  IEnumerator GoToUnlockingTheme(int elementIndex){
    float scrollRectValue = 1 - ( (float)(elementIndex)/(float)(themesScrollRect.content.childCount) );
    float currentRectValue = themesScrollRect.verticalNormalizedPosition;
    float progress = 0;
    // With a duration of 0.5, the speed is 2, so progress reaches 1 after about half a second.
    float speed = (1/goToUnlockingThemeDuration);

    if(_mustShowDebugInfo) Debug.LogWarning("GoToUnlockingTheme. ElementIndex["+elementIndex+"] Elements["+themesScrollRect.content.childCount+"] RectTarget["+scrollRectValue+"] StartingPos["+currentRectValue+"] speed["+speed+"]");
    while(progress < 1){
      progress += Time.deltaTime * speed;
      // The lerp always starts from 1, the top, whatever the list's position was before, so the
      // value read above is overwritten.
      currentRectValue = Mathf.Lerp(1, scrollRectValue, progress);
      themesScrollRect.verticalNormalizedPosition = currentRectValue;

      if(_mustShowDebugInfo) Debug.LogWarning("GoToUnlockingTheme NewPos["+ currentRectValue +"]");
      yield return 0;
    }
    // The exact target is set once more after the loop ends.
    themesScrollRect.verticalNormalizedPosition = scrollRectValue;
    yield return 0;
    if(_mustShowDebugInfo) Debug.LogWarning("Ending move ScrollRectPos["+themesScrollRect.normalizedPosition+"] ContentBounds["+themesScrollRect.horizontalNormalizedPosition+"]");
  }

  #region button callbacks
  public void OnHomeButtonPressed(){
    AudioManager.PlayAudioWithId("boton");
    Manager<UIManager>.GetInstance().SwitchToScreenWithId(mainMenuScreenId);
  }

  public void OnIAPsButtonPressed(){
    AudioManager.PlayAudioWithId("boton");
    // The popup id depends on whether the meta-game manager reports gamers mutual enabled.
    if(Manager<MetaGameManager>.GetInstance().IsGamersMutualEnabled()){
      Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(gmIapsPopUpId);
    }else{
      Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(iapsPopUpId);
    }
  }

  public void OnSkinsStoreButtonPressed(){
    AudioManager.PlayAudioWithId("boton");
    if(_mustShowDebugInfo){ Debug.Log("Skins Button pressed"); }
    SwitchToStoreOfType(STORE_TYPE.SKINS);
  }

  public void OnThemesStoreButtonPressed(){
    AudioManager.PlayAudioWithId("boton");
    if(_mustShowDebugInfo){ Debug.Log("Themes Button pressed"); }
    SwitchToStoreOfType(STORE_TYPE.THEMES);
  }
  #endregion button callbacks
}
