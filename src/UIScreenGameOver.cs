/*
 * Drives the game-over screen: on activation it fills the score, currency, mission and lives
 * widgets, picks which video and mini-purchase offers to show, and subscribes to manager events
 * that keep those widgets current until Deactivate removes the same handlers. Scores arrive
 * through SetScores, which stores the new-record flag that UpdateInfoHolder later consumes, so
 * SetScores has to run before Activate or UpdateScreen for the record effect to play. Button
 * handlers play the click sound and then open pop-ups, start store purchases or play rewarded
 * videos. The video handlers subscribe a one-shot result callback before starting the video.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenGameOver : UIScreen
{
    // UI components
    // - Holders
    public GameObject fbUnavailableHolder;
    /// <summary>
    /// Used only in the logged-out branch of UpdateInfoHolder, where it is paired with
    /// newRecordHolder by the record flag.
    /// </summary>
    public GameObject notNewRecordHolder;
    public GameObject newRecordHolder;
    public GameObject fbAvailableHolder;
    public GameObject playerIsTopNoNewRecordHolder;
    public GameObject playerIsTopNewRecordHolder;
    public GameObject playerIsNoTopNoNewRecordHolder;
    public GameObject playerIsNoTopNewRecordHolder;

    // - Scores
    private bool isNewHighScore = false;
    /// <summary>
    /// Every label in each array receives the same value in SetScores, so one score can be shown in
    /// several holders at once.
    /// </summary>
    public Text[] lastScoreLabels;
    public Text[] maxScoreLabels;

    // - Currency
    public Text currencyLabel;

    // - Mission
    public Image missionIcon;
    public GameObject scoreMissionIcon;
    public GameObject matchMissionIcon;
    public Text missionAdvance;

    // - Sharing
    public GameObject iosShare;
    public GameObject androidShare;

    // - Lives
    public Text currentLivesText;
    // -- Free
    public GameObject videoCurrencyButton;
    /// <summary>
    /// The two heart-beat animators are read lazily from their buttons by GetUIAnimators and kept
    /// for later activations.
    /// </summary>
    private HeartBeatingUIElement videoCurrencyAnimation;
    public GameObject videoLivesButton;
    private HeartBeatingUIElement videoLivesAnimation;
    /// <summary>
    /// Exactly one of these two holders is active after UpdateLivesButtonGOs, depending on whether
    /// a lives refill by video can be offered.
    /// </summary>
    public GameObject livesVideoAdAvailableHolder;
    public GameObject livesVideoAdUnavailableHolder;
    public Text livesTextTimer;

    // - Infinite lives active
    public GameObject infiniteLives;

    // - Mini IAP
    public GameObject buyCurrencyHolder;
    /// <summary>
    /// Filled only when the currency pack offer is chosen in Activate.
    /// </summary>
    public Text currencyValue;
    public GameObject buyNoAdsPromoHolder;
    /// <summary>
    /// Filled by OnPromoCooldownChanged with the time left until the promo ends.
    /// </summary>
    public Text promoTimer;
    public GameObject buyNoAdsHolder;

    /// <summary>
    /// Started by StartNewRecordEffect and stopped in Deactivate.
    /// </summary>
    public ParticleSystem newRecordParticles;

    /// <summary>
    /// Identifiers passed to PopUpsManager.ShowPopUpWithId and to the store; being public fields,
    /// they can be set per instance in the inspector.
    /// </summary>
    public string missionsPopUpId = "Quests";
    public string iapsPopUpId = "IAPs";
    public string gmIapsPopUpId = "GM_IAPs";
    public string refillLivesPopUpId = "RefillLives";
    public string leaderboardPopUpId = "Leaderboard";
    public string noAdsStoreProductId = "NoAds";
    public string currencyStoreProductId = "SoftCurrency";

    /// <summary>
    /// Compared with MissionsManager.GetMissionSpriteName in OnMissionChanged to pick a default
    /// icon when the mission supplies no sprite.
    /// </summary>
    public string scoreMissionIconName = "SCORE";
    public string matchMissionIconName = "MATCH";    

    /// <summary>
    /// Order matters here: GetUIAnimators must run before the free-lives and mini-purchase blocks,
    /// which call SwitchAnimation on both animators. All event subscriptions are made before
    /// base.Activate and are undone one for one in Deactivate.
    /// </summary>
    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        // Holder update
        UpdateInfoHolder();

        // Currency
        UpdateCurrency(DataManager.GetDataManager().GetCurrentCurrency());
        // Shows the current amount first, then follows later changes through the event.
        DataManager.OnCurrencyChanged += UpdateCurrency;

        // Mission update
        if (MissionsManager.GetMissionManager().IsManagerInitialized())
        {
            // The false argument is only forwarded as the completion flag; OnWaveChanged reads the
            // current mission and refreshes the icon and advance text. This is skipped while the
            // mission manager is not initialized.
            OnWaveChanged(false);
        }

        // Sharing update
        androidShare.SetActive(true); iosShare.SetActive(false);

        // Gets the animators
        GetUIAnimators();

        // Update lives
        UpdateLives();

        // Free lives
        if (!Manager<MetaGameManager>.GetInstance().IsGamersMutualEnabled())
        {
            // With lives left, the lives video is hidden and the currency video is offered only
            // when a video ad is ready. With zero or fewer lives, the lives video is shown and the
            // currency video hidden. Example: 0 lives with no ready video shows the lives button
            // with its unavailable holder active.
            int currentLives = DataManager.GetDataManager().GetCurrentLives();
            if (currentLives > 0)
            {
                videoLivesButton.SetActive(false);
                videoLivesAnimation.SwitchAnimation(false);
                bool isVideoReady = Manager<AdsManager>.GetInstance().IsVideoAdReady();
                videoCurrencyButton.SetActive(isVideoReady);
                videoCurrencyAnimation.SwitchAnimation(isVideoReady);
            }
            else
            {
                videoLivesButton.SetActive(true);
                videoLivesAnimation.SwitchAnimation(true);
                videoCurrencyButton.SetActive(false);
                videoCurrencyAnimation.SwitchAnimation(false);
                UpdateLivesButtonGOs();
                UpdateLives();
            }
        }
        else
        {
            // When gamers-mutual mode is enabled, no video offers appear at all.
            videoLivesButton.SetActive(false);
            videoLivesAnimation.SwitchAnimation(false);
            videoCurrencyButton.SetActive(false);
            videoCurrencyAnimation.SwitchAnimation(false);
            UpdateLives();
        }

        // Huge banner, currency pack and mini IAPs.
        if (!Manager<MetaGameManager>.GetInstance().IsGamersMutualEnabled())
        {
            // Only one mini offer is shown. An active promo takes precedence over everything;
            // otherwise a player who already owns the no-ads product sees the currency pack, and
            // anyone else sees the no-ads banner. The ad button animations are stopped first.
            if (Manager<MetaGameManager>.GetInstance().MustShowMiniIAPPopUp())
            {
                // Stop ad animations
                videoCurrencyAnimation.SwitchAnimation(false);
                videoLivesAnimation.SwitchAnimation(false);

                // Huge banner
                if (IAPManager.GetIAPManager().IsPromoActive())
                {
                    // Setting block
                    OnPromoCooldownChanged();
                    // The promo timer text has just been filled by OnPromoCooldownChanged, so it
                    // is correct before the first cooldown event arrives.
                    buyCurrencyHolder.SetActive(false);
                    buyNoAdsPromoHolder.SetActive(true);
                    buyNoAdsHolder.SetActive(false);
                }
                // Currency pack
                else if (IAPManager.GetIAPManager().HasPurchasedProductWithId(noAdsStoreProductId))
                {
                    // Setting block
                    currencyValue.text = Manager<GameTextManager>.GetInstance().multipleReplace(GameTextManager.GetTextByID("iapMiniPopUpCurrency"), new string[] { "{{currency}}" }, new string[] { IAPManager.GetIAPManager().GetCurrentValue(currencyStoreProductId).ToString() });
                    // The label above was built by replacing the {{currency}} token in the
                    // localized text with the store's current value for the currency product.
                    buyCurrencyHolder.SetActive(true);
                    buyNoAdsPromoHolder.SetActive(false);
                    buyNoAdsHolder.SetActive(false);
                }
                // No Ads Banner.
                else
                {
                    // Setting block
                    buyCurrencyHolder.SetActive(false);
                    buyNoAdsPromoHolder.SetActive(false);
                    buyNoAdsHolder.SetActive(true);
                }

                // Marking as done!
                Manager<MetaGameManager>.GetInstance().SetIAPminiPopUpAsShowed();
                // Both the meta-game manager and the IAP manager are told that the mini offer was
                // shown.
                IAPManager.GetIAPManager().AddIAPMiniPopUpShowed();
            }
            else
            {
                // Outside the mini-offer path all three holders are hidden, so none stays visible
                // from an earlier activation.
                buyCurrencyHolder.SetActive(false);
                buyNoAdsPromoHolder.SetActive(false);
                buyNoAdsHolder.SetActive(false);
            }
        }
        else
        {
            // In gamers-mutual mode no mini offer is shown.
            buyCurrencyHolder.SetActive(false);
            buyNoAdsPromoHolder.SetActive(false);
            buyNoAdsHolder.SetActive(false);
        }
        

        // Showing Ad Interstitial
        if (Manager<MetaGameManager>.GetInstance().MustshowInterstitial())
        {
            if (_mustShowDebugInfo)
            {
                Debug.Log("Must Show Interstitial.");
            }

            // If the interstitial is due but not ready, this activation shows neither an
            // interstitial nor a banner, and the interstitial is not marked as shown.
            if (Manager<AdsManager>.GetInstance().IsAdInterstitialReady())
            {
                // Showing
                Manager<AdsManager>.GetInstance().ShowInterstitial();
                // Marking as done!
                Manager<MetaGameManager>.GetInstance().SetInterstitialAsShowed();
            }
        }
        else
        {
            // Showing banner
            Manager<AdsManager>.GetInstance().ShowBanner();
        }

        // Lives Manager
        Manager<LivesManager>.GetInstance().OnTimerUpdated += OnLivesTimerUpdated;
        // Earned lives carry a string argument, so they go through OnLiveEarned; the other lives
        // events call UpdateLives directly.
        Manager<LivesManager>.GetInstance().OnLifeEarned += OnLiveEarned;
        Manager<LivesManager>.GetInstance().OnLifeTaken += UpdateLives;
        Manager<LivesManager>.GetInstance().OnLifesFilled += UpdateLives;
        Manager<LivesManager>.GetInstance().OnLivesInitialized += UpdateLives;

        // Mission Manager
        MissionsManager.OnMissionChanged += OnMissionChanged;
        MissionsManager.OnWaveChanged += OnWaveChanged;

        // IAP Manager
        IAPManager.OnPromoEnded += OnPromoEnded;
        IAPManager.OnPromoCooldownChanged += OnPromoCooldownChanged;
        IAPManager.OnProductPurchased += OnProductPurchased;

        // Ad Manager
        AdsManager.OnAdStockChanged += OnAdStockChanged;

        // Base implementation
        base.Activate(screenChangeCallback);
    }

    /// <summary>
    /// Refreshes only the record holders and the lives display; currency, missions and offers rely
    /// on their event handlers.
    /// </summary>
    public override void UpdateScreen(ScreenUpdatedEventHandler screenUpdatedCallBack)
    {
        // Holder update
        UpdateInfoHolder();
        // Lives update
        UpdateLives();
        // Base Update
        base.UpdateScreen(screenUpdatedCallBack);
    }

    // Scores
    private void UpdateInfoHolder()
    {
        // Logged-in players see the four holders that combine top-player status with record
        // status, and exactly one of them is active. Logged-out players see only the record or the
        // no-record holder.
        if (Manager<FacebookManager>.GetInstance().IsLoggedIn())
        {
            // Managing facebook OK/KO
            fbUnavailableHolder.SetActive(false);
            fbAvailableHolder.SetActive(true);
            // Managing if player is on top or not.
            bool playerIsTop = false;
            // Settings score state.
            playerIsTopNoNewRecordHolder.SetActive(playerIsTop && !isNewHighScore);
            playerIsTopNewRecordHolder.SetActive(playerIsTop && isNewHighScore);
            playerIsNoTopNoNewRecordHolder.SetActive(!playerIsTop && !isNewHighScore);
            playerIsNoTopNewRecordHolder.SetActive(!playerIsTop && isNewHighScore);
        }
        else
        {
            // Managing facebook OK/KO
            fbUnavailableHolder.SetActive(true);
            fbAvailableHolder.SetActive(false);
            // Check scores to see if new record is true of false
            newRecordHolder.SetActive(isNewHighScore);
            notNewRecordHolder.SetActive(!isNewHighScore);
        }

        // Launch new record animations if needed.
        if (isNewHighScore)
        {
            // StartNewRecordEffect clears isNewHighScore, so the effect plays once per SetScores
            // call. A later UpdateScreen refresh then shows the no-record holders.
            StartNewRecordEffect();
        }
    }

    /// <summary>
    /// Plays the record particles and sound; resetting the flag first is what limits this to one
    /// run per score set.
    /// </summary>
    private void StartNewRecordEffect()
    {
        // Setting as done.
        isNewHighScore = false;
        // Start particles
        newRecordParticles.Play();
        // Sound
        AudioManager.PlayAudioWithId("newBest");
    }

    /// <summary>
    /// Each animator is looked up only while its field is null, so after a successful lookup the
    /// cached component is reused on later activations.
    /// </summary>
    private void GetUIAnimators()
    {
        if (videoCurrencyAnimation == null)
        {
            videoCurrencyAnimation = videoCurrencyButton.GetComponent<HeartBeatingUIElement>();
        }

        if (videoLivesAnimation == null)
        {
            videoLivesAnimation = videoLivesButton.GetComponent<HeartBeatingUIElement>();
        }
    }
    
    /// <summary>
    /// Only the promo banner is hidden; the other offer holders keep their state.
    /// </summary>
    private void OnPromoEnded()
    {
        // Hiding promo
        buyNoAdsPromoHolder.SetActive(false);
    }

    /// <summary>
    /// Remaining time is measured from the session clock to the promo end and formatted through
    /// Utils.GetTimeSpanToDHMSString.
    /// </summary>
    private void OnPromoCooldownChanged()
    {
        TimeSpan timeToPromoEnd = IAPManager.GetIAPManager().GetTimeTillPromoEnd(SessionManager.GetNow());
        promoTimer.text = Utils.GetTimeSpanToDHMSString(timeToPromoEnd);
    }

    /// <summary>
    /// Any purchase hides all three mini offers. Analytics are sent only for the no-ads and
    /// soft-currency types, with a promo parameter that reflects whether the promo is active when
    /// the purchase is reported, together with the session number.
    /// </summary>
    private void OnProductPurchased(PRODUCT_VALUE_TYPE productType, uint valueDelivered)
    {
        buyNoAdsPromoHolder.SetActive(false);
        buyNoAdsHolder.SetActive(false);
        buyCurrencyHolder.SetActive(false);

        if (productType == PRODUCT_VALUE_TYPE.NO_ADS)
        {
            // Marking as purchased
            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("IAP", new KeyValuePair<string, string>("product", "noAds"), new KeyValuePair<string, string>("place", "popUp"), new KeyValuePair<string, string>("promo", IAPManager.GetIAPManager().IsPromoActive() ? "yes" : "no"), new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()));
        }
        if (productType == PRODUCT_VALUE_TYPE.SOFT_CURRENCY)
        {
            // Marking as purchased
            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("IAP", new KeyValuePair<string, string>("product", "softCurrency"), new KeyValuePair<string, string>("place", "popUp"), new KeyValuePair<string, string>("promo", IAPManager.GetIAPManager().IsPromoActive() ? "yes" : "no"), new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()));
        }        
    }

    /// <summary>
    /// Other ad formats are ignored. A change in rewarded-video stock can switch the lives video
    /// between its available and unavailable holders.
    /// </summary>
    private void OnAdStockChanged(AD_FORMATS adFormat)
    {
        // Updates the GO
        if (adFormat == AD_FORMATS.REWARDED_VIDEO)
        {
            UpdateLivesButtonGOs();
            UpdateLives();
        }
    }

    /// <summary>
    /// Both a ready video ad and the meta-game flag are needed to show the available holder; if
    /// either is missing, the unavailable holder is shown.
    /// </summary>
    private void UpdateLivesButtonGOs()
    {
        // Hiding/Showing the adds depending on their availability.
        if (Manager<AdsManager>.GetInstance().IsVideoAdReady() && Manager<MetaGameManager>.GetInstance().mustOfferLivesRefillByVideo)
        {
            livesVideoAdAvailableHolder.SetActive(true);
            livesVideoAdUnavailableHolder.SetActive(false);
        }
        else
        {
            livesVideoAdAvailableHolder.SetActive(false);
            livesVideoAdUnavailableHolder.SetActive(true);
        }
    }

    /// <summary>
    /// Removes exactly the handlers added in Activate, so a screen that is activated again does not
    /// receive duplicate calls. The video result callbacks are removed by their own handlers.
    /// </summary>
    public override void Deactivate(ScreenChangedEventHandler screenChangeCallback)
    {
        // Stop partcicles.
        newRecordParticles.Stop();

        // Remove Events
        DataManager.OnCurrencyChanged -= UpdateCurrency;
        MissionsManager.OnMissionChanged -= OnMissionChanged;
        MissionsManager.OnWaveChanged -= OnWaveChanged;
        Manager<LivesManager>.GetInstance().OnTimerUpdated -= OnLivesTimerUpdated;
        Manager<LivesManager>.GetInstance().OnLifeEarned -= OnLiveEarned;
        Manager<LivesManager>.GetInstance().OnLifeTaken -= UpdateLives;
        Manager<LivesManager>.GetInstance().OnLifesFilled -= UpdateLives;
        Manager<LivesManager>.GetInstance().OnLivesInitialized -= UpdateLives;
        IAPManager.OnPromoEnded -= OnPromoEnded;
        IAPManager.OnPromoCooldownChanged -= OnPromoCooldownChanged;
        IAPManager.OnProductPurchased -= OnProductPurchased;
        AdsManager.OnAdStockChanged -= OnAdStockChanged;

        base.Deactivate(screenChangeCallback);
    }

    // Lifes 
    private void UpdateLives()
    {
        // There are three cases. With lives above zero and no-ads bought or infinite lives active,
        // the infinite icon is shown. With lives above zero otherwise, a count such as "x3" for 3
        // lives is shown. With zero or fewer lives, the wait time from LivesManager appears in
        // both the lives text and the timer label.
        int currentLives = DataManager.GetDataManager().GetCurrentLives();
        if (currentLives > 0)
        {
            if (DataManager.GetDataManager().IsNoAdsPurchased() || Manager<LivesManager>.GetInstance().isInfiniteLivesActive())
            {
                infiniteLives.SetActive(true);
                currentLivesText.gameObject.SetActive(false);
            }
            else
            {
                infiniteLives.SetActive(false);
                currentLivesText.gameObject.SetActive(true);
                currentLivesText.text = "x" + currentLives;
            }
        }
        else
        {
            currentLivesText.gameObject.SetActive(true);
            currentLivesText.text = Manager<LivesManager>.GetInstance().getCurrentWaitTime();
            livesTextTimer.text = currentLivesText.text;
            infiniteLives.SetActive(false);
        }
    }

    /// <summary>
    /// The string argument is not used; the count is read again from DataManager.
    /// </summary>
    private void OnLiveEarned(string currentLives)
    {
        UpdateLives();
    }

    /// <summary>
    /// Copies each timer tick into both the lives text and the refill timer label.
    /// </summary>
    private void OnLivesTimerUpdated(string livesTimer)
    {
        currentLivesText.text = livesTimer;
        livesTextTimer.text = currentLivesText.text;
    }

    // Missions
    private void OnMissionChanged(string id, bool isCompleted)
    {
        // Mission Advance
        Sprite iconSprite = null;
        // GetAdvanceText returns the progress text and hands back a sprite through the out
        // parameter; a null sprite means a default score or match icon is used instead.
        missionAdvance.text = MissionsManager.GetMissionManager().GetAdvanceText(out iconSprite);
        missionIcon.sprite = iconSprite;

        if (iconSprite != null)
        {
            scoreMissionIcon.SetActive(false);
            matchMissionIcon.SetActive(false);
            missionIcon.gameObject.SetActive(true);
        }
        else
        {
            // Default icons per mission.
            string spriteName = MissionsManager.GetMissionManager().GetMissionSpriteName(id);
            // A sprite name that matches neither configured name leaves all three icons hidden.
            if (spriteName == scoreMissionIconName)
            {
                scoreMissionIcon.SetActive(true);
                matchMissionIcon.SetActive(false);
            }
            else if (spriteName == matchMissionIconName)
            {
                scoreMissionIcon.SetActive(false);
                matchMissionIcon.SetActive(true);
            }
            else
            {
                scoreMissionIcon.SetActive(false);
                matchMissionIcon.SetActive(false);
            }

            missionIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Looks up the current mission id, so a wave change refreshes the same widgets as a mission
    /// change.
    /// </summary>
    public void OnWaveChanged(bool isComplete)
    {
        // Mission Advance
        OnMissionChanged(MissionsManager.GetMissionManager().GetCurrentMissionId(), isComplete);
    }

    // Currency
    private void UpdateCurrency(UInt32 currency)
    {
        // Example: a value of 1200 shows as "x1200".
        currencyLabel.text = "x" + currency.ToString();
    }

    // Scores
    public void SetScores(UInt32 lastScore, UInt32 maxScore, bool wasNewHighScore)
    {
        // DEBUG
        if (_mustShowDebugInfo)
        {
            Debug.Log("Setting Scores. Last[" + lastScore + "] Max[" + maxScore + "]. IsHighScore[" + wasNewHighScore + "]");
        }

        // Max: Labels
        for (int q = 0; q < maxScoreLabels.Length; q++)
        {
            // Every max label gets the same text; with an empty array nothing is written.
            maxScoreLabels[q].text = maxScore.ToString();
        }

        // Check if there is a new highscore.
        isNewHighScore = wasNewHighScore;

        // Last: Labels
        for (int q = 0; q < lastScoreLabels.Length; q++)
        {
            // isNewHighScore is only stored here; the holders and the record effect change on the
            // next UpdateInfoHolder call from Activate or UpdateScreen.
            lastScoreLabels[q].text = lastScore.ToString();
        }
    }

    // Control
    // BACK TO MENU
    public void OnRetryButtonPressed()
    {
        // Sound
        AudioManager.PlayAudioWithId("boton");
        // Transition
        Manager<MetaGameManager>.GetInstance().PresentMainMenu();
    }

    // LEADERBOARD
    public void OnLeaderboardButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(leaderboardPopUpId);
    }

    // SHARE
    public void OnShareButtonPressed()
    {

    }

    // VIEW MISSIONS
    public void OnMissionsButtonPressed()
    {
        // Nothing happens, not even the click sound, until the mission manager is initialized.
        if (MissionsManager.GetMissionManager().IsManagerInitialized())
        {
            AudioManager.PlayAudioWithId("boton");
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(missionsPopUpId);
        }
    }

    // Lives
    // Refill options
    public void OnLivesButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        // Choice of pop-up: gamers-mutual mode always opens the GM store. Otherwise, 2 lives opens
        // the regular store and 0 lives opens the refill pop-up.
        int currentLives = DataManager.GetDataManager().GetCurrentLives();
        if (currentLives > 0)
        {
            if (Manager<MetaGameManager>.GetInstance().IsGamersMutualEnabled())
            {
                Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(gmIapsPopUpId);
            }
            else
            {
                Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(iapsPopUpId);
            }
        }
        else
        {
            if (Manager<MetaGameManager>.GetInstance().IsGamersMutualEnabled())
            {
                Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(gmIapsPopUpId);
            }
            else
            {

                Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(refillLivesPopUpId);
            }
        }
    }

    // Lives Vídeos
    public void OnFreeLivesButtonPressed()
    {
        // Sound
        AudioManager.PlayAudioWithId("boton");

        // Register action
        Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("ViewVideo", new KeyValuePair<string, string>("cause", "lives"));

        // Set Callback
        AdsManager.OnVideoAdFinished += VideoAdLivesResult;

        // Play video!
        Manager<AdsManager>.GetInstance().ShowVideo();
    }

    /// <summary>
    /// The result handler is subscribed before the video starts so that the finish event reaches
    /// it; the handler removes itself when called.
    /// </summary>
    public void OnFreeCurrencyButtonPressed()
    {
        // Sound
        AudioManager.PlayAudioWithId("boton");

        // Register action
        Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("ViewVideo", new KeyValuePair<string, string>("cause", "currency"));

        // Set Callback
        AdsManager.OnVideoAdFinished += VideoAdCurrencyResult;

        // Play video!
        Manager<AdsManager>.GetInstance().ShowVideo();
    }

    /// <summary>
    /// Whatever the outcome, the lives video button is hidden afterwards; lives are filled only
    /// when the video reports success.
    /// </summary>
    private void VideoAdLivesResult(bool result)
    {
        // Unsign callback.
        AdsManager.OnVideoAdFinished -= VideoAdLivesResult;

        // Handle Result
        if (result)
        {
            Manager<LivesManager>.GetInstance().fillAllLives();
        }

        // Hide it
        videoLivesButton.SetActive(false);
    }

    /// <summary>
    /// Same pattern as the lives video: currency is granted only on success, and the button is
    /// hidden either way.
    /// </summary>
    private void VideoAdCurrencyResult(bool result)
    {
        // Unsign callback.
        AdsManager.OnVideoAdFinished -= VideoAdCurrencyResult;

        // Handle Result
        if (result)
        {
            Manager<MetaGameManager>.GetInstance().GiveVideoAdCurrency();
        }

        // Hide it
        videoCurrencyButton.SetActive(false);
    }

    // IAP Screen.
    public void OnIAPsButtonPressed()
    {
        // Sound
        AudioManager.PlayAudioWithId("boton");
        // Show screen
        if (Manager<MetaGameManager>.GetInstance().IsGamersMutualEnabled())
        {
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(gmIapsPopUpId);
        }
        else
        {
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(iapsPopUpId);
        }
    }

    // Buy No ads
    public void OnBuyNoAdsButtonPressed()
    {
        // Sound
        AudioManager.PlayAudioWithId("boton");
        // Buy remove ads
        IAPManager.GetIAPManager().BuyProductWithId(noAdsStoreProductId);
    }

    // Buy Currency Pack
    public void OnBuyCurrencyButtonPressed()
    {
        // Sound
        AudioManager.PlayAudioWithId("boton");
        // Buy currency pack
        IAPManager.GetIAPManager().BuyProductWithId(currencyStoreProductId);
    }
}
