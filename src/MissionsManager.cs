/*
 * Runs a wave-based mission system on top of locally saved MissionsData. Gameplay calls advance
 * the current mission, the player collects each mission reward and then a wave reward, and after a
 * cooldown a new wave begins. State lives in currentData, saved through the base class, plus
 * lastWaveCompletedDate, which is stored separately through SessionManager under "lastWaveDate".
 * The UI follows changes through the static delegates. StartManager must run first: it loads data,
 * restores the date, announces the restored state and starts a once-per-second readiness check.
 */
using UnityEngine;
using System;
using System.Collections;
using Data;
using pellefen.Notifications;

[ExecuteInEditMode]
public class MissionsManager : LocalDataManager<MissionsData> {

	public delegate void MissionChanged( string id, bool isCompleted );
	/// <summary>
	/// Static, so every listener subscribes on the type rather than on an instance; the bool tells
	/// whether the mission reached its objective.
	/// </summary>
	public static MissionChanged OnMissionChanged;

	public delegate void WaveChanged( bool isComplete );
	public static WaveChanged OnWaveChanged;

	public delegate void WaveIsReady();
	public static WaveIsReady OnWaveIsReady;

	public delegate void WaveCooldownChanged();
	public static WaveCooldownChanged OnWaveCooldownChanged;

	public Mission[] allMissions;
	public Sprite[] universalSprites;

	public string waveCompleteSpriteUniversalName;

	/// <summary>
	/// Start of the cooldown; IsNextWaveReadyAtDate and GetTimeToNextWave measure from it.
	/// </summary>
	public DateTime lastWaveCompletedDate;

	public string doneTextId = "missions_done";
	public string waveProgressTextId = "quest";
	public string missionProgressTextId = "mission";
	public string missionProgressOnlyTextId = "missionProgressOnly";

	public double cooldownBetweenWavesInMinutes = 5;
	public uint waveReward = 50;
	public uint waveExtraReward = 5;
	public uint missionsInWave = 5;

	/// <summary>
	/// Frames SaveInFrames waits before saving; with 0 the coroutine saves as soon as it starts.
	/// </summary>
	public int framesToWaitForSavingMissionAdvance = 3;

	//manager initialization, here is where we load the missions stored into the app
	private bool isInitializationComplete;
	/// <summary>
	/// Saved data is checked before base.StartManager runs, so the flag reflects the state at
	/// launch; restored-state events fire only for existing data, in priority order: pending
	/// mission reward, then unrewarded wave, else the plain current mission.
	/// </summary>
	public override void StartManager()
	{
		System.Boolean isDataNew = !existLocalData();

		base.StartManager ();

		lastWaveCompletedDate = Manager<SessionManager>.GetInstance ().LoadDateWithId ("lastWaveDate", true);
		if (_mustShowDebugInfo)
			Debug.Log ("LastWaveRewardedAt[" + lastWaveCompletedDate.ToString () + "] NeedNewData[" + isDataNew + "]");

		if (!isDataNew) 
		{
			if(IsMissionPendingToGetReward())
			{
				if (_mustShowDebugInfo)
					Debug.Log ("On Not New Data Needed any listener[" + (OnMissionChanged != null) + "]");
				if (OnMissionChanged != null)
					OnMissionChanged ( currentData.GetCurrentMissionId(), true );
			}
			else if( IsWaveCompletedAndUnrewarded() )
			{
				if (_mustShowDebugInfo)
					Debug.Log ("On Not New Data Needed any listener[" + (OnWaveChanged != null) + "]");
				if (OnWaveChanged != null)
					OnWaveChanged ( true );
			}
			else if (OnMissionChanged != null)
				OnMissionChanged ( currentData.GetCurrentMissionId(), false );
		}

		// The method is found by its name string, so renaming UpdateWaveTime stops the timer
		// silently; first call after 1 second, then every second.
		InvokeRepeating ( "UpdateWaveTime", 1.0f, 1.0f );
		// Set last, so OnApplicationPause ignores pauses that happen before startup finishes.
		isInitializationComplete = true;
	}

	protected override void fillDefaultData()
	{
		getCurrentData ().fillDefaultData ();
	}
	public bool IsManagerInitialized()
	{
		return isInitializationComplete;
	}
	public void NewWaveSetted()
	{
		String id = currentData.GetCurrentMissionId();
		if (OnMissionChanged != null)
			OnMissionChanged (id, false);
	}

