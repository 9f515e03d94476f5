/*
 * Runs the app from boot to play: Awake starts the intro managers a few frames apart, then outside
 * the main scene a jingle plays and the configuration scene loads and leads to the main scene,
 * while inside it the first session validation is awaited. Presenting the game, once, starts the
 * secondary managers, hooks GameManager's start and end events and shows the main menu. Each start
 * or restart takes a life and counts the game, which decides when an interstitial or a small
 * purchase pop-up is due, and game end shows the game-over screen with scores. Static getters read
 * the cached instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MetaGameManager : Manager<MetaGameManager> 
{
	public bool isGamersMutualTestEnabled;
	private bool alreadyListeningForGameEvent = false;

	public bool isGameplayStartControlledByMetaGameManager = false;

	//ADS
	private bool mustShowInterstitial = false;
	/// <summary>
	/// Both ad flags are recomputed on each StartGame and RestartGame and cleared by the matching
	/// Set...AsShowed call; the getters only read them.
	/// </summary>
	private bool mustShowIAPMiniPopUp = false;

	public bool mustOfferLivesRefillByVideo = true;

	public string startingSceneId = "BootstrapScene";
	public string configurationSceneId = "ConfigurationScene";
    public string mainSceneId = "MainScene";
    public string jingleId = "VV_Jingle";
    public string mainMenuMusicId = "MainMenu";
	/// <summary>
	/// Delay in seconds before ChangeToConfigurationScene, counted from the menu music's first
	/// start, or from the jingle's end when music is off.
	/// </summary>
	public float timeToWaitAfterGameMusicToLoadMainMenu = 3;


	public string mainMenuScreenId = "MainMenu";
	public string gamePlayScreenId = "GamePlay";
	public string gameOverScreenId = "GameOver";
    
    public GameManager gameManager;
    /// <summary>
    /// Intro managers start from Awake; secondary managers start only when the game is first
    /// presented.
    /// </summary>
    public Manager[] introManagers;
    public Manager[] secundaryManagers;
    

    private EventSystem uiInputSystem;

	public  bool isGamePausedOnPopUps = true;
	public bool isHomeButtonAvailableInGame = true;

    /// <summary>
    /// Used as moduli of the games-played count and must be nonzero: with 4, games 4, 8 and 12 set
    /// the flag.
    /// </summary>
    public uint showInterstitialEveryGames = 4;
    public uint showIAPMiniPopUpEveryGames = 4;
    
    public uint currencyToGiveOnVideoAd = 25;
    /// <summary>
    /// Set when the player's SFX setting is off; the SFX category switched for the jingle is
    /// switched back once it ends.
    /// </summary>
    private bool mustSwitchOffSFXAfterJingle = false;
    /// <summary>
    /// Intro managers wait these frames before each start, secondary managers after it.
    /// </summary>
    public int framesBetweenEachManagerInitialization = 1;

    /// <summary>
    /// Keeps PlayJingle from starting a second coroutine while one waits for audio.
    /// </summary>
    private bool waitingToPlayJingle = false;

    private bool alreadyPresentedTheGame = false;
    private bool sessionValidatedForTheFirstTime = false;
    /// <summary>
    /// OnSceneLoaded ignores scenes until the intro managers have all started.
    /// </summary>
    private bool initializationFinished;
    
    protected override void Awake()
	{
		base.Awake();
        // Only a valid instance subscribes and starts the intro chain.
        if (this.isThisManagerValid)
		{
			Debug.LogWarning( "AWAKE OM META GAME MANAGER");
			SessionManager.OnSessionValidated += OnSessionValidated;
			StartIntroManagers();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }		
	}
    
	
	public bool IsGamersMutualEnabled()
	{
		return isGamersMutualTestEnabled;
	}
	
	private void OnSessionValidated()
	{
		// Unsubscribes itself, so only the first validation counts; the intro coroutine waits on
		// this flag in the main scene.
		SessionManager.OnSessionValidated -= OnSessionValidated;
		sessionValidatedForTheFirstTime = true;
		if(_mustShowDebugInfo)
		{
			Debug.Log("Session Validated for the first time in this session.");
		}
	}
	
	public void GiveVideoAdCurrency()
	{
        DataManager.GetDataManager().AddCurrency(currencyToGiveOnVideoAd);
	}
	
	public static uint GetCurrentScore()
	{
		if(_cachedInstance != null && _cachedInstance.gameManager != null)
		{
			return _cachedInstance.gameManager.GetCurrentScore();
		}
		
		return 0;
	}

    private void PlayJingle()
    {
        if (!waitingToPlayJingle)
        {
            StartCoroutine("PlayJingleWhenAble");
        }
    }

    private IEnumerator PlayJingleWhenAble()
    {
        waitingToPlayJingle = true;
        // Waits a frame at a time for an AudioManager, registers the stop callback before playing
        // so the jingle's end is caught, and retries Play each frame until it returns an object.
        while (Manager<AudioManager>.GetInstance() == null)
        {
            yield return 0;
        }
        mustSwitchOffSFXAfterJingle = !PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.SFX);
        if (mustSwitchOffSFXAfterJingle)
        {
            Manager<AudioManager>.GetInstance().SwitchCategory("SFX", true);
        }
        Manager<AudioManager>.GetInstance().RegisterToItemStopped(jingleId, OnJingleFinished);
        AudioObject jingle = Manager<AudioManager>.GetInstance().Play(jingleId);
        while (jingle == null)
        {
            yield return 0;
            jingle = Manager<AudioManager>.GetInstance().Play(jingleId);
        }
        if (jingle != null && _mustShowDebugInfo)
        {
            Debug.LogWarning("Playing awesome Jingle  at [" + Time.realtimeSinceStartup + " with duration [" + (jingle.currentClip.clip != null?  jingle.currentClip.clip.length.ToString() : "NO CLIP") + "]");
        }
        waitingToPlayJingle = false;
    }

    private void OnJingleFinished(string audioId)
    {
        if (audioId == jingleId)
        {
			if (_mustShowDebugInfo)
			{
				Debug.LogWarning("Jingle finished, changing to MainScene at [" + Time.realtimeSinceStartup + "]");
			}
            Manager<AudioManager>.GetInstance().UnregisterToItemStopped(jingleId, OnJingleFinished);
            if (mustSwitchOffSFXAfterJingle)
            {
                mustSwitchOffSFXAfterJingle = false;
                Manager<AudioManager>.GetInstance().SwitchCategory("SFX", false);
            }
            // With music enabled the scene change waits until the menu music first starts;
            // otherwise it is scheduled straight away.
            if(Manager<AudioManager>.GetInstance().IsCategoryEnabled("MUSIC"))
            {
                PlayMainMenuMusic(true);
            }
            else
            {
				Invoke("ChangeToConfigurationScene",timeToWaitAfterGameMusicToLoadMainMenu);
            }            
        }
    }

    private void PlayMainMenuMusic(bool forTheFirstTime = false)
    {
		if(_mustShowDebugInfo)
		{
			Debug.LogWarning("Playing MainMenu Music! at [" + Time.realtimeSinceStartup + "]");
		}
        // Only a call passing true registers the first-start callback; a call with no argument
        // resolves to the public parameterless overload, which just plays.
        if (forTheFirstTime)
        {
            Manager<AudioManager>.GetInstance().RegisterToItemStart(mainMenuMusicId, MainMenuMusicStartedForTheFirstTime);
        }
        Manager<AudioManager>.GetInstance().Play(mainMenuMusicId);
	}
	public void PlayMainMenuMusic()
	{
		Manager<AudioManager>.GetInstance().Play(mainMenuMusicId);
	}

    private void MainMenuMusicStartedForTheFirstTime(string audioId)
    {
        if (audioId == mainMenuMusicId)
        {
			if(_mustShowDebugInfo)
			{
				Debug.LogWarning("MainMenu Music started  at [" + Time.realtimeSinceStartup + "]");
			}
            // The callback removes itself, so later plays of the menu music schedule no further
            // scene change.
            Manager<AudioManager>.GetInstance().UnregisterToItemStart(mainMenuMusicId, MainMenuMusicStartedForTheFirstTime);
			Invoke("ChangeToConfigurationScene",timeToWaitAfterGameMusicToLoadMainMenu);
        }
    }
	
	private void ChangeToConfigurationScene()
	{
		// The loading screen uses startingSceneId as its UI screen id; the loaded configuration
		// scene leads through OnSceneLoaded to ChangeToMainScene.
		Manager<UIManager>.GetInstance().SwitchScreenById(startingSceneId, false);
		if(_mustShowDebugInfo)
		{
			Debug.LogWarning("Start loading [" + configurationSceneId +  "] Async! at [" + Time.realtimeSinceStartup + "]");
		}
		SceneManager.LoadSceneAsync(configurationSceneId);
	}
	
	
    private void ChangeToMainScene()
    {
        Manager<UIManager>.GetInstance().SwitchScreenById(startingSceneId, false);
        if(_mustShowDebugInfo)
        {
            Debug.LogWarning("Start loading [" + mainSceneId +  "] Async! at [" + Time.realtimeSinceStartup + "]");
        }
        SceneManager.LoadSceneAsync(mainSceneId);
    }
    

	
	////ADS////
	public bool MustshowInterstitial()
	{
		return mustShowInterstitial;
	}
	
	public bool MustShowMiniIAPPopUp()
	{
		return mustShowIAPMiniPopUp;
	}
	
	
	
	private void PresentGame()
	{
        // Runs once: the intro coroutine and OnSceneLoaded can both reach it, and this flag keeps
        // the secondary managers and menu setup from running twice.
        if (!alreadyPresentedTheGame)
        {
            if (_mustShowDebugInfo)
            {
                Debug.LogWarning("Presenting Game");
            }
            StartOtherManagers();
            PresentMainMenu();
            alreadyPresentedTheGame = true;
        }
	}

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (_mustShowDebugInfo)
        {
            Debug.LogWarning("SCENE LOADED ON METAGAMEMANAGER[" + scene.name + "]");
        }
        if (initializationFinished)
        {
            if(scene.name == configurationSceneId)
            {
                ChangeToMainScene();
            }
            if (scene.name == mainSceneId)
            {
                PresentGame();
            }
        }
    }
	
	private void StartIntroManagers()
    {
		if(introManagers != null)
		{
			StartCoroutine("IntroManagersInitialization", framesBetweenEachManagerInitialization);
		}
	}
	
	public bool IsGamePlayActive()
    {
        return gameManager.IsGameActive();
    }
    
	public void PauseGameOnPopUpIfNeeded()
	{
        if (_mustShowDebugInfo)
        {
            Debug.Log("PausingGameOnPopUp: [" + isGamePausedOnPopUps + "]&&[" + gameManager.IsGameActive() + "]&&[" + !gameManager.IsGamePaused() + "]");
        }
        // Pauses only with pausing on pop-ups enabled and a running, unpaused game; requires
        // gameManager to be set.
        if (isGamePausedOnPopUps && gameManager.IsGameActive() && !gameManager.IsGamePaused())
		{
			PauseGame();
		}
	}
	
	public void UnpauseGameOnPopUpIfNeeded()
	{
        if (_mustShowDebugInfo)
        {
            Debug.Log("UnpausingGameOnPopUp: [" + isGamePausedOnPopUps + "]&&[" + gameManager.IsGameActive() + "]&&[" + gameManager.IsGamePaused() + "]");
        }
        if (isGamePausedOnPopUps && gameManager.IsGameActive() && gameManager.IsGamePaused())
		{
			ResumeGame();
		}
	}
    
    IEnumerator IntroManagersInitialization(int framesBetweenEachInitialization)
    {
        int i = 0, j = 0;        
        // Example with three managers and one frame each: they start on the first, second and
        // third frames after the coroutine begins.
        for (i = 0; i < introManagers.Length; i++)
        {
            for (j = 0; j < framesBetweenEachInitialization; j++)
            {
                yield return 0;
            }
            introManagers[i].StartManager();           
        }
        if (_mustShowDebugInfo)
        {
            Debug.Log("Starting Managers Initialized!");
        }
        
        initializationFinished = true;
        // Outside the main scene the jingle leads through scene loads to PresentGame; inside it,
        // menu music plays and the game is presented once the first session validation has
        // arrived.
        if (SceneManager.GetActiveScene().name != mainSceneId)
        {
            PlayJingle();
        }
        else
        {
            Manager<AudioManager>.GetInstance().Play(mainMenuMusicId);
            while (!sessionValidatedForTheFirstTime)
            {
                yield return 0;
            }
            PresentGame();
        }
    }

    private void StartOtherManagers()
    {
        if(secundaryManagers != null)
		{
            StartCoroutine("OtherManagersInitialization", framesBetweenEachManagerInitialization);
        }
    }
    
    IEnumerator OtherManagersInitialization(int framesBetweenEachInitialization)
    {
        int i = 0, j = 0;
        for (i = 0; i < secundaryManagers.Length; i++)
        {
            // Each manager starts before its frames are yielded, so the first starts in the same
            // frame as PresentGame.
            secundaryManagers[i].StartManager();
            for (j = 0; j < framesBetweenEachInitialization; j++)
            {
                yield return 0;
            }
        }
        if (_mustShowDebugInfo)
        {
            Debug.Log("Other Managers Initialized!");
        }
        
        if (uiInputSystem == null)
        {
            // The EventSystem is looked up only after every secondary manager has started, so
            // EnableUIInput and DisableUIInput do nothing before then.
            uiInputSystem = GameObject.FindObjectOfType<EventSystem>();
        }
    }
	
	///GAME EVENTS///
	
	private void GameStarted()
	{
        	
        Manager<UIManager>.GetInstance().SwitchToScreenWithId( gamePlayScreenId);
	}
	
	private void GameEndedWithScore( uint score)
	{

		// Subscribed to GameManager.OnGameEndedWithScore; the game-over screen can also be shown
		// through the public method below.
		PresentGameOverWithScore(score);		
	}
	public void PresentGameOverWithScore(uint score)
	{
		// UpdateScore reports whether this score is a new best, and the maximum is read after it;
		// the game-over screen is switched to before being fetched and filled.
		bool newHighScore = DataManager.GetDataManager().UpdateScore( score );
		uint maxScore = DataManager.GetDataManager().GetMaxScore();
		
		Manager<UIManager>.GetInstance().SwitchToScreenWithId( gameOverScreenId);
		UIScreenGameOver uiGameOver = Manager<UIManager>.GetInstance().GetUIScreenForId<UIScreenGameOver>(gameOverScreenId);
		
		if(uiGameOver != null)
		{
			uiGameOver.SetScores(score, maxScore, newHighScore);
			uiGameOver.UpdateScreen(null);
		}
	}
	
	
	
	//////////
	//UI EVENTS//
	/////////
	
	public void PresentMainMenu()
	{
        if (gameManager == null)
        {
            gameManager = GameObject.FindObjectOfType<GameManager>();
        }
	
		if(gameManager != null)
		{
			// The first presentation subscribes to the static game events and initialises the
			// game's managers; later ones only reset the pre-start mode, so the handlers are added
			// once per instance.
			if( !alreadyListeningForGameEvent)
			{
				GameManager.OnGameStarted += GameStarted;
				GameManager.OnGameEndedWithScore += GameEndedWithScore;	
				gameManager.InitManagers();
				alreadyListeningForGameEvent = true;
			}
			else
			{
				gameManager.SetPreStartGameMode();
			}
		}
		
		Manager<UIManager>.GetInstance().SwitchToScreenWithId(mainMenuScreenId);
	}
	
	public void SwitchGameReadyToStart( bool  isReady)
	{
		if( IsGameAlreadyPresented() )
		{
			gameManager.SetPreStartGameModeFlag( isReady);
		}
	}
	public void StartGame()
	{
		// A life is taken even without a GameManager; the count is increased before the modulus
		// checks, so with 4 the fourth game sets the flag.
		Manager<LivesManager>.GetInstance().takeALife();
		
		if(gameManager != null)
		{
			gameManager.StartGame();
			
			DataManager.GetDataManager().AddGamePlayed();
			
			mustShowInterstitial = ((DataManager.GetDataManager().GetGamesPlayed() % showInterstitialEveryGames) == 0);
			mustShowIAPMiniPopUp = ((DataManager.GetDataManager().GetGamesPlayed() % showIAPMiniPopUpEveryGames) == 0);			
		}
	}
	
	public void PauseGame()
	{ 
		if(gameManager != null)
		{
			gameManager.PauseGame();
		}
	}
    
	public void RestartGame()
	{
		// Same bookkeeping as StartGame, but the running game is reset instead of started.
		Manager<LivesManager>.GetInstance().takeALife();
		
		if(gameManager != null)
		{
			gameManager.ResetGame();
			
			DataManager.GetDataManager().AddGamePlayed();
			mustShowInterstitial = ((DataManager.GetDataManager().GetGamesPlayed() % showInterstitialEveryGames) == 0);
			mustShowIAPMiniPopUp = ((DataManager.GetDataManager().GetGamesPlayed() % showIAPMiniPopUpEveryGames) == 0);			
		}
	}
	
	public void SetInterstitialAsShowed()
	{
		mustShowInterstitial = false;
	}
	
	public void SetIAPminiPopUpAsShowed()
	{
		mustShowIAPMiniPopUp = false;
	}
	
	public void ResumeGame()
	{
		if(gameManager != null)
		{
			gameManager.ResumeGame();
		}
	}
	
	
	public uint GetMaxScore()
	{
		return DataManager.GetDataManager().GetMaxScore();
	}
	
	public bool IsGameActive()
	{
		return gameManager.IsGameActive();
	}
	
	public bool IsGamePaused()
	{
		return gameManager.IsGamePaused();
	}
	
	public bool IsGameAlreadyPresented()
	{
		return gameManager.IsGameReadyToStart();
	}
	
	public void EnableUIInput()
	{
		if(uiInputSystem != null)
		{
			uiInputSystem.enabled = true;
		}
	}
	
	public void DisableUIInput()
	{
        if (uiInputSystem != null)
		{
			uiInputSystem.enabled = false;
		}
	}
	
	public static string GetMainMenuScreenId()
	{
		// Each static screen-id getter returns an empty string when no instance is cached.
		if(_cachedInstance != null )
		{
			return _cachedInstance.mainMenuScreenId;
		}
		return string.Empty;
	}
	
	public static string GetGamePlayScreenId()
	{
		if(_cachedInstance != null )
		{
			return _cachedInstance.gamePlayScreenId;
		}
		return string.Empty;
	}
	
	public static string GetGameOverScreenId()
	{
		if(_cachedInstance != null )
		{
			return _cachedInstance.gameOverScreenId;
		}
		return string.Empty;
	}
}
