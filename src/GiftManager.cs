/*
 * Runs a timed gift reward with an optional internet check. StartManager loads the last reward
 * date from SessionManager, schedules a repeating connectivity test and calls UpdateGiftTime every
 * second. When the cooldown has passed, the saved GiftData is flagged ready, saved, and
 * OnGiftIsReady fires. CollectGiftReward restarts the cooldown, stamps and stores the date under
 * "lastGift" and counts the gift. The connection test polls Unity's Network.TestConnection once
 * per second and publishes the result through OnInternetAccessChecked. When the app is paused, a
 * local notification is scheduled for the time the gift becomes due, and it is cancelled on
 * resume.
 */
using System;

using UnityEngine;

using pellefen.Notifications;

[ExecuteInEditMode]

public class GiftManager : Data.LocalDataManager<GiftData>
{
	public delegate void GiftIsReady();
	
	/// <summary>
	/// Static events shared by all instances; each is raised only when it has subscribers.
	/// </summary>
	public static GiftIsReady OnGiftIsReady;
	
	public delegate void GiftCooldownChanged();
	
	public static GiftCooldownChanged OnGiftCooldownChanged;
	
	public delegate void InternetConnectionChecked(bool internetFounded);
	
	public static InternetConnectionChecked OnInternetAccessChecked;


	/// <summary>
	/// When false, both availability queries return true and RestartInternetSearch schedules
	/// nothing, so no test ever runs.
	/// </summary>
	public bool needsInternetConnectionToGiveGift = true;

	/// <summary>
	/// After a failed test, polling waits this many seconds and then resumes at one call per
	/// second.
	/// </summary>
	public int secondstoTryInternetconnectionIfNotFounded = 60;
	
	private bool internetConnectionFounded = false;
	
	/// <summary>
	/// Converted to seconds when checked; 5 gives a 300-second cooldown.
	/// </summary>
	public uint cooldownBetweenGiftsInMinutes = 5;
	
	/// <summary>
	/// CollectGiftReward returns this even when no gift was ready.
	/// </summary>
	public uint giftReward = 100;
	
	public DateTime lastGiftRewardedDate = new DateTime();
	
	private bool isInitializationComplete = false;

	private bool isTestingConnectivity = false;
	/// <summary>
	/// While true, Network.TestConnection(true) starts a new test instead of returning the cached
	/// result; it is cleared after the first handled result so later polls read that test's
	/// progress.
	/// </summary>
	private bool forceConnectivityTesting = true;
	private bool doneTesting = false;
	/// <summary>
	/// Together with timer, limits how long the blocked-port NAT probe is given before the test
	/// ends.
	/// </summary>
	private bool probingPublicIP = false;
	private bool useNat = false;
	private int serverPort = 9999;

	private string testStatus = "Testing network connection capabilities.";
	private string testMessage = "Test in progress";
	private string shouldEnableNatMessage = string.Empty;

	private ConnectionTesterStatus connectionTestResult = ConnectionTesterStatus.Undetermined;

	private float timer = 0;
	
	public bool IsInternetConnectionAvailable()
	{
		if(needsInternetConnectionToGiveGift)
		{
			// Both are needed: a finished test that found no connection still reports unavailable.
			return (doneTesting && internetConnectionFounded);
		}else
		{
			return true;
		}
	}

	public bool IsInternetConnectionTestFinished()
	{
		if(needsInternetConnectionToGiveGift)
		{
			return doneTesting;
		}else
		{
			return true;
		}
	}
	
	override protected void fillDefaultData()
	{
		getCurrentData().fillDefaultData();
	}

	public bool IsTestingConnectivity()
	{
		return isTestingConnectivity;
	}

