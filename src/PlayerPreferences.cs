using UnityEngine;

/// <summary>
/// The player's settings, each on or off, kept in PlayerPrefs; all are on at first. A change
/// toggles the setting; music and effects changes are passed on to the AudioManager.
/// </summary>
public class PlayerPreferences : Manager<PlayerPreferences>
{
	public enum SETTINGS_TYPE
	{
		MUSIC = 0,
		SFX = 1,
		NOTIFICATIONS = 2,
		TUTORIAL = 3
	}

	private const string settingsKeyPrefix = "Setting_";

	public static bool GetSettingStatus(SETTINGS_TYPE type)
	{
		return PlayerPrefs.GetInt(settingsKeyPrefix + type.ToString(), 1) == 1;
	}

	public static void ChangeSettingStatus(SETTINGS_TYPE type)
	{
		bool enabled = !GetSettingStatus(type);
		PlayerPrefs.SetInt(settingsKeyPrefix + type.ToString(), enabled ? 1 : 0);
		PlayerPrefs.Save();

		AudioManager audioManager = Manager<AudioManager>.GetInstance();
		if (audioManager != null)
		{
			if (type == SETTINGS_TYPE.MUSIC)
			{
				audioManager.SwitchCategory(AudioManager.musicCategory, enabled);
			}
			else if (type == SETTINGS_TYPE.SFX)
			{
				audioManager.SwitchCategory(AudioManager.sfxCategory, enabled);
			}
		}
		if (_cachedInstance != null && _cachedInstance._mustShowDebugInfo)
		{
			Debug.Log("Setting [" + type + "] is now [" + (enabled ? "on" : "off") + "]");
		}
	}

	public bool GetSettingOfTypeStatus(SETTINGS_TYPE type)
	{
		return GetSettingStatus(type);
	}

	public void ChangeSetting(SETTINGS_TYPE type)
	{
		ChangeSettingStatus(type);
	}
}
