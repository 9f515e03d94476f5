/*
 * Drives the main menu screen: on activation it fills the currency, lives, gift and mission
 * widgets from the managers, then subscribes to their events so later changes redraw the same
 * widgets. Deactivate removes those subscriptions, and UpdateScreen refreshes the widgets without
 * subscribing again. When a mission or wave reward is waiting, Update counts down a cooldown and
 * starts a coroutine that wobbles the missions button. OnMissionChanged decides whether that
 * wobble is wanted, and ResetVibration clears it. The button handlers play a click sound and open
 * a pop-up or switch screen, choosing the target from lives, internet and manager flags.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIScreenMainMenu : UIScreen {
	public GameObject playButton;
	public AudioButtonController audioButtonController;
	public Text currencyLabel;

	/// <summary>
	/// Set by OnMissionChanged when a mission or wave reward is waiting; Update only counts the
	/// cooldown while this is true.
	/// </summary>
	private bool mustVibrateMissionButton = false;
	/// <summary>
	/// True while the wobble coroutine runs, so Update does not start a second one.
	/// </summary>
	private bool isMissionButtonVibrating = false;
	/// <summary>
	/// Seconds since the last wobble ended; ResetVibration sets it to vibrateRate so the next
	/// wobble starts on the first Update.
	/// </summary>
	private float currentVibrationCooldown = 0;
	public RectTransform missionsButton;

	public Text currentLivesText;
	public GameObject infiniteLives;

	public Text giftTimer;
	public GameObject giftCooldown;
	public GameObject giftSearchingInternet;

	public GameObject tutorialShortCut;
	public Image missionIcon;
	public GameObject scoreMissionIcon;
	public GameObject matchMissionIcon;
	public Text missionAdvance;

	/// <summary>
	/// Screen id for UIManager.SwitchToScreenWithId; the ids after it are passed to
	/// PopUpsManager.ShowPopUpWithId.
	/// </summary>
	public string storeScreenId = "InGameStore";
	public string missionsPopUpId = "Quests";
	public string refillLivesPopUpId = "RefillLives";
	public string iapsPopUpId = "IAPs";
	public string gmIapsPopUpId = "GM_IAPs";
	public string giftPopUpId = "Gift";
	public string noInternetPopUpId = "NoInternet";
	public string leaderboardPopUpId = "Leaderboard";
	public string tutorialPopId = "Tutorial";

	/// <summary>
	/// Seconds between wobbles. vibrationSpeed scales deltaTime, so each half swing takes about 1 /
	/// vibrationSpeed seconds. pingPongTimes counts full swings, and vibrationMaxAngle is the peak
	/// Z rotation.
	/// </summary>
	public float vibrateRate 		= 2f;
	public float vibrationSpeed 	= 1f;
	public float pingPongTimes 		= 8f;
	public float vibrationMaxAngle 	= 20f;

	/// <summary>
	/// Compared with MissionsManager.GetMissionSpriteName when the advance text gives no sprite.
	/// </summary>
	public string scoreMissionIconName = "SCORE";
	public string matchMissionIconName = "MATCH";

	public UIScreenMainMenu(){
	}

	public override void Activate ( UIScreenController.ScreenChangedEventHandler screenChangeCallback ){
		// The play button only shows when MetaGameManager controls starting gameplay.
		playButton.SetActive(Manager<MetaGameManager>.GetInstance().isGameplayStartControlledByMetaGameManager);
		audioButtonController.UpdateButton();

		Manager<MetaGameManager>.GetInstance().SwitchGameReadyToStart(true);

		// Draws the current value once, because the event only reports later changes.
		UpdateCurrency (DataManager.GetDataManager().GetCurrentCurrency());
		DataManager.OnCurrencyChanged += UpdateCurrency;

		// Clears any wobble left over from the last visit, including the button's rotation.
		ResetVibration();

		UpdateLives();

		// A ready gift wins over a running cooldown; with neither, the timer label is blank.
		if (GiftManager.GetGiftManager().IsGiftReady()) {
			OnGiftReady();
		} else if (GiftManager.GetGiftManager().IsGiftCooldownActive()) {
			OnGiftCooldownUpdated();
		} else {
			giftTimer.text = string.Empty;
		}

		OnInternetStatusChanged(GiftManager.GetGiftManager().IsInternetConnectionAvailable());

		// Every handler added here must be removed in Deactivate, or it keeps firing while the
		// screen is hidden and is added again on each activation.
		GiftManager.OnInternetAccessChecked += OnInternetStatusChanged;
		GiftManager.OnGiftIsReady += OnGiftReady;
		GiftManager.OnGiftCooldownChanged += OnGiftCooldownUpdated;

		LivesManager.GetInstance().OnTimerUpdated += OnLivesTimerUpdated;
		LivesManager.GetInstance().OnLifeEarned += OnLiveEarned;
		LivesManager.GetInstance().OnLifeTaken += UpdateLives;
		LivesManager.GetInstance().OnLifesFilled += UpdateLives;
		LivesManager.GetInstance().OnLivesInitialized += UpdateLives;

		MissionsManager.OnMissionChanged += OnMissionChanged;
		MissionsManager.OnWaveChanged += OnWaveChanged;

		AdsManager.GetInstance().ShowBanner();

		base.Activate(screenChangeCallback);

		// Shows the pending wave or mission, or hides the mission widgets if the manager is not
		// ready.
		UpdateMissionsButton();

		// Draws the current mission's icon and progress text even when no reward is pending.
		if (MissionsManager.GetMissionManager().IsManagerInitialized()) {
			OnWaveChanged(false);
		}

		RefreshTutorialShortCut();
	}

	private void RefreshTutorialShortCut() {
		// The shortcut shows while the tutorial setting is off.
		tutorialShortCut.SetActive(!PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.TUTORIAL));
	}

	private void OnInternetStatusChanged(bool internetNewStatus) {
		// The searching indicator shows until the connection test has finished, whatever status is
		// passed in.
		if(GiftManager.GetGiftManager().IsInternetConnectionTestFinished()) {
			if(internetNewStatus) {
				giftCooldown.SetActive(true);
				giftSearchingInternet.SetActive(false);
			} else {
				giftCooldown.SetActive(false);
				giftSearchingInternet.SetActive(true);
			}
		} else {
			giftCooldown.SetActive(false);
			giftSearchingInternet.SetActive(true);
		}
	}

	private void ResetVibration() {
		// Stops the coroutine by name, so the string must match the method name
		// VibrateMissionsButton.
		StopCoroutine ("VibrateMissionsButton");
		mustVibrateMissionButton = false;
		isMissionButtonVibrating = false;
		// Starting at vibrateRate makes the first Update reach the threshold, e.g. with 2, the
		// cooldown at once reaches 2 or more.
		currentVibrationCooldown = vibrateRate;
		// Puts the button back upright in case a wobble was stopped part way.
		missionsButton.SetLocalRotationZ (0);
	}

	private void OnGiftReady(){
		giftTimer.text = GameTextManager.GetTextByID("giftReady");
	}

	private void OnGiftCooldownUpdated(){
		TimeSpan giftTimerSpan = GiftManager.GetGiftManager().GetTimeToNextGift(SessionManager.GetNow());
		giftTimer.text = (Utils.GetTimeSpanToDHMSString(giftTimerSpan));
	}

	/// <summary>
	/// Three states: more than zero lives with no-ads or infinite lives shows the infinite icon;
	/// more than zero otherwise shows a count, e.g. 3 becomes "x3"; zero or fewer shows the wait
	/// time from LivesManager.
	/// </summary>
	private void UpdateLives() {
		int currentLives = DataManager.GetDataManager().GetCurrentLives();
		if(currentLives > 0) {
			if(DataManager.GetDataManager().IsNoAdsPurchased() || LivesManager.GetInstance().isInfiniteLivesActive()) {
				infiniteLives.SetActive(true);
				currentLivesText.gameObject.SetActive(false);
			} else {
				infiniteLives.SetActive(false);
				currentLivesText.gameObject.SetActive(true);
				currentLivesText.text = "x" + currentLives;
			}
		} else {
			currentLivesText.gameObject.SetActive(true);
			currentLivesText.text = LivesManager.GetInstance().getCurrentWaitTime();
			infiniteLives.SetActive(false);
		}
	}

	/// <summary>
	/// Ignores the string it is passed and reads the count again from DataManager.
	/// </summary>
	private void OnLiveEarned(string currentLives) {
		UpdateLives();
	}

	private void OnLivesTimerUpdated(string livesTimer) {
		// Writes the timer text as given, without checking the lives count.
		currentLivesText.text = livesTimer;
	}

	private void UpdateMissionsButton() {
		if (MissionsManager.GetMissionManager().IsManagerInitialized()) {
			missionAdvance.gameObject.SetActive (true);
			
			// A pending wave takes precedence over a pending mission; with neither, only the
			// advance label is shown.
			bool isWavePending = MissionsManager.GetMissionManager().IsWaveCompletedAndUnrewarded();
			bool isMissionPending = MissionsManager.GetMissionManager().IsMissionPendingToGetReward();

			if (_mustShowDebugInfo) {
				Debug.Log ("OnMainMenu Activated IsWavePending[" + isWavePending + "] IsMissionPending[" + isMissionPending + "]");
			}

			if (isWavePending) {
				OnWaveChanged (true);
			} else if (isMissionPending) {
				OnMissionChanged (MissionsManager.GetMissionManager().getCurrentData().GetCurrentMissionId(), true);
			}
		} else {
			scoreMissionIcon.SetActive (false);
			matchMissionIcon.SetActive (false);
			missionAdvance.gameObject.SetActive (false);
			missionIcon.gameObject.SetActive (false);
		}
	}

	private void OnMissionChanged(string id, bool isCompleted) {
		if (_mustShowDebugInfo) {
			Debug.Log ("OnMissionChanged called from main menu[" + id + "][" + isCompleted + "]");
		}

		// Stops any running wobble and restarts the cooldown before deciding again whether to
		// wobble.
		ResetVibration();

		mustVibrateMissionButton = MissionsManager.GetMissionManager().IsMissionPendingToGetReward() 
			|| MissionsManager.GetMissionManager().IsWaveCompletedAndUnrewarded();

		Sprite iconSprite = null;
		// The sprite returned through the out parameter, if any, takes precedence over the score
		// and match icons.
		missionAdvance.text = MissionsManager.GetMissionManager().GetAdvanceText(out iconSprite);
		missionAdvance.gameObject.SetActive (true);
		missionIcon.sprite = iconSprite;

		if (iconSprite != null) {
			scoreMissionIcon.SetActive (false);
			matchMissionIcon.SetActive (false);
			missionIcon.gameObject.SetActive (true);
		} else {
			// A name matching neither icon name hides both icons.
			string missionIconName = MissionsManager.GetMissionManager().GetMissionSpriteName(id);
			if (missionIconName == scoreMissionIconName) {
				scoreMissionIcon.SetActive (true);
				matchMissionIcon.SetActive (false);
			} else if (missionIconName == matchMissionIconName) {
				scoreMissionIcon.SetActive (false);
				matchMissionIcon.SetActive (true);
			} else {
				scoreMissionIcon.SetActive (false);
				matchMissionIcon.SetActive (false);
			}
			missionIcon.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Also the MissionsManager.OnWaveChanged handler; it always redraws for the manager's current
	/// mission id.
	/// </summary>
	public void OnWaveChanged(bool isComplete) {
		if (mustVibrateMissionButton && !isComplete) {
			StopCoroutine ("VibrateMissionsButton");
		}
		OnMissionChanged (MissionsManager.GetMissionManager().GetCurrentMissionId(), isComplete);
	}

	private void UpdateCurrency(uint currency) {
		currencyLabel.text = "x" + currency;
	}

	public override void Deactivate ( UIScreenController.ScreenChangedEventHandler screenChangeCallback ){
		// Stops the wobble along with removing each subscription Activate added.
		StopCoroutine ("VibrateMissionsButton");

		GiftManager.OnInternetAccessChecked -= OnInternetStatusChanged;
		GiftManager.OnGiftIsReady -= OnGiftReady;
		GiftManager.OnGiftCooldownChanged -= OnGiftCooldownUpdated;

		DataManager.OnCurrencyChanged -= UpdateCurrency;

		MissionsManager.OnMissionChanged -= OnMissionChanged;
		MissionsManager.OnWaveChanged -= OnWaveChanged;

		LivesManager.GetInstance().OnTimerUpdated -= OnLivesTimerUpdated;
		LivesManager.GetInstance().OnLifeEarned -= OnLiveEarned;
		LivesManager.GetInstance().OnLifeTaken -= UpdateLives;
		LivesManager.GetInstance().OnLifesFilled -= UpdateLives;
		LivesManager.GetInstance().OnLivesInitialized -= UpdateLives;
		
		base.Deactivate( screenChangeCallback );
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		// Refreshes the widgets that can change while the screen stays active, without subscribing
		// again.
		UpdateLives();
		UpdateMissionsButton ();
		RefreshTutorialShortCut();
		base.UpdateScreen(screenUpdatedCallBack);
	}

	public void OnTutorialButtonPressed() {
		PopUpsManager.GetInstance().ShowPopUpWithId(tutorialPopId, false);
	}

	public void OnPlayButtonPressed() {
		AudioManager.PlayAudioWithId("boton");

		int currentLives = DataManager.GetDataManager().GetCurrentLives();
		// With lives the game starts. Without them, the video refill pop-up is offered if enabled,
		// otherwise one of the two IAP pop-ups.
		if (currentLives > 0) {
			MetaGameManager.GetInstance().StartGame();
		} else {
			if (MetaGameManager.GetInstance().mustOfferLivesRefillByVideo) {
				PopUpsManager.GetInstance().ShowPopUpWithId(refillLivesPopUpId, false);
			} else {
				if (MetaGameManager.GetInstance().IsGamersMutualEnabled ()) {
					PopUpsManager.GetInstance().ShowPopUpWithId(gmIapsPopUpId, false);
				} else {
					PopUpsManager.GetInstance().ShowPopUpWithId(iapsPopUpId, false);
				}
			}
		}
	}

	public void OnInGameStoreButtonPressed() {
		AudioManager.PlayAudioWithId("boton");

		// Clears the ready-to-start flag that Activate set before leaving for the store screen.
		MetaGameManager.GetInstance().SwitchGameReadyToStart(false);

		UIManager.GetInstance().SwitchToScreenWithId(storeScreenId);
	}

	public void OnLeaderboardButtonPressed() {
		AudioManager.PlayAudioWithId("boton");

		PopUpsManager.GetInstance().ShowPopUpWithId(leaderboardPopUpId, false);
	}

	public void OnPrizeButtonPressed() {
		AudioManager.PlayAudioWithId("boton");

		// Checks connectivity at the moment of the press, not the state shown on the gift widget.
		if (GiftManager.GetGiftManager().IsInternetConnectionAvailable()) {
			PopUpsManager.GetInstance().ShowPopUpWithId(giftPopUpId, false);
		} else {
			PopUpsManager.GetInstance().ShowPopUpWithId(noInternetPopUpId, false);
		}
	}

	public void OnLifeButtonPressed() {
		AudioManager.PlayAudioWithId("boton");

		int currentLives = DataManager.GetDataManager().GetCurrentLives();
		// With the GM flag set, both branches open the GM IAP pop-up; otherwise lives choose
		// between the IAP and refill pop-ups.
		if (currentLives > 0) {
			if (MetaGameManager.GetInstance().IsGamersMutualEnabled ()) {
				PopUpsManager.GetInstance().ShowPopUpWithId(gmIapsPopUpId, false);
			} else {
				PopUpsManager.GetInstance().ShowPopUpWithId(iapsPopUpId, false);
			}
		} else {
			if (MetaGameManager.GetInstance().IsGamersMutualEnabled ()) {
				PopUpsManager.GetInstance().ShowPopUpWithId(gmIapsPopUpId, false);
			} else {
				PopUpsManager.GetInstance().ShowPopUpWithId(refillLivesPopUpId, false);
			}
		}
	}

	public void OnMissionsButtonPressed() {
		AudioManager.PlayAudioWithId("boton");

		// Presses are ignored until the missions manager is initialized.
		if (MissionsManager.GetMissionManager ().IsManagerInitialized ()) {
			PopUpsManager.GetInstance().ShowPopUpWithId(missionsPopUpId, false);
		}
	}

	public void OnIAPStoreButtonPressed() {
		AudioManager.PlayAudioWithId("boton");

		if (MetaGameManager.GetInstance().IsGamersMutualEnabled ()) {
			PopUpsManager.GetInstance().ShowPopUpWithId(gmIapsPopUpId, false);
		} else {
			PopUpsManager.GetInstance().ShowPopUpWithId(iapsPopUpId, false);
		}
	}

	void Update () {
		// The cooldown only runs between wobbles, so vibrateRate is the pause after one wobble
		// ends.
		if (mustVibrateMissionButton && !isMissionButtonVibrating) {
			currentVibrationCooldown += Time.deltaTime;

			if (currentVibrationCooldown >= vibrateRate) {
				currentVibrationCooldown = 0;
				StartCoroutine ("VibrateMissionsButton");
			}
		} 
	}

	/// <summary>
	/// Each pass swings the button out to one side and back to zero, first to -vibrationMaxAngle
	/// and then alternating sides. With the defaults of speed 1 and 8 passes, that is about 16
	/// seconds of wobble.
	/// </summary>
	private IEnumerator VibrateMissionsButton() {
		isMissionButtonVibrating = true;

		bool goLeft = false;
		float currentAngle = 0;

		float percent = 0;
		float currentPingPongTimes = 0;

		while (currentPingPongTimes < pingPongTimes) {
			if (goLeft) {
				while (percent < 1) {
					percent += Time.deltaTime * vibrationSpeed;
					// Mathf.Lerp clamps percent to 1, so a step past 1 still lands exactly on the
					// peak angle.
					currentAngle = Mathf.Lerp (0, vibrationMaxAngle, percent);
					missionsButton.SetLocalRotationZ (currentAngle);
					yield return 0;
				}

				percent = 0;
				while (percent < 1) {
					percent += Time.deltaTime * vibrationSpeed;
					currentAngle = Mathf.Lerp (vibrationMaxAngle, 0, percent);
					missionsButton.SetLocalRotationZ (currentAngle);
					yield return 0;
				}

				goLeft = false;
			} else {
				while (percent < 1) {
					percent += Time.deltaTime * vibrationSpeed;
					currentAngle = Mathf.Lerp (0, -vibrationMaxAngle, percent);
					missionsButton.SetLocalRotationZ (currentAngle);
					yield return 0;
				}

				percent = 0;
				while (percent < 1) {
					percent += Time.deltaTime * vibrationSpeed;
					currentAngle = Mathf.Lerp (-vibrationMaxAngle, 0, percent);
					missionsButton.SetLocalRotationZ (currentAngle);
					yield return 0;
				}

				goLeft = true;
			}

			currentPingPongTimes++;
			yield return 0;

			// Resets percent for the next pass and snaps the button back upright.
			percent = 0;
			currentAngle = 0;
			missionsButton.SetLocalRotationZ (currentAngle);
		}

		isMissionButtonVibrating = false;        
	}
}
