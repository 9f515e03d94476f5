using UnityEngine;
using Data;
using System;

/// <summary>
/// Runs in the Unity editor as well as in play mode, so the manager can act without entering play
/// mode.
/// </summary>
[ExecuteInEditMode]
public class DataManager : LocalDataManager <PlayerData>
{
	#region DELEGATES
	/// <summary>
	/// Static events are raised only after the matching value has been written and saved, so
	/// subscribers need no manager reference and read already-stored data.
	/// </summary>
	public delegate void MaxScoreChanged (uint newMaxScore);
	public static MaxScoreChanged OnMaxScoreChanged;
	public delegate void CurrencyChanged (uint newCurrency);
	public static CurrencyChanged OnCurrencyChanged;
	public delegate void MinigameReady ();
	public static MinigameReady OnMinigameReady;
	#endregion

	#region PARAMETERS
	/// <summary>
	/// Inspector-editable settings; none of them is read by this class itself.
	/// </summary>
	public string softCurrencyId = "SOFT_CURRENCY";
    public string noAdsId = "NO_ADS";
    public uint startingCurrency = 2000;

	#endregion

	public override void StartManager()
	{
		// Returning early keeps a second call from running the base start-up again.
		if (alreadystarted)
			return;
       
		base.StartManager();
	}

	#region IMPLEMENTATION

	/// <summary>
	/// Default values come from PlayerData itself; the manager only forwards the call to the
	/// current record.
	/// </summary>
	protected override void fillDefaultData()
	{
		getCurrentData().fillDefaultData();
	}

    #endregion

    #region GET/SET
    /// <summary>
    /// Access point that casts the shared instance held by the base class to this type.
    /// </summary>
    public static DataManager GetDataManager()
	{
		return GetCastedInstance<DataManager>();
	}

	public PlayerData GetCurrentPlayerData()
	{
		return getCurrentData();
	}

	public uint GetMaxScore()
	{
		return getCurrentData().maxScore;
	}

	public double GetCurrentCooldown()
	{
		return getCurrentData().minigameCooldownRemainingTime;
	}

    public uint GetCurrentCurrency()
    {
        return getCurrentData().currency;
    }

    public bool GetIAPStoreOpenedBefore ()
    {
        return getCurrentData ().hasOpenIAPStore;
    }

    /// <summary>
    /// Saves only on the call that flips the flag; later calls change nothing and write nothing.
    /// </summary>
    public void SetIAPOpened ()
    {
        if (!getCurrentData ().hasOpenIAPStore)
        {
            getCurrentData ().hasOpenIAPStore = true;

            saveLocalData (false);
        }
    }

	/// <summary>
	/// With infinite lives the stored count is ignored and 1 is reported, so the result is positive
	/// whatever currentLives holds.
	/// </summary>
	public int GetCurrentLives()
	{
		if (getCurrentData().infiniteLives)
			return 1;
		else
			return getCurrentData().currentLives;
	}

	public void SetLives(int newLives)
	{
		getCurrentData().currentLives = newLives;

		saveLocalData(false);
	}

	public void AddLives(int livesToAdd)
	{
		getCurrentData().currentLives += livesToAdd;

		saveLocalData(false);
	}

	public void RemoveLives(int livesToRemove)
	{
		getCurrentData().currentLives -= livesToRemove;

		saveLocalData(false);
	}

	/// <summary>
	/// Returns true only when a new record is stored; an equal score, e.g. 500 against a max of
	/// 500, saves nothing and raises no event.
	/// </summary>
	public bool UpdateScore (uint newScore)
	{
		if (_mustShowDebugInfo)
		{
			Debug.Log ("Updating NewScore[" + newScore + "] HighScore[" + getCurrentData ().maxScore + "]");
		}

		bool changed = false;
		//Update player data only if passed value is higher
		if (newScore > getCurrentData ().maxScore)
		{
			getCurrentData ().maxScore = newScore;

			saveLocalData (false);

			if (OnMaxScoreChanged != null)
				OnMaxScoreChanged (newScore);

			changed = true;
		}

		return changed;
	}

	public void AddGamePlayed ()
	{
		currentData.currentGames++;
		saveLocalData (false);
	}

	public uint GetGamesPlayed ()
	{
		return currentData.currentGames;
	}

    /// <summary>
    /// Overwrites the balance outright, unlike AddCurrency and RemoveCurrency, which adjust it; all
    /// three save first and then notify with the resulting balance.
    /// </summary>
    public void UpdateCurrency (uint newCurrency)
    {
		if (_mustShowDebugInfo)
		{
			Debug.Log ("Updating Currency[" + newCurrency + "]");
		}

        getCurrentData().currency = newCurrency;
        saveLocalData(false);

        if (OnCurrencyChanged != null)
            OnCurrencyChanged (newCurrency);
    }

    public bool IsNoAdsPurchased ()
    {
		return getCurrentData().noAdsPurchased;
    }

    /// <summary>
    /// Unlike SetIAPOpened, this sets the flag and saves on every call, even if it is already true.
    /// </summary>
    public void SetNoAdsAsPurchased ()
    {
		if (_mustShowDebugInfo)
		{
			Debug.Log ("Setting No ADS");
		}

		getCurrentData().noAdsPurchased = true;
        saveLocalData(false);
    }

    public bool IsNotificationsOfferedForTheFirstTime()
    {
        return getCurrentData().notificationsOfferedForTheFirstTime;
    }

    public void SetNotificationsOfferedForTheFirstTime()
    {
        if (_mustShowDebugInfo)
        {
            Debug.Log("Setting NotificationsOfferedForTheFirstTime");
        }

        getCurrentData().notificationsOfferedForTheFirstTime = true;
        saveLocalData(false);
    }

    public void AddCurrency (uint currencyToAdd)
    {
		if (_mustShowDebugInfo)
		{
			Debug.Log ("Adding Currency[" + currencyToAdd + "]");
		}

		getCurrentData().currency += currencyToAdd;
		saveLocalData (false);

		if (OnCurrencyChanged != null)
			OnCurrencyChanged (getCurrentData ().currency);
	}

	public void RemoveCurrency (uint currencyToRemove)
	{
		if (_mustShowDebugInfo)
		{
			Debug.Log ("Removing Currency[" + currencyToRemove + "]");
		}

		getCurrentData().currency -= currencyToRemove;
		saveLocalData (false);

		if (OnCurrencyChanged != null)
			OnCurrencyChanged (getCurrentData ().currency);
	}

	public void UpdateMinigameCooldown (double newMinigameCooldownRemainingTime)
	{
		getCurrentData().minigameCooldownRemainingTime = newMinigameCooldownRemainingTime;
		saveLocalData (false);
	}

	/// <summary>
	/// Subtracts elapsed time and clamps at zero; e.g. 5 remaining minus 8 passed gives -3, stored
	/// as 0, and OnMinigameReady fires. Because 0 minus any positive time goes negative again, the
	/// event fires on every such later call too.
	/// </summary>
	public void UpdateMinigameCooldownBy (double passedTime)
	{
		getCurrentData().minigameCooldownRemainingTime -= passedTime;

		if (getCurrentData().minigameCooldownRemainingTime < 0)
		{
			getCurrentData().minigameCooldownRemainingTime = 0;

			if (OnMinigameReady != null)
				OnMinigameReady ();
		}

		saveLocalData (false);
	}

	/// <summary>
	/// Stores local wall-clock time from DateTime.Now, not UTC.
	/// </summary>
	public void UpdateLastDate()
	{
		getCurrentData().lastDate = DateTime.Now;
		saveLocalData(false);
	}

    #endregion
}