	public void SetLastWaveRewardedDateForTheFirstTime()
	{
		// Backdates by the cooldown plus one minute so the first wave counts as ready; with a 5
		// minute cooldown at 12:00 the stored date is 11:54, six minutes past.
		lastWaveCompletedDate = UnbiasedTime.Instance.Now().AddMinutes(-cooldownBetweenWavesInMinutes-1);
		Manager<SessionManager> .GetInstance().SaveDateTimeWithId( "lastWaveDate", lastWaveCompletedDate );
	}

	//Static references with the Manager Types
	public static MissionsManager GetMissionManager()
	{
		// Fetches the instance registered under LocalDataManager<MissionsData> and casts it to
		// this class.
		return Manager<LocalDataManager<MissionsData>>.GetCastedInstance<MissionsManager> ();
	}

	// [CORE] Functions for the UI text 

	public String GetDoneText()
	{
		return GameTextManager.GetTextByID (doneTextId);
	}
	public String GetWaveProgressText()
	{
		uint advance = GetCurrentWaveAdvance ();
		uint objective = GetCurrentWaveObjective ();

		// Fills the {{progress}} and {{objective}} placeholders, e.g. advance 2 of objective 5
		// gives "2" and "5".
		return Manager<GameTextManager>.GetInstance ().multipleReplace ( GameTextManager.GetTextByID( waveProgressTextId ) , new string[] { "{{progress}}", "{{objective}}" }, new string[] {advance.ToString(), objective.ToString()}) ;
	}
	public String GetMissionProgressText( bool progressOnly = true )
	{
		uint advance = GetCurrentMissionAdvance ();
		uint objective = GetCurrentMissionObjective ();

		return Manager<GameTextManager>.GetInstance ().multipleReplace ( GameTextManager.GetTextByID( progressOnly? missionProgressOnlyTextId:missionProgressTextId) , new string[] { "{{progress}}", "{{objective}}" }, new string[] {advance.ToString(), objective.ToString()}) ;
	}

	public String GetAdvanceText( out Sprite missionSprite  )
	{
		missionSprite = GetCurrentMissionSprite ();
		// Done text wins while either reward waits; once the wave is rewarded and cooling down,
		// the text is empty.
		if (IsWaveCompletedAndUnrewarded () || IsMissionPendingToGetReward()) 
		{
			return GetDoneText ();
		}
		else if (IsWaveCompletedAndRewarded ()) 
		{
			return string.Empty;
		}
		else
			return GetMissionProgressText (true);
	}

	// \Core Functions for the UI text 

	public static void AdvanceMissionWithId( String missionId, uint progressDone )
	{
		// Progress reported while no instance is cached is dropped, not queued.
		if (Manager<LocalDataManager<MissionsData>>._cachedInstance != null) 
		{
			MissionsManager m = Manager<LocalDataManager<MissionsData>>.GetCastedInstance<MissionsManager> ();
			m.AdvanceMissionProgress (missionId, progressDone);
		}
	}

	public void AdvanceMissionProgress( String missionId, uint progressDone )
	{
		// Zero progress or an empty id is ignored; the data layer decides whether the id matches
		// the current mission.
		if (progressDone > 0 && missionId != string.Empty) 
		{
			bool completedMission = false;
			bool canAdvance = currentData.AdvanceMission (missionId, progressDone, out completedMission);

			if (canAdvance) 
			{
				// Started by name; each accepted advance starts its own coroutine, so quick
				// successive advances each schedule a save.
				StartCoroutine( "SaveInFrames" );
				if (OnMissionChanged != null)
					OnMissionChanged (missionId, completedMission);
			}
		}
	}

	IEnumerator SaveInFrames()
	{
		// we wait some frames for saving
		// this way we can allow the UI to handling the advance of a mission 
		// and once it's not going to change anymore, we then save it
		for( int i=0; i < framesToWaitForSavingMissionAdvance; i++ )
			yield return 0;
		
		saveLocalData (false);
	}

	public void CompleteCurrentMission()
	{
		String missionId = currentData.GetCurrentMissionId ();
		// Remaining amount to reach the objective, e.g. objective 10 with advance 7 gives 3, then
		// sent through the same path as a normal advance.
		uint advance = currentData.GetCurrentMissionObjective () - currentData.GetCurrentMissionAdvance ();

		bool completedMission = false;
		bool canAdvance = currentData.AdvanceMission ( missionId, advance, out completedMission );

		if (canAdvance) 
		{
			StartCoroutine( "SaveInFrames" );
			if (OnMissionChanged != null)
				OnMissionChanged (missionId, completedMission);
		}
	}

