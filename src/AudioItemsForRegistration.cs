using UnityEngine;

/// <summary>
/// A set of sounds handed to the AudioManager when RegisterToAudioManager is called (GameManager
/// does it for the gameplay sounds).
/// </summary>
public class AudioItemsForRegistration : MonoBehaviour
{
	public AudioItem[] audioItems;

	public void RegisterToAudioManager()
	{
		AudioManager audioManager = Manager<AudioManager>.GetInstance();
		if (audioManager == null)
		{
			Debug.LogWarning("AudioItemsForRegistration [" + name + "]: no AudioManager to register to.");
			return;
		}
		if (audioItems != null)
		{
			for (int i = 0; i < audioItems.Length; i++)
			{
				audioManager.RegisterItem(audioItems[i]);
			}
		}
	}
}
