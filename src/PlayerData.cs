using UnityEngine;
using System;

[Serializable]
public class PlayerData : Data.BasicData
{
	public uint currentGames;
	/// <summary>
	/// Starts at -1 both on construction and in fillDefaultData.
	/// </summary>
	public int currentLives = -1;
	public uint maxScore;
	public DateTime lastDate;

	public double minigameCooldownRemainingTime;

	public uint currency;
	
	public bool noAdsPurchased;
	
	public bool notificationsOfferedForTheFirstTime;
	
	public bool hasOpenIAPStore;
	
	public bool infiniteLives;
	public uint infiniteLivesDuration;
	
	public PlayerData()
	{
		
	}
	
	/// <summary>
	/// Resets every gameplay field. The date comes from UnbiasedTime rather than the system clock,
	/// and the starting currency comes from the data manager's configured value.
	/// </summary>
	public void fillDefaultData()
	{
		currentGames = 0;
		currentLives = -1;
		maxScore = 0;
		lastDate = UnbiasedTime.Instance.Now();
		minigameCooldownRemainingTime = 0;
		currency = DataManager.GetDataManager().startingCurrency;
		noAdsPurchased = false;
		notificationsOfferedForTheFirstTime = false;
		hasOpenIAPStore = false;
		infiniteLives = false;
		infiniteLivesDuration = 0;
	}
	
	/// <summary>
	/// Casts the remote to PlayerData, so any other BasicData subtype throws InvalidCastException.
	/// id and isDirty are not copied, and the base call copies the version only when ignoreVersion
	/// is set.
	/// </summary>
	public override void updateFrom( Data.BasicData readOnlyRemote, bool ignoreVersion = false )
	{

		PlayerData tempData = (PlayerData)readOnlyRemote;
		currentGames = tempData.currentGames;
		currentLives = tempData.currentLives;
		maxScore = tempData.maxScore;
		lastDate = tempData.lastDate;
		minigameCooldownRemainingTime = tempData.minigameCooldownRemainingTime;
		currency = tempData.currency;
		noAdsPurchased = tempData.noAdsPurchased;
		notificationsOfferedForTheFirstTime = tempData.notificationsOfferedForTheFirstTime;
		hasOpenIAPStore = tempData.hasOpenIAPStore;
		
		infiniteLives = tempData.infiniteLives;
		infiniteLivesDuration = tempData.infiniteLivesDuration;
		
		base.updateFrom( readOnlyRemote, ignoreVersion );
	}
	
}