	public override void StartManager ()
	{
		base.StartManager ();
		
		if(isThisManagerValid)
		{
			// First connectivity poll one second after start, then every second.
			RestartInternetSearch(1);

			lastGiftRewardedDate = SessionManager.GetInstance().LoadDateWithId("lastGift", true);
			
			if(_mustShowDebugInfo)
			{
				Debug.Log("LastGiftRewardedAt[" + lastGiftRewardedDate +"]");
			}
			
			// Drives the cooldown check once per second, starting one second from now.
			InvokeRepeating("UpdateGiftTime", 1, 1);
			
			// Set only for a valid manager; until then OnApplicationPause does nothing.
			isInitializationComplete = true;
		}
	}
	
	
	public static GiftManager GetGiftManager()
	{
		return Manager<Data.LocalDataManager<GiftData>>.GetCastedInstance<GiftManager>();	
	}
	
	public void SetGiftDateForTheFirstTime()
	{
		// With a 5-minute cooldown the date is set 6 minutes back, so the first check sees 360 s ≥
		// 300 s and marks the gift ready.
		lastGiftRewardedDate = UnbiasedTime.Instance.Now().AddMinutes(-(cooldownBetweenGiftsInMinutes+1));

		SessionManager.GetInstance().SaveDateTimeWithId("lastGift",lastGiftRewardedDate);
	}
	
	void SetGiftReady()
	{
		getCurrentData().SetGiftReady();
		saveLocalData(false);
		
		if(OnGiftIsReady !=null)
		{
			OnGiftIsReady();
		}
	}
	
	void StartCooldown()
	{
		getCurrentData().StartCooldown();
		
		lastGiftRewardedDate = SessionManager.GetNow();
		
		SessionManager.GetInstance().SaveDateTimeWithId("lastGift",lastGiftRewardedDate);
		
		saveLocalData(false);
	}
	
	public bool IsManagerInitialized()
	{
		return isInitializationComplete;
	}
	
	public void UpdateGiftTime()
	{	
		// Once the gift is ready the cooldown flag is false, so nothing happens here until the
		// gift is collected.
		if(getCurrentData().IsCooldownActive)
		{
			// Readiness uses the synced session time, while the debug message below uses
			// SessionManager.GetNow.
			if( IsNextGiftReadyAtDate (Manager<SessionManager>.GetInstance().GetCurrentSyncedSessionTime()))
			{
				SetGiftReady();
			}else
			{
				if(_mustShowDebugInfo)
				{
					Debug.Log("Time To Next Wave[" + GetTimeToNextGift(SessionManager.GetNow()).TotalSeconds +"] seconds.");
				}
				
				// Raised every second while the cooldown runs, so listeners can refresh a
				// countdown.
				if(OnGiftCooldownChanged != null )
				{
					OnGiftCooldownChanged();
				}
			}
		}
	}
	
	public TimeSpan GetTimeToNextGift(DateTime now)
	{
		if(getCurrentData().IsCooldownActive)
		{
			if(_mustShowDebugInfo)
			{
				Debug.Log("Now["+ now + "] lastGift[" + lastGiftRewardedDate + "]");
			}
			
			// Last gift 10:00, cooldown 5, now 10:03 gives 2 minutes; once the due time is passed
			// the span is negative.
			TimeSpan timeToReachNow = lastGiftRewardedDate.AddMinutes(cooldownBetweenGiftsInMinutes) - now;
	
			return timeToReachNow;
		}else
		{
			// Outside a cooldown, returns a span whose length equals now's tick count.
			return new TimeSpan(now.Ticks);
		}
	}
	
	public bool IsNextGiftReadyAtDate(DateTime now)
	{
		if(getCurrentData().IsCooldownActive)
		{
			TimeSpan difference = now - lastGiftRewardedDate;
			
			// Last gift 10:00:00, now 10:04:59.9, cooldown 5: 299.9 < 300, so not ready yet.
			bool isGiftReady = difference.TotalSeconds >= cooldownBetweenGiftsInMinutes*60;
			
			if(_mustShowDebugInfo)
			{
				Debug.Log("GiftReady?[" + isGiftReady + "] Diff[" + difference.TotalSeconds + "] seconds. At Now[" + now + "] lastGift[" + lastGiftRewardedDate + "]");
			}
			
			return isGiftReady;
			
		}else
		{
			return false;
		}
	}
	
