/*
 * Serializable gift state saved by the local data manager: a cooldown flag and a ready flag,
 * always set to opposite values by SetGiftReady and StartCooldown, plus a count of collected
 * gifts.
 */
using System;
using UnityEngine;


[Serializable]
public class GiftData : Data.BasicData 
{
	[SerializeField]
	private bool isGiftCooldownActive;
	
	[SerializeField]
	private bool isGiftReady;
	
	[SerializeField]
	private uint giftsCollected;
	
	public GiftData()
	{}
	
	public void fillDefaultData()
	{
		// Also seeds the manager's stored last-gift date in the past, so the first cooldown check
		// finds the gift already due.
		GiftManager.GetGiftManager().SetGiftDateForTheFirstTime();
		
		isGiftCooldownActive = true;
		
		isGiftReady = false;
		
		giftsCollected = 0;
	}
	
	public override void updateFrom (Data.BasicData readOnlyRemote, bool ignoreVersion = false)
	{
		base.updateFrom (readOnlyRemote,ignoreVersion);
	}
	
	public bool IsCooldownActive
	{
		get
		{
			return isGiftCooldownActive;
		}
	}
	
	public bool IsGiftReady
	{
		get
		{
			return isGiftReady;
		}
	}
	
	public void SetGiftReady()
	{
		isGiftReady = true;
		
		isGiftCooldownActive = false;
	}
	
	public void StartCooldown()
	{
		isGiftReady = false;
		
		isGiftCooldownActive = true;
	}
	
	public uint GetGiftsCollected()
	{
		return giftsCollected;
	}
	
	public void AddGiftCollected()
	{
		// Incremented only through GiftManager.CollectGiftReward while a gift is ready.
		giftsCollected++;
	}
}
