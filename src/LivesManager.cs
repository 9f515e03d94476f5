/*
 * Keeps the stored lives count between zero and maximumLives, takes one life per game and refills
 * lives over real time, either one life per period or every life after a single period. Elapsed
 * time is measured from a date stored under lifesDateID: Initialize, run at start and on each
 * session validation, credits lives earned while away and sets the countdown, then Update ticks
 * decreaseLifeTimer once a second until gotALife awards lives. An infinite-lives period reuses the
 * all-lives timer with lives at zero and takeALife skipped, and its end restores the scene
 * settings and fills every life. Registered texts and events show the count and the countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LivesManager : Manager<LivesManager> 
{
	public Action OnLifeTaken;
	public Action OnLifesFinished;
	public Action OnLifesFilled;
	public Action OnLivesInitialized;
	public Action<string> OnTimerUpdated;
	public Action<string> OnLifeEarned;

	/// <summary>
	/// When true, one countdown refills every life at once and starts when the last life is taken;
	/// when false, each life has its own period and the countdown starts when the count first drops
	/// below maximum.
	/// </summary>
	public bool timerForAllLives = false;
	public bool noTimerForLives = false;
	public bool infiniteLives = false;

	public string lifesDateID = string.Empty;
	public bool showTimer = false;
	
	public List<Text> livesCount = new List<Text>();
	public List<Text> livesTimer = new List<Text>();

	public uint timeForLifeInSeconds = 30;
	public int maximumLives = 1;

	protected bool _infiniteLives = false;
	// The refill settings the scene gives, put back when an infinite-lives period ends.
	protected bool _noTimerForLives = false;
	protected bool _timerForAllLives = false;
	protected uint _timeForLifeInSeconds = 0;
	
	protected int currentDays = 0;
	protected int currentHours = 0;
	protected int currentMinutes = 0;
	protected int currentSeconds = 60;

	protected float updateLifeTimer = 0;
	//LIVES INITIALIZATION//
	private bool isInitializationComplete = false;
	

	public override void StartManager()
	{
		// Copies the scene settings before Initialize can overwrite the public ones for a stored
		// infinite period; deactivateInfiniteLives restores from these copies.
		_infiniteLives = infiniteLives;
		_noTimerForLives = noTimerForLives;
		_timerForAllLives = timerForAllLives;
		_timeForLifeInSeconds = timeForLifeInSeconds;

		Initialize();

		// Initialize reruns on each later session validation, so the stored count and elapsed time
		// are read again.
		SessionManager.OnSessionValidated += Initialize;

		isInitializationComplete = true;
	}
	
	private void Initialize()
	{
		showTimer = false;
		if (DataManager.GetDataManager().GetCurrentLives() < 0)
		{
			DataManager.GetDataManager().SetLives( maximumLives );
			if(OnLifesFilled != null)
			{
				OnLifesFilled();
			}
		} 

		if (DataManager.GetDataManager().getCurrentData().infiniteLives)
		{
			_infiniteLives = true;
			noTimerForLives = false;
			timerForAllLives = true;
			timeForLifeInSeconds = (uint) DataManager.GetDataManager ().getCurrentData ().infiniteLivesDuration;
		}

		// Catch-up runs only when a countdown can be pending: zero lives in all-lives mode, any
		// shortfall in per-life mode, or an infinite period.
		if (!noTimerForLives)
		{
			if(timerForAllLives)
			{
				if(DataManager.GetDataManager().GetCurrentLives() == 0 || _infiniteLives)
				{
					if(SessionManager.GetInstance().LoadDateWithId(lifesDateID, false) == SessionManager.GetNow())
					{
						setLifeDate();
					}
					updateLifesSinceLastPlay();
				}
			}
			else
			{
				if(DataManager.GetDataManager().GetCurrentLives() < maximumLives || _infiniteLives)
				{
					if(SessionManager.GetInstance().LoadDateWithId(lifesDateID, false) == SessionManager.GetNow())
					{
						setLifeDate();
					}
					updateLifesSinceLastPlay();
				}
			}
		}
		refreshHUD();

		if(OnLivesInitialized != null)
		{
			OnLivesInitialized();
		}
	}
	

	private void Update()
	{
		if(showTimer)
		{
			// The check comes before the addition, so a tick fires on the first frame after a full
			// second has built up, and any extra fraction is dropped.
			if(updateLifeTimer >= 1.0f)
			{
				updateLifeTimer = 0;
				decreaseLifeTimer();
			}
			updateLifeTimer += Time.deltaTime;
		}
	}

	public void takeALife()
	{
		if(_infiniteLives)
		{
			return;
		}
		
		if(!noTimerForLives)
		{
			// The countdown starts on the life that opens a shortfall: one to zero in all-lives
			// mode, maximum to one below it otherwise.
			if(timerForAllLives)
			{
				if(DataManager.GetDataManager().GetCurrentLives() == 1)
				{
					initializeTimer();
				}				
			}
			else
			{
				if(DataManager.GetDataManager().GetCurrentLives() == maximumLives)
				{
					initializeTimer();
				}
			}
		}
		
		// The count is clamped at zero, so with no lives left it stays zero, yet OnLifeTaken and
		// OnLifesFinished are still raised.
		giveLivesToUser(-1);
		
		if(OnLifeTaken != null)
		{
			OnLifeTaken();
		}
		if(DataManager.GetDataManager().GetCurrentLives() == 0 && OnLifesFinished != null)
		{
			OnLifesFinished();
		}
		
		refreshHUD();
	}
	
	public void initializeTimer()
	{
		setLifeDate();
		
		// Whole minutes of one period are split into days, hours and minutes, dropping leftover
		// seconds: 5400 gives 0 days, 1 hour, 30 minutes, 0 seconds.
		currentMinutes = ((int)timeForLifeInSeconds/60);
		currentHours = (currentMinutes / 60);
		
		currentMinutes -= currentHours * 60;
		
		currentDays = (currentHours / 24);
		
		currentHours -= currentDays * 24;
		currentSeconds = 0;
		
		showTimer = true;
	}
	
	public void fillAllLives()
	{
		giveALife(maximumLives);
	}
	
	public void giveALife(int amount = 1)
	{
		gotALife(amount, false);
	}
	
	protected void updateLifesSinceLastPlay()
	{
		double waitingTime = calculateTotalWaitingTime();
		double sinceLastPlay = lifeDateDifferenceInSecs();

		Debug.Log("ToWait[" + waitingTime + "]");
		Debug.Log("SinceLastPlay[" +sinceLastPlay + "]");	

		double secsToEarnALife = 0;
		int mins = 0;
		int lifesToGive = 0;

		// Example in per-life mode with 600 seconds per life, maximum 5, one life and 1500 seconds
		// elapsed: the wait is 2400, 25 whole minutes earn two lives and move the date 1200
		// seconds on, and the 900 left minus one more life's 600 leaves a 300-second countdown.
		if(waitingTime > sinceLastPlay)
		{
			secsToEarnALife = waitingTime - sinceLastPlay;
			if(!timerForAllLives)
			{
				mins = ((int)sinceLastPlay / 60);
				lifesToGive = mins / ((int)timeForLifeInSeconds/60);		
				
				if(lifesToGive > 0 )
				{
					giveLivesToUser(lifesToGive);	
					updateDateOnData(lifesToGive);
				}				
				
				int livesDif = maximumLives - DataManager.GetDataManager().GetCurrentLives();
				// Removes the periods of the lives after the next one, leaving only the time to
				// the next life.
				secsToEarnALife -= ((livesDif - 1) * timeForLifeInSeconds);
			}
			
			mins = ((int)secsToEarnALife / 60);
			currentMinutes = mins;
			currentHours = (currentMinutes / 60);
			
			currentMinutes -= currentHours * 60;
			
			currentDays = (currentHours / 24);
			
			currentHours -= currentDays * 24;
			currentSeconds = (int)secsToEarnALife - mins * 60;	
		
			refreshHUD();
			
			showTimer = true;
		}
		else
		{
			// The whole wait has passed, so every life is restored and an infinite period ends.
			giveLivesToUser(maximumLives);
			if(_infiniteLives)
			{
				deactivateInfiniteLives();
			}
		}
	}
	
	public double getTimeToWait()
	{
		// In per-life mode this is the time until the full refill, not the next life; zero when
		// full, when timers are off or when the wait is over.
		if(DataManager.GetDataManager().GetCurrentLives() >= maximumLives || noTimerForLives)
		{
			return 0;
		}
		
		double waitingTime = calculateTotalWaitingTime();
		double sinceLastPlay = lifeDateDifferenceInSecs();
		
		if(waitingTime > sinceLastPlay)
		{
			return waitingTime - sinceLastPlay;
		}
		return 0;
	}
	
	public string getCurrentWaitTime()
	{
		if(DataManager.GetDataManager().GetCurrentLives() >= maximumLives || noTimerForLives)
		{
			return "0";
		}
		// Days and hours are counted in the minutes.
		return numberToTimeFormat(currentMinutes + (currentDays * 24 + currentHours) * 60) + ":" + numberToTimeFormat(currentSeconds);
	}

	public bool isInfiniteLivesActive()
	{
		return _infiniteLives;
	}

	protected double calculateTotalWaitingTime()
	{
		if(timerForAllLives)
		{
			return timeForLifeInSeconds;
		}
		// Covers every missing life: 600 seconds per life with two missing gives (10 * 2) * 60 =
		// 1200.
		return ((timeForLifeInSeconds / 60) * (maximumLives - DataManager.GetDataManager().GetCurrentLives())) * 60;
	}
	
	protected double lifeDateDifferenceInSecs()
	{
		DateTime past = SessionManager.GetInstance().LoadDateWithId(lifesDateID, false);
		TimeSpan difference = SessionManager.GetNow() - past; 
		
		return difference.TotalSeconds;
	}
	
	protected void decreaseLifeTimer()
	{
		if (DataManager.GetDataManager().GetCurrentLives() == maximumLives)
		{
			showTimer = false;
			refreshHUD();
			return;
		}

		currentSeconds--;
		// Borrowing cascades through minutes, hours and days, so 00:00:01:00 becomes 00:00:00:59;
		// when every part was zero they end at -1 and the check below awards lives.
		if(currentSeconds < 0)
		{
			currentMinutes--;
			if(currentMinutes < 0)
			{
				currentHours--;
				if(currentHours < 0)
				{
					currentDays--;
					if(currentDays > -1)
					{
						currentHours = 23;
						currentMinutes = 59;
						currentSeconds = 59;
					}
				}
				else
				{
					currentMinutes = 59;
					currentSeconds = 59;
				}
			}
			else
			{
				currentSeconds = 59;
			}
		}
		if (currentSeconds < 0) {

			// All-lives mode awards the full maximum; per-life mode awards one, and gotALife
			// restarts the countdown while lives stay short.
			if(timerForAllLives) {
				gotALife( maximumLives, false);
			} else {
				gotALife( 1, false);
			}
		}
		
		refreshHUD();
	}
	
	/// <summary>
	/// When lives are still short of maximum and fromGame is false, the countdown restarts (one life's
	/// whole minutes, split into days and hours) and the stored date moves on by the amount given.
	/// </summary>
	protected void gotALife(int amount = 1,bool fromGame = false)
	{
		giveLivesToUser(amount);
		
		if(_infiniteLives)
		{
			deactivateInfiniteLives();
		}
		
		if(OnLifeEarned != null)
		{
			OnLifeEarned(DataManager.GetDataManager().GetCurrentLives().ToString());
		}
		if(DataManager.GetDataManager().GetCurrentLives() == maximumLives)
		{
			showTimer = false;
			refreshHUD();
			if(OnLifesFilled != null)
			{
				OnLifesFilled();
			}
		}
		else if(!fromGame)
		{
			currentMinutes = (int)timeForLifeInSeconds / 60;
			currentHours = currentMinutes / 60;
			currentMinutes -= currentHours * 60;
			currentDays = currentHours / 24;
			currentHours -= currentDays * 24;
			currentSeconds = 0;
			// Moving the stored date on by the lives given keeps a later catch-up from counting
			// the same periods again.
			updateDateOnData(amount);
		}
	}
	
	protected void refreshHUD()
	{
		string completeText = string.Empty;
		if (showTimer)
		{
			// While hidden, timer texts show a fixed label instead and OnTimerUpdated is not
			// raised.
			completeText = numberToTimeFormat(currentDays) + ":" + numberToTimeFormat(currentHours) + ":" + numberToTimeFormat(currentMinutes) + ":" + numberToTimeFormat(currentSeconds);
			
			for(int i = 0; i < livesTimer.Count; i++)
			{
				livesTimer[i].text = completeText;
			}
			
			if(OnTimerUpdated != null)
			{
				OnTimerUpdated(completeText);
			}
			
		}
		else
		{
			for(int i = 0; i < livesTimer.Count; i++)
			{
				livesTimer[i].text = "Lleno";
			}
		}
		
		if (livesCount != null)
		{
			for(int i = 0; i < livesCount.Count; i++)
			{
				livesCount[i].text = DataManager.GetDataManager().GetCurrentLives().ToString();
			}
		}
	}

	public void registerTextForLifesCounter( Text counter )
	{
		livesCount.Add( counter );
		refreshHUD();
	}
	
	public void unregisterTextForLifesCounter( Text counter  )
	{
		livesCount.Remove(counter);
	}
	
	public void registerTextForLifesTimer( Text timer  )
	{
		livesTimer.Add( timer );
		refreshHUD();
	}
	
	public void unregisterTextForLifesTimer( Text timer  )
	{
		livesTimer.Remove(timer);
	}
	
	protected void setLifeDate()
	{
		SessionManager.GetInstance().SaveDateWithId(lifesDateID, false);
	}
	
	protected void updateDateOnData(int lifesRegained)
	{
		DateTime date = SessionManager.GetInstance().LoadDateWithId(lifesDateID, false);
		date = date.AddSeconds((double)(lifesRegained * timeForLifeInSeconds));
		
		SessionManager.GetInstance().SaveDateTimeWithId(lifesDateID, date);
	}
	
	protected string numberToTimeFormat(int number)
	{
		string numberString = "0";
		// Pads values below ten with a zero: 7 gives 07, 12 stays 12.
		if(number < 10)
		{
			numberString += number;
		}
		else
		{
			numberString = number.ToString();
		}
		return numberString;
	}
	
	public void giveLivesToUser(int amount = 1)
	{
		int lives = DataManager.GetDataManager().GetCurrentLives() + amount;
		if(lives > maximumLives)
		{
			lives = maximumLives;
		}
		else if(lives < 0)
		{
			lives = 0;
		}
		DataManager.GetDataManager().SetLives(lives);
		
		if (amount > 0 && OnLifesFilled != null)
		{	
			OnLifesFilled();
		}
	}
	
	private void OnApplicationPause(bool isPausing){
		// On resume a pending lives-ready notification is cancelled; on pause one is scheduled for
		// getTimeToWait seconds, only with zero lives and notifications enabled in settings.
		if (!isPausing)
		{
			if (isInitializationComplete){

				if (_mustShowDebugInfo){
					Debug.LogWarning("Application Unpausing.");
				}
				LocalNotificationManager.GetLocalNotificationsManager().cancelScheduledTypeOfNotifications(pellefen.Notifications.ERegisteredNotification.LIVES_READY);
			}
		}
		else
		{
			if (isInitializationComplete){
				
				if (_mustShowDebugInfo){
					Debug.LogWarning("Application Pausing.");
				}

				if (DataManager.GetDataManager().GetCurrentLives() == 0 && 
					PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS)){

					double timeToWait = getTimeToWait();
					LocalNotificationManager.GetLocalNotificationsManager().scheduleNotificationByName(pellefen.Notifications.ERegisteredNotification.LIVES_READY,timeToWait);

				}
			}
		}
	}

	public void activateInfiniteLives(uint timeInSeconds)
	{
		// The period empties the count and counts down the given length; its end comes through
		// decreaseLifeTimer and gotALife.
		_infiniteLives = true;
		noTimerForLives = false;
		timerForAllLives = true;
		timeForLifeInSeconds = timeInSeconds;

		DataManager.GetDataManager().getCurrentData().infiniteLives = _infiniteLives;
		DataManager.GetDataManager().getCurrentData().infiniteLivesDuration = timeInSeconds;

		giveLivesToUser(-maximumLives);

		initializeTimer();
	}
	
	
	/// <summary>
	/// Clears the unlimited flags and puts the scene's refill settings back, then fills every life.
	/// </summary>
	protected void deactivateInfiniteLives()
	{
		// The flag is cleared first because fillAllLives goes through gotALife, which would call
		// this method again while the flag is still set.
		_infiniteLives = false;
		noTimerForLives = _noTimerForLives;
		timerForAllLives = _timerForAllLives;
		timeForLifeInSeconds = _timeForLifeInSeconds;

		DataManager.GetDataManager().getCurrentData().infiniteLives = _infiniteLives;

		fillAllLives();
		showTimer = false;
	}
}