	public uint GetGiftsCollectedCounter()
	{
		return currentData.GetGiftsCollected();
	}
	
	public uint CollectGiftReward()
	{
		// When no gift is ready, state, date and counter stay unchanged, but giftReward is still
		// returned.
		if(currentData.IsGiftReady)
		{	
			// StartCooldown saves once, and the counter increment that follows is saved again
			// below.
			StartCooldown();
			
			currentData.AddGiftCollected();
			
			saveLocalData(false);
		}
		
		return giftReward;
	}
	
	
	
	public bool IsGiftReady()
	{
		return currentData.IsGiftReady;
	}
	
	public bool IsGiftCooldownActive()
	{
		return currentData.IsCooldownActive;
	}
	
	/// <summary>
	/// Called once per second by InvokeRepeating; each call reads the current status and updates
	/// the connection flags.
	/// </summary>
	private void TestConnection() 
	{
		if(_mustShowDebugInfo)
		{
			Debug.Log("InternetConnectivity Status[" + testStatus +"]\nTestMsg[" + testMessage + "]\nNatMsg[" + shouldEnableNatMessage + "]");
		}
		
		if(!isTestingConnectivity)
		{
			isTestingConnectivity = true;
		}
		
		bool continueProcessing = true;
		
		try 
		{
			// A thrown exception ends the test at once with no connection found.
			connectionTestResult = Network.TestConnection(forceConnectivityTesting);
		}
		catch(System.Exception e)
		{
			continueProcessing = false;
			
			internetConnectionFounded = false;
			
			doneTesting = true;
			
			if(_mustShowDebugInfo)
			{
				Debug.LogWarning("Error while testing internetConnectivity[" + e.Message + "]");
			}
		}
		
		if(continueProcessing)
		{
			switch (connectionTestResult)
			{
				case ConnectionTesterStatus.Error: 
					testMessage="Problem determining NAT capabilities"; 
					internetConnectionFounded = false;	
					doneTesting = true;
					break;
				
				// doneTesting stays false, so the next poll asks again.
				case ConnectionTesterStatus.Undetermined: 
					testMessage="Undetermined NAT capabilities"; 
					doneTesting = false;
					internetConnectionFounded = false;
					break;
				
				case ConnectionTesterStatus.PublicIPIsConnectable:
					testMessage="Directly connectable public IP address.";
					internetConnectionFounded = true;
					useNat = false;
					doneTesting = true;
					break;
				
				// On the first hit this switches to a NAT test and opens a 10-second window; a
				// later poll with the same result after the window ends the test with useNat set.
				// This branch leaves internetConnectionFounded unchanged.
				case ConnectionTesterStatus.PublicIPPortBlocked:
					testMessage="Non-connectable public IP address (port "+serverPort+" blocked), running a server is impossible.";
					useNat = false;
					if (!probingPublicIP)
					{
						try 
						{
							connectionTestResult = Network.TestConnectionNAT(forceConnectivityTesting);	
						}
						catch(System.Exception e)
						{
							continueProcessing = true;
							
							internetConnectionFounded = false;
							
							doneTesting = true;
							
							if(_mustShowDebugInfo)
							{
								Debug.LogWarning("Error while testing internetConnectivity[" + e.Message + "]");
							}
						}
						
						probingPublicIP = true;
						testStatus = "Testing if blocked public IP can be circumvented";
						timer = Time.time + 10;
					} 
					else if (Time.time > timer)
					{
						probingPublicIP = false; // Probe public IP is done
						useNat = true;
						doneTesting = true;
					}
					break;
				
				// Neither this case nor the default sets doneTesting, so polling continues.
				case ConnectionTesterStatus.PublicIPNoServerStarted:
					testMessage="Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.";
					internetConnectionFounded = false;
					break;
				
				case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
					testMessage="Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers. Running a server is ill advised as not everyone can connect.";
					useNat = true;
					internetConnectionFounded = true;
					doneTesting = true;
					break;
				
				case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
					testMessage="Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers. Running a server is ill advised as not everyone can connect.";
					internetConnectionFounded = true;
					useNat = true;
					doneTesting = true;
					break;
				
				case ConnectionTesterStatus.NATpunchthroughFullCone: 
				case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
					testMessage="NAT punchthrough capable. Can connect to all servers and receive connections from all clients. Enabling NAT punchthrough functionality.";
					useNat = true;
					internetConnectionFounded = true;	
					doneTesting = true;
					break;
					
				default: 
					testMessage="Error in test routine, got " + connectionTestResult;
					internetConnectionFounded = false;	
					break;
			}
			// Reached after any handled result, so only the first poll after a restart or resume
			// forces a new test.
			forceConnectivityTesting = false;
		}
		
		// The repeating invoke is not cancelled on success, so this block, and the event, run on
		// each later poll as well.
		if(doneTesting)
		{
			if (useNat)
				shouldEnableNatMessage="When starting a server the NAT punchthrough feature should be enabled (useNat parameter)";
			else
				shouldEnableNatMessage="NAT punchthrough not needed";
			
			testStatus = "Done testing";
			
			if(_mustShowDebugInfo)
			{
				Debug.Log("InternetConnectivity Founded[" + internetConnectionFounded +"]");
			}
			
			isTestingConnectivity = false;
			
			if(OnInternetAccessChecked != null)
			{
				OnInternetAccessChecked(internetConnectionFounded);	
			}

			// On failure, polling is rescheduled after the longer retry delay, with a fresh test
			// (a plain poll would re-read the cached failure).
			if(!internetConnectionFounded)
			{
				forceConnectivityTesting = true;
				RestartInternetSearch(secondstoTryInternetconnectionIfNotFounded);
			}
		}
	}

