using UnityEngine;

/// <summary>
/// Pause pop-up. Resume, home and restart each close this pop-up by the id of its own screen
/// manager, so manager must be assigned.
/// </summary>
public class UIPopScreenPause : UIScreen
{
	public UIScreenManager manager;

    public string refillLivesPopUpId = "RefillLives";
    public string iapsPopUpId = "IAPs";
    public string gmIapsPopUpId = "GM_IAPs";

    
    /// <summary>
    /// Pauses the game before the base activation so the game is already stopped when the screen
    /// comes up.
    /// </summary>
    public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{
        // GAME SPECIFIC: Let the game know it should show pop-up.
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();

        AudioManager.PlayAudioWithId("abrirPopUp");

        base.Activate(screenChangeCallback);
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		base.UpdateScreen(screenUpdatedCallBack);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{
		base.Deactivate(screenChangeCallback);
	}


    public void OnPlayButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");

        // GAME SPECIFIC: Let the game know it can resume after pop-up is gone.
        Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();

        // Remove this pop up from view.
        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);
    }

    public void OnHomeButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");

        // Hidden while the game-play screen still listens, so it shows its score label again.
        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);

        // GAME SPECIFIC: Let the game know it should present and show main menu
        Manager<MetaGameManager>.GetInstance().PresentMainMenu();
    }

    /// <summary>
    /// Restart costs nothing here; with zero or fewer lives the player is sent to buy lives or to
    /// watch a video instead of restarting.
    /// </summary>
    public void OnRestartButtonPressed()
    {
		AudioManager.PlayAudioWithId("boton");

        int livesRemaining = DataManager.GetDataManager().GetCurrentLives();

        if (livesRemaining > 0)
        {
            // GAME SPECIFIC: Let the game know it should restart current mode
            Manager<MetaGameManager>.GetInstance().RestartGame();

            Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);
        }
        else if (Manager<MetaGameManager>.GetInstance().mustOfferLivesRefillByVideo == false)
        {
            if (Manager<MetaGameManager>.GetInstance().IsGamersMutualEnabled())
            {
                // GAME SPECIFIC: Close screen and inform GM we buy lives.
                Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);
                // The pause pop-up is hidden first so only the store pop-up stays on screen.
                Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(gmIapsPopUpId, false);
            }
            else
            {
                // GAME SPECIFIC: Close screen and get to IAPs
                Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);
                Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(iapsPopUpId, false);
            }
        }
        else
        {
            // GAME SPECIFIC: Close Pause screen and go to Refill Lives screen.
            Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);
            // Video refill is offered, so the Refill Lives screen takes over from the pause
            // screen.
            Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(refillLivesPopUpId, false);
        }
    }
}