	public void CleanAllMissions()
	{
		if (_mustShowDebugInfo)
			Debug.LogWarning ("Cleaning All Missions NOW!");
		
		if (allMissions != null) 
		{
			for (int i = 0; i < allMissions.Length; i++) 
			{
				// Resets the Mission entries in allMissions only; currentData is untouched.
				allMissions [i].Clean ();
			}
		}
	}
	// MISSION REWAERD CONTROLLERS

	public bool IsMissionPendingToGetReward()
	{
		return (currentData.GetRewardsPending () > 0);
	}
	public uint CollectMissionPendingReward( bool addCurrencyToPlayer = false )
	{
		uint reward = 0;
		if (currentData.IsCurrentMissionRewardPending ()) 
		{
			// When the data does not report a next mission, the manager moves the wave on itself;
			// the data is saved before listeners hear of it.
			bool isNextMission = currentData.CollectCurrentMissionReward (out reward, addCurrencyToPlayer);
			if( !isNextMission )
				currentData.SetNextMissionInWave();

			saveLocalData ( false );

			if (OnWaveChanged != null)
				OnWaveChanged (isNextMission);
		}

		return reward;
	}
	//\MISSION REWAERD CONTROLLERS

	public string GetMissionSpriteName( String missionId )
	{
		// Linear search by id; an unknown id yields an empty string.
		for (int i = 0; i < allMissions.Length; i++) 
		{
			if (allMissions[i].missionId == missionId)
				return allMissions[i].spriteName;
		}

		return String.Empty;
	}
	public string GetCurrentMissionSpriteName()
	{
		return currentData.GetCurrentMissionSpriteName ();
	}
	public Sprite GetCurrentMissionSprite()
	{
		MISSION_SPRITE_TYPE type = MISSION_SPRITE_TYPE.UNIVERSAL;
		// The out parameter overwrites the UNIVERSAL default and chooses which sprite source is
		// used.
		String spriteName = currentData.GetCurrentMissionSpriteNameandType (out type );

		//if there is not a name, we return the wave complete sprite
		if (spriteName == String.Empty) 
			return GetUniversalSprite ( waveCompleteSpriteUniversalName );

		switch (type) 
		{
			case MISSION_SPRITE_TYPE.SKIN:
				return Manager<TexturesManager>.GetInstance().GetSkinSpriteWithSpriteName( spriteName );
			case MISSION_SPRITE_TYPE.THEME:
				return Manager<TexturesManager>.GetInstance().GetThemeSpriteWithSpriteName( spriteName );
			case MISSION_SPRITE_TYPE.UNIVERSAL:
				return GetUniversalSprite ( spriteName );
		}
		// Reached only for a sprite type the switch does not handle.
		return null;
	}

	Sprite GetUniversalSprite( String spriteName )
	{
		// Matched by Sprite.name; the first match wins and no match gives null.
		for (int i = 0; i < universalSprites.Length; i++) 
		{
			if (universalSprites [i].name == spriteName)
				return universalSprites [i];
		}
		return null;
	}
	public bool IsWaveCompletedAndUnrewarded()
	{
		return currentData.IsWaveCompleteAndUnrewarded();
	}
	public bool IsWaveCompleted()
	{
		return currentData.IsWaveComplete ();
	}
	public bool IsWaveCompletedAndRewarded()
	{
		return currentData.IsWaveAlreadyRewarded ();
	}

	public uint CollectWavePendingReward( bool addCurrencyToPlayer = false )
	{
		if (currentData.IsWaveCompleteAndUnrewarded ()) 
		{
			// Grows with the wave counter: waveReward 50, waveExtraReward 5, counter 3 gives 65;
			// GetCurrentWaveReward uses the same formula, so change both together.
			uint reward = waveReward + waveExtraReward * currentData.currentWaveCounter;

			if( addCurrencyToPlayer )
				Manager<LocalDataManager<PlayerData>>.GetCastedInstance<DataManager>().AddCurrency( reward );

			currentData.CollectCurrentWaveReward ();

			// Stamped with synced session time, the clock UpdateWaveTime checks against, and saved
			// apart from the missions data.
			lastWaveCompletedDate = SessionManager.GetInstance().GetCurrentSyncedSessionTime();
			SessionManager.GetInstance().SaveDateTimeWithId( "lastWaveDate", lastWaveCompletedDate );
			
			saveLocalData ( false );

			if (OnWaveChanged != null)
				OnWaveChanged (false);

			return reward;
		}

		return 0;
	}
	public uint GetCurrentWaveReward()
	{
		return (waveReward + waveExtraReward * currentData.currentWaveCounter);
	}
	public uint GetCurrentMissionReward()
	{
		return currentData.GetCurrentMissionReward ();
	}