	/// <summary>
	/// Cancelling first keeps a single repeating schedule; doneTesting is not reset here.
	/// </summary>
	private void RestartInternetSearch(int secondsToWait)
	{
		if(needsInternetConnectionToGiveGift)
		{
			CancelInvoke("TestConnection");
			internetConnectionFounded = false;
			InvokeRepeating("TestConnection",secondsToWait, 1);
		}
	}

	void OnApplicationPause(bool isPausing)
	{
		#region notifications
		
		// On resume the connection is marked unknown and the next poll forces a new test; any
		// pending gift notification is cancelled while the app is open.
		if(!isPausing)
		{
			if(isInitializationComplete)
			{
				if(_mustShowDebugInfo)
				{
					Debug.LogWarning("Application Unpausing.");
				}
				
				if(needsInternetConnectionToGiveGift)
				{
					internetConnectionFounded = false;
					forceConnectivityTesting = true;
				}
				
				LocalNotificationManager.GetLocalNotificationsManager().cancelScheduledTypeOfNotifications(ERegisteredNotification.GIFT_READY);
			}
		}else
		{
			if(isInitializationComplete)
			{
				if(_mustShowDebugInfo)
				{
					Debug.LogWarning("Application Pausing.");
				}
				
				// A notification is scheduled only during a cooldown and when the player's
				// notifications setting is on, with the delay set to the seconds left until the
				// gift is due.
				if(currentData.IsCooldownActive && PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS))
				{
					double secondsToGiftReady = GetTimeToNextGift(SessionManager.GetNow()).TotalSeconds;
					
					LocalNotificationManager.GetLocalNotificationsManager().scheduleNotificationByName(ERegisteredNotification.GIFT_READY,secondsToGiftReady);
				}
			}
		}
		#endregion
	}

}
