/*
 * Shows the daily gift pop-up: a cooldown timer while the gift is pending, and a treasure box
 * that, once the reward is collected, opens and releases the reward as flying coins. GiftManager
 * events switch the view between ready and cooldown while the pop-up is open; they are subscribed
 * in Activate and removed in Deactivate. SpawnCurrencyRoutine spawns the coins in small random
 * batches between the box's open and close animations. Each coin is credited as it lands in
 * CurrencyFinished. DespawnAllCurrency credits whatever is still flying or unspawned, so the full
 * reward is added whichever path ends the show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopScreenGift : UIScreen
{
    public UIScreenManager manager = null;
    public Text timer = null;
    public GameObject cooldownHolder = null;
    public GameObject giftReadyHolder = null;
    public RectTransform spawnedCurrencyHolder = null;
    public RectTransform spawnCurrencyOrigin = null;
    public RectTransform spawnCurrencyTarget = null;
    public Animator treasureBox = null;       
        
    public string notificationsPopUpId = "Notifications";
    public float minSpawnRadius = 0.5f;
    public float maxSpawnRadius = 1.0f;
    public int maxCurrencyToSpawnPerTry = 3;
    public float minCurrencyDuration = 0.5f;
    public float maxCurrencyDuration = 0.75f;
    public float minWaitBetweenSpawns = 0.05f;
    public float maxWaitBetweenSpawns = 0.1f;

    List<UICurrencyObject> allSpawnedCurrency = new List<UICurrencyObject>();
    bool isPlayingGift = false;
    // Coins of the collected reward not spawned yet (credited at once if the pop-up closes first).
    uint currencyNotSpawned = 0;
     
    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();
        // A ready gift takes precedence; if neither ready nor cooling down, the holders keep
        // whatever state they were last left in.
        if (GiftManager.GetGiftManager().IsGiftReady())
        {
            OnGiftReady();
        }
        else if(GiftManager.GetGiftManager().IsGiftCooldownActive())
        {
            OnGiftCooldownUpdated();
        }

        GiftManager.OnGiftIsReady += OnGiftReady;
        GiftManager.OnGiftCooldownChanged += OnGiftCooldownUpdated;

        // Clearing leftover triggers before playing the idle state keeps an open or close queued
        // in an earlier session from firing at once.
        treasureBox.ResetTrigger("mustOpen");
        treasureBox.ResetTrigger("mustClose");
        treasureBox.Play("WaitForOpen");

        isPlayingGift = false;
        AudioManager.PlayAudioWithId("abrirPopUp");
        base.Activate(screenChangeCallback);
    }

    public override void UpdateScreen(ScreenUpdatedEventHandler screenUpdatedCallBack)
    {
        base.UpdateScreen(screenUpdatedCallBack);
    }

    public override void Deactivate(ScreenChangedEventHandler screenChangeCallback)
    {
        // Coins still in flight or not yet spawned are credited at once here, so closing
        // mid-animation never loses reward.
        DespawnAllCurrency();
        treasureBox.ResetTrigger("mustOpen");
        treasureBox.ResetTrigger("mustClose");
        isPlayingGift = false;
        Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();
        GiftManager.OnGiftIsReady -= OnGiftReady;
        GiftManager.OnGiftCooldownChanged -= OnGiftCooldownUpdated;
        base.Deactivate(screenChangeCallback);
    }

    void DespawnAllCurrency()
    {
        StopCoroutine("SpawnCurrencyRoutine");

        // Coins that already landed were credited and removed from the list in CurrencyFinished,
        // so they are not counted again. Example: reward 10, 4 spawned, 1 landed, 3 in flight, 6
        // unspawned: 3 + 6 = 9 are credited here, for 10 in total.
        uint directAdd = (uint)allSpawnedCurrency.Count + currencyNotSpawned;
        currencyNotSpawned = 0;

        // Always takes index 0 and removes it after despawning, until the list is empty.
        while (allSpawnedCurrency.Count > 0)
        {
            UICurrencyObject currency = allSpawnedCurrency[0];
            currency.StopAndDespawn();
            allSpawnedCurrency.RemoveAt(0);
        }

        DataManager.GetDataManager().AddCurrency(directAdd);
    }

    void OnGiftReady()
    {
        cooldownHolder.SetActive(false);
        giftReadyHolder.SetActive(true);
        treasureBox.Play("WaitForOpen");
    }

    void OnGiftCooldownUpdated()
    {
        // While the gift animation plays, the holders are left alone so a cooldown tick cannot
        // replace the opening box; the timer text is still updated.
        if(!isPlayingGift)
        {
            cooldownHolder.SetActive(true);
            giftReadyHolder.SetActive(false);
        }

        System.TimeSpan t = GiftManager.GetGiftManager().GetTimeToNextGift(SessionManager.GetNow());
        timer.text = Utils.GetTimeSpanToDHMSString(t);
    }

    public void OnCloseButtonPressed()
    {
        AudioManager.PlayAudioWithId("cerrarPopUp");
        treasureBox.ResetTrigger("mustOpen");
        treasureBox.ResetTrigger("mustClose");

        // The notifications pop-up follows the gift only while it has not yet been offered; the
        // notifications pop-up sets that flag when it opens, so this happens once.
        if (!DataManager.GetDataManager().IsNotificationsOfferedForTheFirstTime())
        {
            Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(notificationsPopUpId,false);
        }
        else
        {
            Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
        }
    }

    public void OnGetRewardButtonPressed()
    {
        // Both checks must pass; otherwise the press does nothing, with no sound and no reward.
        if(GiftManager.GetGiftManager().IsGiftReady()
            && GiftManager.GetGiftManager().IsInternetConnectionTestFinished())
        {
            AudioManager.PlayAudioWithId("boton");
            // The reward is collected from GiftManager before any coin appears; from here on it
            // exists only as currencyNotSpawned and live coins until credited.
            uint reward = GiftManager.GetGiftManager().CollectGiftReward();
            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("Gift", new KeyValuePair<string, string>("giftCounter", GiftManager.GetGiftManager().GetGiftsCollectedCounter().ToString()), new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()));
            AudioManager.PlayAudioWithId("gift");
            // Started by name so DespawnAllCurrency can stop it with StopCoroutine by the same
            // name.
            StartCoroutine("SpawnCurrencyRoutine", reward);            
        }
    }

    IEnumerator SpawnCurrencyRoutine(uint currencyToSpawn)
    {
        isPlayingGift = true;
        // Added to, not assigned, so the pending count includes any coins that were not yet
        // spawned.
        currencyNotSpawned += currencyToSpawn;
        treasureBox.SetTrigger("mustOpen");
        float animLength = 0;
        // Polls every frame until the Animator has entered the open clip, so the wait below uses
        // that clip's real length rather than a fixed delay.
        bool isPlaying = treasureBox.GetLengthIfIsPlayingClip(0, "Treasure@Open", out animLength);
        while (!isPlaying)
        {
            yield return 0;
            isPlaying = treasureBox.GetLengthIfIsPlayingClip(0, "Treasure@Open", out animLength);
        }

        yield return new WaitForSeconds(animLength);
        int spawnedCurrency = 0;
        int currency = (int)currencyToSpawn;
        while (spawnedCurrency < currency)
        {
            // Random.Range on ints excludes the upper bound, so with the default 3 each batch is 1
            // to 3 coins.
            int currencyToSpawnThisTry = Random.Range(1, maxCurrencyToSpawnPerTry + 1);
            // The last batch is clipped to what remains; for example, 4 of 5 spawned and a roll of
            // 3 gives 1.
            if(spawnedCurrency + currencyToSpawnThisTry > currency)
            {
                currencyToSpawnThisTry = currency - spawnedCurrency;
            }

            for(uint i=0; i<currencyToSpawnThisTry; ++i)
            {
                PoolableObject Obj = ObjectManager.Spawn("Currency", spawnCurrencyOrigin.localPosition, Quaternion.identity, spawnedCurrencyHolder);
                // If the pool returns nothing, neither counter moves, so the while loop tries
                // again and the coin stays counted as unspawned.
                if (Obj != null)
                {
                    UICurrencyObject nuCurrency = Obj.ForceGet<UICurrencyObject>();
                    allSpawnedCurrency.Add(nuCurrency);

                    nuCurrency.CachedRectTransform.localScale = Vector3.one;
                    // The true argument sets useHLine, so coins start spread horizontally around
                    // the origin within a random radius.
                    nuCurrency.MoveFromTo(spawnCurrencyOrigin, spawnCurrencyTarget, Random.Range(minSpawnRadius, maxSpawnRadius), Random.Range(minCurrencyDuration, maxCurrencyDuration), CurrencyFinished, true);
                    ++spawnedCurrency;
                    --currencyNotSpawned;
                }

                yield return new WaitForSeconds(Random.Range(minWaitBetweenSpawns, maxWaitBetweenSpawns));
            }
        }

        // Waits one frame before triggering the close; mustOpen is reset so the box does not
        // reopen after closing.
        yield return 0;

        treasureBox.SetTrigger("mustClose");
        treasureBox.ResetTrigger("mustOpen");
        isPlaying = treasureBox.GetLengthIfIsPlayingClip(0, "Treasure@Close", out animLength);
        while (!isPlaying)
        {
            yield return 0;
            isPlaying = treasureBox.GetLengthIfIsPlayingClip(0, "Treasure@Close", out animLength);
        }

        yield return new WaitForSeconds(animLength);
        treasureBox.ResetTrigger("mustClose");
        isPlayingGift = false;

        if (!DataManager.GetDataManager().IsNotificationsOfferedForTheFirstTime())
        {
            Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(notificationsPopUpId,false);
        }
    }

    /// <summary>
    /// Each landed coin adds exactly one unit and leaves the list, which keeps DespawnAllCurrency
    /// from crediting it twice.
    /// </summary>
    void CurrencyFinished(UICurrencyObject cObj)
    {
        DataManager.GetDataManager().AddCurrency(1);
        cObj.StopAndDespawn();
        allSpawnedCurrency.Remove(cObj);
    }
}
