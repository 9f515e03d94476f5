/*
 * Holds one resource's unlocked and equipped flags and persists them in PlayerPrefs as 1/0 ints
 * under keys built from resourceId, so each setter saves immediately.
 */
using UnityEngine;


using System;

[System.Serializable]
public class DynamicResource
{
	public	string	resourceId;	
	public	string	textureName;
	public	string	textAssetName;
	public	string	spriteName;

	public	string	specialId;

	public	bool	allowMultiple;

	public	bool	isActive;
	public	bool	isUnlocked;

	public void Load()
	{
		// The current field value is the default when no key is stored yet, so a serialized true
		// stays true on first run.
		isUnlocked	= PlayerPrefs.GetInt(resourceId+"_Obtained", isUnlocked? 1 : 0) == 1;
		isActive	= PlayerPrefs.GetInt(resourceId+"_Equipped", isActive? 1 : 0)== 1;
	}

	public void Save()
	{
		PlayerPrefs.SetInt(resourceId+"_Obtained", isUnlocked ? 1 : 0);
		PlayerPrefs.SetInt(resourceId+"_Equipped", isActive ? 1 : 0);
	}

	public void Unlock()
	{
		isUnlocked = true;

		Save();
	}

	public void SetActive()
	{
		if(isUnlocked)
		{
			isActive = true;	Save();
		}
	}

	public void SetUnactive()
	{
		isActive = false;	Save();
	}
}
