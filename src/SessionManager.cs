using System;
using UnityEngine;

/// <summary>
/// Session and clock: counts the program starts, keeps named dates in PlayerPrefs, and raises
/// OnSessionValidated once the session has started (and again when the app comes back from the
/// background). The time comes from UnbiasedTime.
/// </summary>
public class SessionManager : Manager<SessionManager>
{
	public delegate void SessionValidated();
	private static SessionValidated _onSessionValidated;

	/// <summary>
	/// A handler added after the session was validated is called at once, so a late subscriber
	/// still sees it.
	/// </summary>
	public static event SessionValidated OnSessionValidated
	{
		add
		{
			_onSessionValidated += value;
			if (value != null && _cachedInstance != null && _cachedInstance.sessionValidated)
			{
				value();
			}
		}
		remove
		{
			_onSessionValidated -= value;
		}
	}

	public string sessionNumberKey = "SessionNumber";
	public string datesKeyPrefix = "Date_";

	private int sessionNumber = 0;
	private bool sessionValidated = false;
	// The synced clock: the time read when the session was validated, moved on by the real time run since.
	private DateTime syncedTimeAtValidation;
	private float realtimeAtValidation;

	public static DateTime GetNow()
	{
		return UnbiasedTime.Instance.Now();
	}

	public override void StartManager()
	{
		if (alreadystarted)
		{
			return;
		}
		base.StartManager();

		sessionNumber = PlayerPrefs.GetInt(sessionNumberKey, 0) + 1;
		PlayerPrefs.SetInt(sessionNumberKey, sessionNumber);
		PlayerPrefs.Save();
		if (_mustShowDebugInfo)
		{
			Debug.Log("Session number [" + sessionNumber + "] started at [" + GetNow() + "]");
		}
		ValidateSession();
	}

	private void ValidateSession()
	{
		syncedTimeAtValidation = GetNow();
		realtimeAtValidation = Time.realtimeSinceStartup;
		sessionValidated = true;
		if (_onSessionValidated != null)
		{
			_onSessionValidated();
		}
	}

	void OnApplicationPause(bool isPausing)
	{
		// Back from the background the clock is read again and the session validated anew.
		if (!isPausing && sessionValidated)
		{
			ValidateSession();
		}
	}

	public int GetSessionNumber()
	{
		return sessionNumber;
	}

	public DateTime GetCurrentSyncedSessionTime()
	{
		if (!sessionValidated)
		{
			return GetNow();
		}
		return syncedTimeAtValidation.AddSeconds(Time.realtimeSinceStartup - realtimeAtValidation);
	}

	/// <summary>
	/// The date saved under id; an id never saved gives the current time (GetNow(), or the synced
	/// time when synced is set).
	/// </summary>
	public DateTime LoadDateWithId(string id, bool synced)
	{
		string stored = PlayerPrefs.GetString(datesKeyPrefix + id, string.Empty);
		long binary;
		if (!string.IsNullOrEmpty(stored) && long.TryParse(stored, out binary))
		{
			return DateTime.FromBinary(binary);
		}
		return synced ? GetCurrentSyncedSessionTime() : GetNow();
	}

	/// <summary>
	/// Saves the current time under id (the synced time when synced is set).
	/// </summary>
	public void SaveDateWithId(string id, bool synced)
	{
		SaveDateTimeWithId(id, synced ? GetCurrentSyncedSessionTime() : GetNow());
	}

	public void SaveDateTimeWithId(string id, DateTime date)
	{
		PlayerPrefs.SetString(datesKeyPrefix + id, date.ToBinary().ToString());
		PlayerPrefs.Save();
		if (_mustShowDebugInfo)
		{
			Debug.Log("Date [" + id + "] saved as [" + date + "]");
		}
	}
}
