/*
 * Base game-flow controller that starts the gameplay managers, registers object pools and audio,
 * then moves the game through pre-start, active, paused and ended states. InitManagers launches a
 * coroutine that calls StartManager on each entry of gameplayManagers in array order, waiting a
 * set number of frames after each, and then registers pools and audio items. It then marks
 * initialization complete, runs the overridable hook and enters pre-start mode. StartGame,
 * GameEndedWithScore, PauseGame and ResumeGame flip the protected state flags. Start, end and
 * score changes are broadcast through static delegates, which are shared by every instance and
 * called only when non-null.
 */
using UnityEngine;
using System.Collections;

public class GameManager : CachedMonoBehaviour 
{	
	public delegate void GameStartedEvent();
		
	/// <summary>
	/// Static, so all GameManager instances share one invocation list; a subscriber added here
	/// stays until it removes itself.
	/// </summary>
	public static GameStartedEvent OnGameStarted;
	
	public delegate void GameEndedWithScoreEvent(uint score);
		
	public static GameEndedWithScoreEvent OnGameEndedWithScore;
	
	public delegate void ScoreChanged(uint newTemporalScore);
		
	public static ScoreChanged OnScoreChanged;
	
	
	protected bool isGamePlayManagersInitializationComplete = false;	
	protected bool isGameReadyToStart = false;
	protected bool isGameActive = false;
	protected bool isGamePaused = false;
	/// <summary>
	/// Set back to 0 by StartGame, which does not raise OnScoreChanged.
	/// </summary>
	protected uint currentScore;
	
	public bool _mustShowDebugInfo = false;
	
	public Manager[] gameplayManagers;
	public ObjectPool[] objectsPools;
	public AudioItemsForRegistration[] audioItemsToRegister;
	
	/// <summary>
	/// Frames yielded after each StartManager call, the last included; with 3 managers and a value
	/// of 2, pools are registered 6 frames after the coroutine starts, and 0 starts every manager
	/// in one frame.
	/// </summary>
	public int framesBetweenEachManagerInitialization = 1;
	
	
	public bool IsGameReadyToStart()
	{
		return isGameReadyToStart;
	}
	
	public bool IsGameActive()
	{
		return isGameActive;
	}
	
	public bool IsGamePaused()
	{
		return isGamePaused;
	}
	
	public bool IsGamePlayManagersInitializationComplete()
	{
		return isGamePlayManagersInitializationComplete;
	}
	
	public void InitManagers ()
	{
		// A null array or an already completed initialization leaves the call with no effect.
		if(gameplayManagers != null && !isGamePlayManagersInitializationComplete)
		{
			StartCoroutine("GamePlayManagersInitialization", framesBetweenEachManagerInitialization);
		}
	}
	
	IEnumerator GamePlayManagersInitialization(int framesBetweenEachInitialization) 
	{		
		// Runs before the first manager is started.
		OnPreGamePlayManagersInitialized();
		
		int i = 0;
		
		{
			int auxIndexCounter = 0;
			
			for (i = 0; i < gameplayManagers.Length; ++i) 
			{
				gameplayManagers[i].StartManager();
				
				for (auxIndexCounter = 0; auxIndexCounter < framesBetweenEachInitialization; ++auxIndexCounter) 
				{
					// Yielding 0 from a Unity coroutine resumes it on the next frame.
					yield return 0;
				}
			}
		}
		
		if(_mustShowDebugInfo)
			Debug.Log("Gameplay Managers Initialized!");
		
		// Placed after the loop, so every gameplay manager's StartManager has already run.
		RegisterObjectPools();	
		
		RegisterAudioItems();
		
		// Set before the hook, so overrides see initialization as complete and later InitManagers
		// calls do nothing.
		isGamePlayManagersInitializationComplete = true;
		
		OnGamePlayManagersInitialized();
		
		SetPreStartGameMode();
	}
	
	public virtual void OnPreGamePlayManagersInitialized()
	{
		
	}
	
	
	public virtual void OnGamePlayManagersInitialized()
	{
		
	}
	
	void RegisterObjectPools()
	{
		if(objectsPools != null)
		{
			for (int i = 0; i < objectsPools.Length; ++i) 
			{
				ObjectManager.AddPool(objectsPools[i]);
			}
		}
	}
	
	void RegisterAudioItems()
	{
		if(audioItemsToRegister != null)
		{
			for (int i = 0; i < audioItemsToRegister.Length; ++i) 
			{
				audioItemsToRegister[i].RegisterToAudioManager();
			}
		}
	}
	
	
	/// <summary>
	/// Leaves isGamePaused as it was; overrides should call the base to keep the ready and active
	/// flags consistent.
	/// </summary>
	public virtual void SetPreStartGameMode()
	{
		isGameReadyToStart = true;
		isGameActive = false;
	}
	
	public virtual void ResetGame()	
	{
		
	}

	/// <summary>
	/// Changes only the ready flag, unlike SetPreStartGameMode, which also clears isGameActive.
	/// </summary>
	public void SetPreStartGameModeFlag (bool isReady)
	{
		isGameReadyToStart = isReady;
	}
	
	public virtual void StartGame()	
	{
		// The score is reset silently; listeners hear of it only on the next AddToCurrentScore or
		// SetCurrentScore.
		currentScore = 0;
		
		isGameReadyToStart = false;
		isGameActive = true;
		isGamePaused = false;
		
		if(OnGameStarted != null)
		{
			OnGameStarted();
		}
	}
	
	/// <summary>
	/// Reports the caller's score rather than currentScore, and leaves isGameReadyToStart false, so
	/// a new round needs SetPreStartGameMode or the flag setter.
	/// </summary>
	protected void GameEndedWithScore(uint score)
	{	
		isGameActive = false;
		isGamePaused = false;
				
		if(OnGameEndedWithScore != null)
		{
			OnGameEndedWithScore(score);
		}
	}
	
	/// <summary>
	/// Only the flag changes; time scale and running coroutines are not touched here.
	/// </summary>
	public virtual void PauseGame()
	{
		Debug.Log("Pausing...");
		isGamePaused = true;
	}
	
	public virtual void ResumeGame()
	{
		Debug.Log("Unpausing...");
		isGamePaused = false;
	}
	
	public void AddToCurrentScore(uint scoreToAdd)
	{
		// Listeners receive the new total, not the added amount.
		currentScore += scoreToAdd;
		
		if(OnScoreChanged != null)
		{
			OnScoreChanged (currentScore);
		}
	}
	
	public void SetCurrentScore(uint newScore)
	{
		currentScore = newScore;
		
		if(OnScoreChanged != null)
		{
			OnScoreChanged (currentScore);
		}
	}
	
	public uint GetCurrentScore()
	{
		return currentScore;
	}
}
