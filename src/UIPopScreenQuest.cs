/*
 * Runs the quest pop-up. It shows either the current mission or, once a wave is complete, the wave
 * reward or its cooldown. Activate subscribes the redraw handlers to the static MissionsManager
 * events and Deactivate removes them, so the panel updates only while it is open. Collecting a
 * reward turns the amount from mmManager into flying coins, and each coin credits one unit when it
 * lands. Any coins still flying or not yet spawned at close are credited in one sum. The skip
 * button plays a video ad and completes the current mission if the video reports success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopScreenQuest : UIScreen
{
    public bool ignoreVideoAd = false;
    public UIScreenManager manager;

	/// <summary>
	/// Cached on the first Activate. UpdateInfo and the collect and skip handlers dereference it,
	/// so they rely on Activate having run.
	/// </summary>
	private MissionsManager mmManager;

	public RectTransform spawnedCurrencyHolder;
    public RectTransform spawnCurrencyOrigin;
    public RectTransform spawnCurrencyTarget;
    /// <summary>
    /// Coins currently in flight. CurrencyFinished removes each one as it lands, and
    /// DespawnAllCurrency credits and clears whatever remains, so a coin that has landed is not
    /// credited again.
    /// </summary>
    private List<UICurrencyObject> allSpawnedCurrency = new List<UICurrencyObject>();
    // Coins of the collected reward not spawned yet (credited at once if the pop-up closes first).
    private uint currencyNotSpawned = 0;
    /// <summary>
    /// Spawn tuning: the radius, flight duration and pause ranges feed Random.Range in
    /// SpawnCurrencyRoutine, and maxCurrencyToSpawnPerTry caps the size of one batch.
    /// </summary>
    public float minSpawnRadius = 0.5f;
    public float maxSpawnRadius = 1.0f;
    public int maxCurrencyToSpawnPerTry = 3;
    public float minCurrencyDuration = 0.5f;
    public float maxCurrencyDuration = 0.75f;
    public float minWaitBetweenSpawns = 0.1f;
    public float maxWaitBetweenSpawns = 0.3f;

    public Text waveProgress;
    public Text missionProgress;
	public Image missionIcon;
    public GameObject scoreMissionIcon;
    public GameObject matchMissionIcon;

	public GameObject missionHolder;
	public Text missionReward;

	public GameObject waveHolder;
	public Text waveCooldown;
	public Text waveReward;

    public GameObject[] waveRewardPendingObjects;
    public GameObject[] waveCooldownObjects;

    public GameObject skipButton;
    public GameObject claimRewardGameObject;

    public HeartBeatingUIElement missionRewardAnimation;
    public HeartBeatingUIElement waveRewardAnimation;

    /// <summary>
    /// Names compared with GetCurrentMissionSpriteName when the mission has no sprite of its own.
    /// </summary>
    public string scoreMissionIconName = "SCORE";
    public string matchMissionIconName = "MATCH";

    public string waveCompleteTextId = "waveCompleted";
    public string missionCompleteTextId = "missionCompleted";
    public string wellDoneTextId = "wellDone";


    public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{
		// Fetched before UpdateInfo below, which reads all mission state through it.
		if (mmManager == null)
		{
			mmManager = MissionsManager.GetMissionManager();
		}

        // These static events keep a reference to this screen until the matching removals in
        // Deactivate. Each += here needs its -= there, or the handlers keep running on a closed
        // pop-up.
        MissionsManager.OnWaveIsReady += UpdateInfo;
        MissionsManager.OnWaveCooldownChanged += UpdateWaveCooldownText;
        MissionsManager.OnMissionChanged += OnMissionChanged;
        MissionsManager.OnWaveChanged += OnWaveChanged;

        UpdateInfo();

        // GAME SPECIFIC: Let the game know it should show pop-up.
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();

        AudioManager.PlayAudioWithId("abrirPopUp");

        base.Activate(screenChangeCallback);
	}

    /// <summary>
    /// Stops the spawn routine and credits every coin still in flight or not yet spawned, so
    /// closing the pop-up mid-animation loses no reward.
    /// </summary>
    private void DespawnAllCurrency()
    {
        // Stopped first so the routine cannot go on to spawn coins that the sum below already
        // counts. Stopping by name ends every SpawnCurrencyRoutine started by name on this screen,
        // which is why currencyNotSpawned accumulates across routines.
        StopCoroutine("SpawnCurrencyRoutine");

        // Example: from a reward of 10, 4 coins have landed (already credited and removed), 3 are
        // flying and 3 are unspawned. That gives 3 + 3 = 6 credited here, for 10 in total.
        int currencyCount = allSpawnedCurrency.Count + (int)currencyNotSpawned;
        currencyNotSpawned = 0;
        while (allSpawnedCurrency.Count > 0)
        {
            UICurrencyObject cObj = allSpawnedCurrency[0];
            cObj.StopAndDespawn();
            allSpawnedCurrency.RemoveAt(0);
        }

        // Add the currency.
        DataManager.GetDataManager().AddCurrency((uint)currencyCount);
    }

    private void OnMissionChanged(string id, bool isCompleted)
    {
        UpdateInfo();
    }

    public void OnWaveChanged(bool isComplete)
    {
        UpdateInfo();
    }

	/// <summary>
	/// Chooses between the wave panel and the mission panel and fills the one shown. A completed
	/// wave takes precedence over any mission state.
	/// </summary>
	private void UpdateInfo()
	{       
        bool missionPendingToGetReward = this.mmManager.IsMissionPendingToGetReward();
        bool isWaveCompleted = this.mmManager.IsWaveCompleted();
		// True when IsWaveCompletedAndUnrewarded is false. Inside the completed-wave branch this
		// means no wave reward is left to claim, so the cooldown replaces the reward.
		bool isWaveCompletedAndNotUnrewarded = !(this.mmManager.IsWaveCompletedAndUnrewarded() );
        
		if (isWaveCompleted)
		{
			missionHolder.SetActive(false);
			waveHolder.SetActive(true);

			// Skipping applies only to missions, so the button is hidden whenever the wave panel
			// is shown.
			skipButton.SetActive(false);
	   
            waveRewardAnimation.SwitchAnimation(isWaveCompletedAndNotUnrewarded);

            if (isWaveCompletedAndNotUnrewarded == true)
			{
                // Rewarded is complete
                waveProgress.text = GameTextManager.GetTextByID(wellDoneTextId);

                claimRewardGameObject.SetActive(false);
                SwitchWaveCooldownObjects(true);
                SwitchWaveRewardPendingObjects(false);
                // Draws the countdown at once; OnWaveCooldownChanged keeps it current after that.
                UpdateWaveCooldownText();
            }
            else
            {
                // Rewarded not complete
                waveProgress.text = GameTextManager.GetTextByID(waveCompleteTextId);
                SwitchWaveCooldownObjects(false);
                SwitchWaveRewardPendingObjects(true);
                waveReward.text = mmManager.GetCurrentWaveReward().ToString();
            }
		}
		else
		{
            waveHolder.SetActive(false);
			missionHolder.SetActive(true);

            missionRewardAnimation.SwitchAnimation(missionPendingToGetReward);

            // A finished mission awaiting collection swaps the progress texts for completion
            // messages and shows the claim object instead of the skip button.
            if (missionPendingToGetReward)
            {
                skipButton.SetActive(false);
                waveProgress.text = GameTextManager.GetTextByID(wellDoneTextId);
                missionProgress.text = GameTextManager.GetTextByID(missionCompleteTextId);
                claimRewardGameObject.SetActive(true);
            }
            else
            {
                waveProgress.text = this.mmManager.GetWaveProgressText();
                missionProgress.text = this.mmManager.GetMissionProgressText(true);
                // Only an unfinished mission can be skipped, and only under UpdateSkipButton's
                // conditions.
                UpdateSkipButton();
                claimRewardGameObject.SetActive(false);
            }

			missionReward.text = mmManager.GetCurrentMissionReward().ToString();

            Sprite missionSprite = this.mmManager.GetCurrentMissionSprite();
            missionIcon.sprite = missionSprite;

            // A mission sprite wins when present. Otherwise the sprite name picks one of the two
            // built-in icons, and an unknown name leaves no icon visible.
            if( missionSprite != null)
            {
                scoreMissionIcon.SetActive(false);
                matchMissionIcon.SetActive(false);
                missionIcon.gameObject.SetActive(true);
            }
            else
            {
                string missionIconName = MissionsManager.GetMissionManager().GetCurrentMissionSpriteName();
                if(missionIconName == scoreMissionIconName)
                {
                    scoreMissionIcon.SetActive(true);
                    matchMissionIcon.SetActive(false);
                }
                else if (missionIconName == matchMissionIconName)
                {
                    scoreMissionIcon.SetActive(false);
                    matchMissionIcon.SetActive(true);
                }
                else
                {
                    scoreMissionIcon.SetActive(false);
                    matchMissionIcon.SetActive(false);                    

                    if (_mustShowDebugInfo)
                    {
                        Debug.LogWarning("No sprite founded for this mission and it is not a Score or Match Mission!!");
                    }
                }

                missionIcon.gameObject.SetActive(false);
            }
		}
        
	}

    /// <summary>
    /// Visible only when a video ad is ready and MetaGameManager's mustOfferLivesRefillByVideo flag
    /// is set; if either is false the button is hidden.
    /// </summary>
    private void UpdateSkipButton()
    {
        bool isVideoReady = Manager<AdsManager>.GetInstance().IsVideoAdReady();
        bool mustOfferVideo = Manager<MetaGameManager>.GetInstance().mustOfferLivesRefillByVideo;
        
        bool enableButton = isVideoReady &&  mustOfferVideo;
        skipButton.SetActive(enableButton);
    }

    private void UpdateWaveCooldownText()
    {
        // Measured from SessionManager.GetNow and formatted as days, hours, minutes and seconds
        // text.
        System.TimeSpan timeToNextWave = this.mmManager.GetTimeToNextWave(SessionManager.GetNow());
        waveCooldown.text = Utils.GetTimeSpanToDHMSString(timeToNextWave);
    }

    private void SwitchWaveCooldownObjects(bool enable)
    {
        for (int i=0; i<waveCooldownObjects.Length; ++i)
        {
            waveCooldownObjects[i].SetActive(enable);
        }
    }

    private void SwitchWaveRewardPendingObjects(bool enable)
    {
        for (int i = 0; i < waveRewardPendingObjects.Length; ++i)
        {
            waveRewardPendingObjects[i].SetActive(enable);
        }
    }

    public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		// Refreshes the panel from mmManager on every screen update, before the base handling.
		UpdateInfo();
		base.UpdateScreen(screenUpdatedCallBack);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
    {
        // Despawn all currency that is still flying.
        DespawnAllCurrency();

        // Coins are credited above before the handlers are removed and before
        // UpdateAllActiveScreens runs, so the other screens redraw with the full reward already
        // added.
        MissionsManager.OnWaveIsReady -= UpdateInfo;
        MissionsManager.OnWaveCooldownChanged -= UpdateWaveCooldownText;
        MissionsManager.OnMissionChanged -= OnMissionChanged;
        MissionsManager.OnWaveChanged -= OnWaveChanged;

        // GAME SPECIFIC: Let the game know it can resume after pop-up is gone.
        Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();

        // Force uI to update all screens
        Manager<UIManager>.GetInstance().UpdateAllActiveScreens();

        base.Deactivate(screenChangeCallback);
    }

	public void OnCloseButtonPressed()
	{
        if (_mustShowDebugInfo)
        {
            Debug.Log("Close button pressed!");
        }

        AudioManager.PlayAudioWithId("cerrarPopUp");

        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);
	}

	public void OnCollectButtonPressed()
	{
        // Both flags are read before collecting. A pending wave reward is collected first, and a
        // pending mission reward waits for another press.
        bool isMissionPendingReward = this.mmManager.IsMissionPendingToGetReward();
        bool isWaveCompletedAndUnrewarded = this.mmManager.IsWaveCompletedAndUnrewarded();


        if (_mustShowDebugInfo)
        {
            Debug.Log("CollectButtonPressed IsMissionRewardPending["+ isMissionPendingReward + "]  IsWaveCompleteAndUnrewarded[" + isWaveCompletedAndUnrewarded + "]");
        }

        if (isWaveCompletedAndUnrewarded)
		{
			AudioManager.PlayAudioWithId("quest");

            // The returned amount is credited through SpawnCurrencyRoutine, one unit per landed
            // coin, with DespawnAllCurrency covering the rest if the pop-up closes early.
            uint wavePendingReward = this.mmManager.CollectWavePendingReward(false);

            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters(
                "WaveCompleted",
                new KeyValuePair<string, string>("waveCounter", mmManager.GetCurrentWaveCounter().ToString()),
                new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString())
                );
            
            // Started by name so that DespawnAllCurrency can stop it with StopCoroutine using the
            // same name.
            StartCoroutine("SpawnCurrencyRoutine", wavePendingReward);     

		}
		else if (isMissionPendingReward)
		{
			AudioManager.PlayAudioWithId("quest");

			Manager<AnalyticsManager>.GetInstance().RegisterWithParameters(
				"QuestCompleted",
				new System.Collections.Generic.KeyValuePair<string, string>("questId", mmManager.GetCurrentMissionId()),
				new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString())
			);
		
			uint mission_reward = mmManager.CollectMissionPendingReward(false);
            StartCoroutine("SpawnCurrencyRoutine", mission_reward);
		}
	}

	public void OnSkipMissionButtonPressed()
	{
        // Skipping is allowed only while no mission reward is pending and the wave is not
        // completed; otherwise a press does nothing.
        bool isMissionPendingReward = this.mmManager.IsMissionPendingToGetReward();
        bool isWavePendingReward = this.mmManager.IsWaveCompleted(); 

        if (_mustShowDebugInfo)
        {
            Debug.Log("SkipButtonPressed IsMissionRewardPending["+ isMissionPendingReward + "] IsWaveRewardPending["+ isWavePendingReward + "]");
        }

        if ((isMissionPendingReward == false) && (isWavePendingReward == false))
        {
            AudioManager.PlayAudioWithId("boton");

            // Start the video.
            if (ignoreVideoAd)
            {
                // With ignoreVideoAd set, the mission completes straight away, with no ad and no
                // analytics event.
                mmManager.CompleteCurrentMission();
            }
            else
            {
                Manager<AnalyticsManager>.GetInstance().RegisterWithParameters(
                "ViewVideo",
                new System.Collections.Generic.KeyValuePair<string, string>("cause", "quest")
                );

                // Both are removed when the video's result comes.
                AdsManager.OnVideoAdStarted += OnVideoAdStarted;
                AdsManager.OnVideoAdFinished += OnVideoAdFinished;
                Manager<AdsManager>.GetInstance().ShowVideo();
            }          
        }
    }

    private void OnVideoAdStarted()
    {
        // Re-evaluates the skip button once the video starts, since its visibility depends on
        // IsVideoAdReady.
        UpdateSkipButton();
    }

	private void OnVideoAdFinished(bool result)
	{
        // Both handlers are removed before acting on the result, so later videos no longer reach
        // this screen.
        AdsManager.OnVideoAdFinished -= OnVideoAdFinished;
        AdsManager.OnVideoAdStarted -= OnVideoAdStarted;

		if (result)
		{
			Manager<AnalyticsManager>.GetInstance().RegisterWithParameters(
				"QuestSkipped",
				new System.Collections.Generic.KeyValuePair<string, string>("questId", mmManager.GetCurrentMissionId()),
				new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString())
			);

            // A successfully watched video counts as finishing the current mission; a failed one
            // only redraws the panel.
            mmManager.CompleteCurrentMission();
		}
		else
		{
			// Update our info pane to show the current quest info
			UpdateInfo();
		}
	}


    /// <summary>
    /// Spawns the coins for one collected reward in random batches with short random pauses, and
    /// hands each coin to CurrencyFinished when it lands.
    /// </summary>
    IEnumerator SpawnCurrencyRoutine(uint currencyToSpawn)
    {
        int spawnedCurrency = 0;
        // Added up front so the whole amount is owed at once. Each successful spawn moves one coin
        // from this count into allSpawnedCurrency.
        currencyNotSpawned += currencyToSpawn;
        while (spawnedCurrency < currencyToSpawn)
        {
            // Get a random amount to spawn.
            int currencyToSpawnThisTry = Random.Range(1, maxCurrencyToSpawnPerTry + 1);
            if (spawnedCurrency + currencyToSpawnThisTry > currencyToSpawn)
            {
                currencyToSpawnThisTry = (int) currencyToSpawn - spawnedCurrency;
            }

            for (uint i = 0; i < currencyToSpawnThisTry; ++i)
            {
                // Generate an instance of a currency.
                PoolableObject Obj = ObjectManager.Spawn("Currency", spawnCurrencyOrigin.localPosition, Quaternion.identity, spawnedCurrencyHolder);

                // A failed spawn is not counted, so the outer loop keeps trying until the full
                // amount is out; the pause below still runs.
                if (Obj != null)
                {
                    UICurrencyObject CurrencyObj = Obj.ForceGet<UICurrencyObject>();
                    allSpawnedCurrency.Add(CurrencyObj);
                    CurrencyObj.CachedRectTransform.localScale = Vector3.one;
                    // The landing callback credits this coin; the radius and flight duration are
                    // drawn separately for each coin.
                    CurrencyObj.MoveFromTo(spawnCurrencyOrigin, spawnCurrencyTarget, Random.Range(minSpawnRadius, maxSpawnRadius),
                        Random.Range(minCurrencyDuration, maxCurrencyDuration), CurrencyFinished);

                    ++spawnedCurrency;
                    --currencyNotSpawned;
                }

                // Wait a little bit before spawning each.
                yield return new WaitForSeconds(Random.Range(minWaitBetweenSpawns, maxWaitBetweenSpawns));
            }
        }

        yield return 0;
    }

	private void CurrencyFinished(UICurrencyObject cObj)
    {
        // Credits one unit per landed coin. Removing the coin from allSpawnedCurrency afterwards
        // keeps DespawnAllCurrency from crediting it again.
        DataManager.GetDataManager().AddCurrency(1);

        cObj.StopAndDespawn();
        allSpawnedCurrency.Remove(cObj);
    }
}
