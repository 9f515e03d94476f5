/*
 * Example GameManager subclass that simulates a game with a countdown and a scoring button. A
 * ready game starts on Space or touch unless MetaGameManager controls the start. Each active,
 * unpaused frame advances currentGameplayDuration until it exceeds emulatedGameDuration, and then
 * the score is reported and the UI hidden. The state overrides toggle the example UI before
 * handing off to the base class.
 */
using UnityEngine;

public class GameManagerExample : GameManager {

	/* 
	 *	UI
	 */

    public GameManagerUIExample ui;

    /*
	*	GAMEPLAY EXAMPLE
	*/
    public bool infiniteDuration = false;
    /// <summary>
    /// Seconds of active, unpaused play in the current round; reset by StartGame.
    /// </summary>
    private float currentGameplayDuration = 0f;
    public float emulatedGameDuration = 5f;


    public override void SetPreStartGameMode()
    {
        ui.SwitchScoreButton(false);
        base.SetPreStartGameMode();
    }

    public override void StartGame()
	{
        // If using the example UI
        ui.gameObject.SetActive(true);

        // Gameplay Example
        currentGameplayDuration = 0;

        // The score and the timer are reset before base.StartGame, so every restart through
        // ResetGame begins from zero.
        SetCurrentScore(0);
        
        ui.UpdateSkins();

        ui.SwitchScoreButton(true);
        base.StartGame();
	}

	public override void ResetGame()
	{
		StartGame();
	}

    public override void PauseGame()
    {
        Debug.Log("Pausing example...");
        ui.SwitchScoreButton(false);
        base.PauseGame();
    }

    public override void ResumeGame()
    {
        Debug.Log("Unpausing example...");
        ui.SwitchScoreButton(true);
        base.ResumeGame();
    }

    //called when you press the button that emulates you killing a monster
    public void ScoreOne()
    {
        // Presses outside active, unpaused play are ignored.
        if (isGameActive && !isGamePaused)
        {
            AddToCurrentScore(1);
        }
    }

    public string GetRemainingTime()
    {
        // Unformatted float text: with duration 5 and 1.25 s elapsed it returns "3.75".
        return (emulatedGameDuration - currentGameplayDuration).ToString();
    }

    void Update()
	{
        // Start the game if it is ready to start
		if (isGameReadyToStart &&
            !Manager<MetaGameManager>.GetInstance().isGameplayStartControlledByMetaGameManager)
		{
			// touchCount is above zero on every frame a finger is down, while Space counts only on
			// release.
			if (Input.GetKeyUp(KeyCode.Space) || (Input.touchCount > 0))
			{
				StartGame();
			}
		}
        
		if (isGameActive && !isGamePaused)
        {
            // Gameplay Example
			currentGameplayDuration += Time.deltaTime;

			if (currentGameplayDuration > emulatedGameDuration && !infiniteDuration) {
					GameEndedWithScore(currentScore);
					ui.SwitchScoreButton(false);
					ui.gameObject.SetActive(false);
            }

            //MISSIONS TEST
            if (Input.GetKeyUp(KeyCode.Q))
            {
                MissionsManager.AdvanceMissionWithId("m1", 1);
            }

            if (Input.GetKeyUp(KeyCode.W))
            {
                MissionsManager.AdvanceMissionWithId("m2", 1);
            }

            if (Input.GetKeyUp(KeyCode.E))
            {
                MissionsManager.AdvanceMissionWithId("m3", 1);
            }

            if (Input.GetKeyUp(KeyCode.R))
            {
                MissionsManager.AdvanceMissionWithId("m4", 1);
            }

            if (Input.GetKeyUp(KeyCode.T))
            {
                MissionsManager.AdvanceMissionWithId("m5", 1);
            }
		}
	}
}