	// ACCESS METHODS FOR CURRENT MISSIONS DATA
	public uint GetCurrentMissionAdvance()
	{
		return currentData.GetCurrentMissionAdvance ();
	}
	public uint GetCurrentMissionObjective()
	{
		return currentData.GetCurrentMissionObjective ();
	}
	public uint GetCurrentWaveAdvance()
	{
		return currentData.GetCurrentWaveAdvance ();
	}
	public uint GetCurrentWaveObjective()
	{
		// Taken from the inspector field, not from the saved data.
		return missionsInWave; 
	}
	public String GetCurrentMissionId()
	{
		return currentData.GetCurrentMissionId();
	}
	public uint GetCurrentWaveCounter()
	{
		return currentData.currentWaveCounter;
	}
	//\ ACCES METHODS FOR CURRENT MISSIONS DATA


	public bool IsNextWaveReadyAtDate( DateTime now )
	{
		if (currentData.IsWaveAlreadyRewarded ()) 
		{
			TimeSpan timePassed = now - lastWaveCompletedDate;

			// The cooldown is compared in seconds: 5 minutes means 300 seconds.
			bool isReady = timePassed.TotalSeconds >= cooldownBetweenWavesInMinutes * 60;

			if (_mustShowDebugInfo)
				Debug.Log ("WaveReady?[" + isReady + "] Diff[" + timePassed.TotalSeconds + "] seconds. At Now[" + now.ToString () + "] lastWave[" + lastWaveCompletedDate.ToString () + "]");
			
			// The counter moves and a new wave is set only when the data flags needNewWave;
			// isReady is returned either way.
			if ( isReady && currentData.needNewWave ) 
			{
				currentData.currentWaveCounter++;
				//we pick up the next mission as a new wave mission
				currentData.SetNewWave ();
			}

			return isReady;
		}
		return false;
	}

	public TimeSpan GetTimeToNextWave( DateTime now )
	{
		if (currentData.IsWaveAlreadyRewarded ()) 
		{
			if (_mustShowDebugInfo)
				Debug.Log ("Now[" + now.ToString () + "] lastWave[" + lastWaveCompletedDate.ToString () + "]");
			
			// Becomes negative once the cooldown has passed.
			TimeSpan timeToNextWave = lastWaveCompletedDate.AddMinutes (cooldownBetweenWavesInMinutes) - now;

			return timeToNextWave;
		}

		return new TimeSpan(now.Ticks);
	}

	/// <summary>
	/// Runs every second from InvokeRepeating; while the wave is rewarded it raises either the
	/// ready event or the cooldown event on each tick, and the readiness check can itself start a
	/// new wave.
	/// </summary>
	public void UpdateWaveTime()
	{
		if (currentData.IsWaveAlreadyRewarded ()) 
		{
			if (IsNextWaveReadyAtDate (SessionManager.GetInstance ().GetCurrentSyncedSessionTime ())) 
			{
				if( OnWaveIsReady != null )
					OnWaveIsReady ();
			} 
			else 
			{
				if (_mustShowDebugInfo)
					Debug.Log ("Time To Next Wave[" + GetTimeToNextWave (SessionManager.GetInstance ().GetCurrentSyncedSessionTime ()).TotalSeconds + "] seconds.");

				if ( OnWaveCooldownChanged != null )
					OnWaveCooldownChanged ();
			}
		}
	}
		
	/// <summary>
	/// Resuming cancels the scheduled WAVE_READY notifications; pausing schedules one for the
	/// remaining cooldown when the wave is already rewarded and the notifications setting is on.
	/// </summary>
	void OnApplicationPause( bool isPausing )
	{
		if (!isPausing) 
		{
			if (isInitializationComplete) {
				if (_mustShowDebugInfo)
					Debug.LogWarning ("Application Unpausing.");

				LocalNotificationManager.GetLocalNotificationsManager ().cancelScheduledTypeOfNotifications (ERegisteredNotification.WAVE_READY);
			}
		} 
		else 
		{
			if (isInitializationComplete) {
				if (_mustShowDebugInfo)
					Debug.LogWarning ("Application Pausing.");

				if (currentData.IsWaveAlreadyRewarded () && PlayerPreferences.GetSettingStatus( PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS ) ) {
					// Uses SessionManager.GetNow rather than synced time; if the cooldown has
					// already passed, the duration is zero or negative and is passed on as is.
					double durationToNextWave = GetTimeToNextWave (SessionManager.GetNow ()).TotalSeconds;

					LocalNotificationManager.GetLocalNotificationsManager ().scheduleNotificationByName (ERegisteredNotification.WAVE_READY
						, durationToNextWave);
				}
			}
		}
	}
}
