/*
 * Drives the in-game HUD. Activate seeds the score, currency, mission and lives widgets from the
 * managers, subscribes handlers that keep them current, shows a banner and, one frame later, the
 * tutorial pop-up if its setting is on. Deactivate removes the same handlers and stops the score
 * animation coroutine. Score changes go through UpdateScoreLabel, which either sets the text at
 * once or restarts a coroutine that swaps the text partway through a scale animation. The
 * remaining methods are button handlers that play the click sound and open pop-ups.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenGamePlay : UIScreen
{
    // UI components

    public AudioButtonController audioButtonController;
    /// <summary>
    /// Shown only when the meta-game manager allows a home button in game; this is checked on each
    /// Activate.
    /// </summary>
    public GameObject homeButton;

    /// <summary>
    /// Scale animation driven by UpdateScore; its progress decides when the new score text appears.
    /// </summary>
    public ElementScaleAC scaleUpScore;
    public Text scoreLabel;
    public Text currencyLabel;

    public Image missionIcon;
    public GameObject scoreMissionIcon;
    public GameObject matchMissionIcon;
    public Text missionAdvance;

    public Text currentLivesText;
    public GameObject infiniteLives;

    /// <summary>
    /// Pop-up identifiers passed to PopUpsManager; tutorialPopId is used only by
    /// ShowTutorialIfNeeded.
    /// </summary>
    public string pausePopUpId = "Pause";
    public string missionsPopUpId = "Quests";
    public string refillLivesPopUpId = "RefillLives";
    public string iapsPopUpId = "IAPs";
    public string gmIapsPopUpId = "GM_IAPs";
    public string tutorialPopId = "Tutorial";

    public string scoreMissionIconName = "SCORE";
    public string matchMissionIconName = "MATCH";

    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        // Updating current score
        GameManager.OnScoreChanged += UpdateScoreLabel;
        audioButtonController.UpdateButton();
        homeButton.SetActive(Manager<MetaGameManager>.GetInstance().isHomeButtonAvailableInGame);
        // The label starts from the game manager's current score, since OnScoreChanged only
        // reports later changes.
        scoreLabel.text = Manager<MetaGameManager>.GetInstance().gameManager.GetCurrentScore().ToString();

        // Currency
        UpdateCurrency(DataManager.GetDataManager().GetCurrentCurrency());
        DataManager.OnCurrencyChanged += UpdateCurrency;

        // Mission update
        if (MissionsManager.GetMissionManager().IsManagerInitialized())
        {
            // Refreshes the mission widgets from the current mission, but only once the mission
            // manager is initialized.
            OnWaveChanged(false);
        }

        // Update lives
        UpdateLives();

        // Lives
        Manager<LivesManager>.GetInstance().OnTimerUpdated += OnLivesTimerUpdated;
        // Earned lives go through OnLiveEarned to drop its string argument; the other lives events
        // call UpdateLives directly.
        Manager<LivesManager>.GetInstance().OnLifeEarned += OnLiveEarned;
        Manager<LivesManager>.GetInstance().OnLifeTaken += UpdateLives;
        Manager<LivesManager>.GetInstance().OnLifesFilled += UpdateLives;
        Manager<LivesManager>.GetInstance().OnLivesInitialized += UpdateLives;

        // Mission Manager
        MissionsManager.OnMissionChanged += OnMissionChanged;
        MissionsManager.OnWaveChanged += OnWaveChanged;

        // PopUps
        PopUpsManager.OnAnyPopUpActiveChanged += OnPopUpChanged;

        // Ads
        Manager<AdsManager>.GetInstance().ShowBanner();

        // Base method
        base.Activate(screenChangeCallback);

        // Start tutorial process after all this.
        StartCoroutine("ShowTutorialIfNeeded");
    }

    /// <summary>
    /// Only the lives display is refreshed here; score and currency follow their events.
    /// </summary>
    public override void UpdateScreen(ScreenUpdatedEventHandler screenUpdatedCallBack)
    {
        UpdateLives();
        // Base Update
        base.UpdateScreen(screenUpdatedCallBack);
    }

    /// <summary>
    /// Waiting one frame lets Activate and base.Activate finish before the tutorial pop-up is
    /// requested. The pop-up opens only when the tutorial setting is on.
    /// </summary>
    private IEnumerator ShowTutorialIfNeeded()
    {
        // Waits a frame
        yield return 0;

        if (PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.TUTORIAL))
        {
            // The second argument is false here, while the pause pop-up passes true.
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(tutorialPopId, false);
        }
    }

    /// <summary>
    /// The score label is hidden while any pop-up is active and shown again when none is.
    /// </summary>
    private void OnPopUpChanged(bool enabled)
    {
        scoreLabel.gameObject.SetActive(!enabled);
    }

    public override void Deactivate(ScreenChangedEventHandler screenChangeCallback)
    {
        // Stopping by name matches the string-based StartCoroutine in UpdateScoreLabel, so a
        // running score animation ends with the screen.
        StopCoroutine("UpdateScore");

        // Updating current score
        GameManager.OnScoreChanged -= UpdateScoreLabel;

        // Remove Events
        DataManager.OnCurrencyChanged -= UpdateCurrency;
        MissionsManager.OnMissionChanged -= OnMissionChanged;
        MissionsManager.OnWaveChanged -= OnWaveChanged;
        Manager<LivesManager>.GetInstance().OnTimerUpdated -= OnLivesTimerUpdated;
        Manager<LivesManager>.GetInstance().OnLifeEarned -= OnLiveEarned;
        Manager<LivesManager>.GetInstance().OnLifeTaken -= UpdateLives;
        Manager<LivesManager>.GetInstance().OnLifesFilled -= UpdateLives;
        Manager<LivesManager>.GetInstance().OnLivesInitialized -= UpdateLives;
        PopUpsManager.OnAnyPopUpActiveChanged -= OnPopUpChanged;

        base.Deactivate(screenChangeCallback);
    }

    // Lifes 
    private void UpdateLives()
    {
        // Same three cases as on the game-over screen: the infinite icon when lives remain and
        // no-ads or infinite lives apply, an "x" count otherwise, and the wait time when no lives
        // are left.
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
            // Unlike the game-over screen, there is no separate timer label to mirror.
            currentLivesText.gameObject.SetActive(true);
            currentLivesText.text = Manager<LivesManager>.GetInstance().getCurrentWaitTime();
            infiniteLives.SetActive(false);
        }
    }

    private void OnLiveEarned(string currentLives)
    {
        UpdateLives();
    }

    /// <summary>
    /// Each timer tick overwrites the lives text directly, without checking the lives count.
    /// </summary>
    private void OnLivesTimerUpdated(string livesTimer)
    {
        currentLivesText.text = livesTimer;
    }

    // Missions
    private void OnMissionChanged(string id, bool isCompleted)
    {
        // Mission Advance
        Sprite iconSprite = null;
        // A sprite from GetAdvanceText takes precedence; otherwise the mission's sprite name picks
        // the score or match icon, and an unknown name shows none.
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

    public void OnWaveChanged(bool isComplete)
    {
        // Mission Advance
        OnMissionChanged(MissionsManager.GetMissionManager().GetCurrentMissionId(), isComplete);
    }

    // Currency
    private void UpdateCurrency(UInt32 currency)
    {
        // Example: a value of 75 shows as "x75".
        currencyLabel.text = "x" + currency;
    }

    // Scores
    public void UpdateScoreLabel(UInt32 newScore)
    {
        // If currently there is an activated animation.
        if (scoreLabel.IsActive())
        {
            // Restarting the coroutine means rapid score changes replay the animation from the
            // start instead of overlapping. The string form of StopCoroutine only stops coroutines
            // started by name.
            StopCoroutine("UpdateScore");
            StartCoroutine("UpdateScore");
        }
        // If no animation, we change the value and let the animation take the value in the middle.
        else
        {
            // With the label hidden, for example while a pop-up is open, the text is set at once
            // with no animation.
            scoreLabel.text = newScore.ToString();
        }
    }

    /// <summary>
    /// The value passed to UpdateScoreLabel is not used here; the score is read from
    /// MetaGameManager when the text changes, so the label shows the total at that moment.
    /// </summary>
    private IEnumerator UpdateScore()
    {
        // Animate
        scaleUpScore.SwitchAnimation(true);
        // Wait
        yield return 0;
        // Managing flag
        bool alreadyUpdated = false;

        // Waits for 0.5 sec to update while it's still running the animation
        while (scaleUpScore.IsAnimating)
        {
            // The loop exits as soon as progress passes 0.5 or the animation stops, whichever
            // comes first. The one-frame wait before the loop gives the animation a frame to
            // start.
            yield return 0;
            // Check time and update after 0.5f acording to the animation
            if (!alreadyUpdated && scaleUpScore.GetAnimationProgress() > 0.5f)
            {
                alreadyUpdated = true;
                break;
            }
        }

        // Change actual score text.
        scoreLabel.text = MetaGameManager.GetCurrentScore().ToString();
    }

    // IAP Screen.
    public void OnIAPStoreButtonPressed()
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

    // Refill options
    public void OnLivesButtonPressed()
    {
        // Opens the GM store whenever gamers-mutual mode is enabled; otherwise opens the regular
        // store if lives are left, or the refill pop-up if there are none.
        AudioManager.PlayAudioWithId("boton");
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

    // VIEW MISSIONS
    public void OnMissionsButtonPressed()
    {
        // Ignored, without sound, until the mission manager is initialized.
        if (MissionsManager.GetMissionManager().IsManagerInitialized())
        {
            AudioManager.PlayAudioWithId("boton");
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(missionsPopUpId);
        }
    }

    // OPEN PAUSED
    public void OnHomeButtonPressed()
    {
        // The home button opens the pause pop-up, passing true as the second argument.
        AudioManager.PlayAudioWithId("boton");
        Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(pausePopUpId, true);
    }
}
