/*
 * Runs the refill-lives pop-up, which shows the life count while any remain and otherwise the wait
 * until the next life plus a video button. Activate draws the panel once and then subscribes to
 * LivesManager's timer and life events and to AdsManager's ad stock event; Deactivate removes the
 * same handlers. A successful rewarded video fills all lives, and any video result closes the
 * pop-up through the same path as the close button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIPopScreenRefillLives : UIScreen
{
	public UIScreenManager manager;
    public Text currentLivesText;

	public GameObject livesButton;
    public GameObject nextInText;
    public GameObject currentText;

    public string pausePopUpId = "Pause";

    public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{
        // GAME SPECIFIC: Let the game know it should show pop-up.
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();

        // Drawn before subscribing, so the panel is correct even if no event fires while it is
        // open.
        UpdateLives();
        Manager<LivesManager>.GetInstance().OnTimerUpdated += OnLivesTimerUpdated;
        Manager<LivesManager>.GetInstance().OnLifeEarned += OnLiveEarned;
        Manager<LivesManager>.GetInstance().OnLifeTaken += UpdateLives;
        Manager<LivesManager>.GetInstance().OnLifesFilled += UpdateLives;

        AdsManager.OnAdStockChanged += OnAdStockChanged;

        AudioManager.PlayAudioWithId("abrirPopUp");

        base.Activate(screenChangeCallback);
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		base.UpdateScreen(screenUpdatedCallBack);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{
        Manager<LivesManager>.GetInstance().OnTimerUpdated -= OnLivesTimerUpdated;
        Manager<LivesManager>.GetInstance().OnLifeEarned -= OnLiveEarned;
        Manager<LivesManager>.GetInstance().OnLifeTaken -= UpdateLives;
        Manager<LivesManager>.GetInstance().OnLifesFilled -= UpdateLives;

        AdsManager.OnAdStockChanged -= OnAdStockChanged;

        base.Deactivate(screenChangeCallback);
	}
    
    private void UpdateLives()
    {
        int current = DataManager.GetDataManager().GetCurrentLives();
        // Example: 3 lives shows "x3". At 0 the text switches to the wait time, and the button
        // appears only if a video ad is ready.
        if (current > 0)
        {
            currentLivesText.text = "x" + current;
            livesButton.SetActive(false);
            nextInText.SetActive(false);
            currentText.SetActive(true);
        }
        else
        {
            currentLivesText.text = Manager<LivesManager>.GetInstance().getCurrentWaitTime();
            livesButton.SetActive(Manager<AdsManager>.GetInstance().IsVideoAdReady());
            nextInText.SetActive(true);
            currentText.SetActive(false);
        }
    }

    private void OnAdStockChanged(AD_FORMATS adFormat)
    {
        // Reacts only to changes in rewarded video stock, and only while no lives remain.
        if (adFormat == AD_FORMATS.REWARDED_VIDEO)
        {
            if (DataManager.GetDataManager().GetCurrentLives() == 0)
            {
                livesButton.SetActive(true);
                nextInText.SetActive(true);
                currentText.SetActive(false);
            }
        }
    }

    private void OnLiveEarned(string currentLives)
    {
        // The earned-life event supplies the count as text, which is shown as given.
        currentLivesText.text = "x" + currentLives;
        livesButton.SetActive(false);
        nextInText.SetActive(false);
        currentText.SetActive(true);
    }

    private void OnLivesTimerUpdated(string livesTimer)
    {
        currentLivesText.text = livesTimer;
    }

    public void OnCloseButtonPressed()
    {
        AudioManager.PlayAudioWithId("cerrarPopUp");

        // Remove this pop up from view.
        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);

        // GAME SPECIFIC: Behaviour on close pop-down if alive.
        if (Manager<MetaGameManager>.GetInstance().IsGameActive())
        {
            // During a game the Pause pop-up takes over and the game stays paused; outside a game
            // the pause is lifted here instead.
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(pausePopUpId, true);
        }
        else
        {
            Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();
        }
    }

    public void OnRefillButtonPressed()
	{
		if(Manager<AdsManager>.GetInstance().IsVideoAdReady() == true)
		{
			AudioManager.PlayAudioWithId("boton");

			Manager<AnalyticsManager>.GetInstance().RegisterWithParameters(
				"ViewVideo",
		        new System.Collections.Generic.KeyValuePair<string, string>("cause", "lives")
	        );

			// Removed in VideoAdResult on the first result, so one video refills lives at most
			// once.
			AdsManager.OnVideoAdFinished += VideoAdResult;

			Manager<AdsManager>.GetInstance().ShowVideo();
		}
	}

    private void VideoAdResult(bool result)
    {
        if (_mustShowDebugInfo)
        {
            Debug.Log("Video Ad Result in Refill Lives[" + result + "]");
        }

        AdsManager.OnVideoAdFinished -= VideoAdResult;

        if (result == true)
        {
            Manager<LivesManager>.GetInstance().fillAllLives();
        }

        // Closing runs whether or not the video succeeded, including the close sound and the
        // return to Pause during a game.
        OnCloseButtonPressed();
    }
}
