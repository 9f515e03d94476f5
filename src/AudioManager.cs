/*
 * Plays sounds by id through a pool of AudioObject children of the manager, checking each sound's
 * category and raising start and stop callbacks kept per id. StartManager must run first: it reads
 * the MUSIC and SFX states from PlayerPreferences and registers the inspector items, so Play knows
 * none of those ids until then. Play looks up the registered item and reuses the object of a
 * looping sound that is already playing. Otherwise it takes the first idle pooled object, creating
 * a new one when all are busy. Update polls the pool every frame. It drops destroyed objects and
 * ends finished ones, which returns them under the manager and raises the stop callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the registered sounds by id. Each sound belongs to a category ("MUSIC" or "SFX") that
/// follows the player's preferences; a category switched off stops its sounds and plays none.
/// Listeners can be told when a sound starts and when it stops.
/// </summary>
public class AudioManager : Manager<AudioManager>
{
	public const string musicCategory = "MUSIC";
	public const string sfxCategory = "SFX";

	// The sounds known from the start (the jingle, the menu music, the buttons...).
	public AudioItem[] audioItems;

	/// <summary>
	/// Keyed by item id; registering an id again replaces the earlier item.
	/// </summary>
	private Dictionary<string, AudioItem> registeredItems = new Dictionary<string, AudioItem>();
	private Dictionary<string, bool> categoriesEnabled = new Dictionary<string, bool>();
	/// <summary>
	/// The pool of players, all created by GetFreeAudioObject; it only grows, except that Update
	/// drops entries whose GameObject was destroyed.
	/// </summary>
	private List<AudioObject> audioObjects = new List<AudioObject>();
	/// <summary>
	/// One combined delegate per audio id; an id whose listeners were all removed keeps a null
	/// entry, which RaiseCallbacks skips.
	/// </summary>
	private Dictionary<string, Action<string>> itemStartCallbacks = new Dictionary<string, Action<string>>();
	private Dictionary<string, Action<string>> itemStoppedCallbacks = new Dictionary<string, Action<string>>();

	public override void StartManager()
	{
		if (alreadystarted)
		{
			return;
		}
		base.StartManager();

		// Category states come from PlayerPreferences only here; later changes go through
		// SwitchCategory.
		categoriesEnabled[musicCategory] = PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.MUSIC);
		categoriesEnabled[sfxCategory] = PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.SFX);
		if (audioItems != null)
		{
			for (int i = 0; i < audioItems.Length; i++)
			{
				RegisterItem(audioItems[i]);
			}
		}
	}

	public void RegisterItem(AudioItem item)
	{
		// Items with no id are dropped silently, since Play can only find sounds by id.
		if (item == null || string.IsNullOrEmpty(item.id))
		{
			return;
		}
		registeredItems[item.id] = item;
		if (_mustShowDebugInfo)
		{
			Debug.Log("AudioManager: registered [" + item.id + "] in [" + item.category + "]");
		}
	}

	public static void PlayAudioWithId(string audioId, Transform parent = null, Vector3 position = default(Vector3))
	{
		AudioManager audioManager = Manager<AudioManager>.GetInstance();
		if (audioManager == null)
		{
			return;
		}
		// Play gives null for an unknown id or a disabled category; a looping sound already
		// playing comes back as it is and is then moved under the new parent.
		AudioObject audioObject = audioManager.Play(audioId);
		if (audioObject != null && parent != null)
		{
			audioObject.transform.SetParent(parent);
			audioObject.transform.position = position;
		}
	}

	/// <summary>
	/// Plays the sound with audioId and gives its AudioObject; null when the id is not registered
	/// or its category is off. A looping sound already playing goes on and is given back.
	/// </summary>
	public AudioObject Play(string audioId)
	{
		AudioItem item;
		if (audioId == null || !registeredItems.TryGetValue(audioId, out item))
		{
			if (_mustShowDebugInfo)
			{
				Debug.LogWarning("AudioManager: no sound registered with id [" + audioId + "]");
			}
			return null;
		}
		if (!IsCategoryEnabled(item.category))
		{
			return null;
		}

		AudioObject audioObject = null;
		for (int i = 0; i < audioObjects.Count; i++)
		{
			// Only looping items are reused: a second Play of a playing loop returns its object
			// and raises no start callback, while a one-shot item plays again on another object,
			// overlapping the first.
			if (audioObjects[i] != null && audioObjects[i].IsPlaying() && item.loop && audioObjects[i].currentItem == item)
			{
				return audioObjects[i];
			}
		}
		audioObject = GetFreeAudioObject();
		audioObject.Play(item);
		if (_mustShowDebugInfo)
		{
			Debug.Log("AudioManager: playing [" + audioId + "]");
		}
		// Start callbacks run after the sound has started, with the id that was asked for.
		RaiseCallbacks(itemStartCallbacks, audioId);
		return audioObject;
	}

	public void SwitchCategory(string category, bool enable)
	{
		// Enabling only allows later Play calls; nothing stopped earlier is resumed.
		categoriesEnabled[category] = enable;
		if (!enable)
		{
			for (int i = 0; i < audioObjects.Count; i++)
			{
				// Each stopped sound raises its stop callbacks at once, through EndAudioObject.
				if (audioObjects[i] != null && audioObjects[i].IsPlaying() && audioObjects[i].currentItem.category == category)
				{
					StopAudioObject(audioObjects[i]);
				}
			}
		}
	}

	public bool IsCategoryEnabled(string category)
	{
		bool enabled;
		if (category != null && categoriesEnabled.TryGetValue(category, out enabled))
		{
			return enabled;
		}
		// A category never set, or null, counts as enabled, so items with any other category
		// always play.
		return true;
	}

	public void RegisterToItemStart(string audioId, Action<string> callback)
	{
		AddCallback(itemStartCallbacks, audioId, callback);
	}

	public void UnregisterToItemStart(string audioId, Action<string> callback)
	{
		RemoveCallback(itemStartCallbacks, audioId, callback);
	}

	public void RegisterToItemStopped(string audioId, Action<string> callback)
	{
		AddCallback(itemStoppedCallbacks, audioId, callback);
	}

	public void UnregisterToItemStopped(string audioId, Action<string> callback)
	{
		RemoveCallback(itemStoppedCallbacks, audioId, callback);
	}

	void Update()
	{
		// Runs backwards so RemoveAt does not skip the entry after a removed one; the null test is
		// Unity's check for destroyed objects.
		for (int i = audioObjects.Count - 1; i >= 0; i--)
		{
			// An object played under a parent that was destroyed is gone with it.
			if (audioObjects[i] == null)
			{
				audioObjects.RemoveAt(i);
			}
			else if (audioObjects[i].CheckEnded())
			{
				EndAudioObject(audioObjects[i]);
			}
		}
	}

	private void StopAudioObject(AudioObject audioObject)
	{
		audioObject.Stop();
		EndAudioObject(audioObject);
	}

	private void EndAudioObject(AudioObject audioObject)
	{
		string audioId = audioObject.currentItem.id;
		// Bringing the object back under the manager keeps it for reuse if the parent it was
		// played under is later destroyed.
		if (audioObject.transform.parent != transform)
		{
			audioObject.transform.SetParent(transform);
		}
		RaiseCallbacks(itemStoppedCallbacks, audioId);
	}

	private AudioObject GetFreeAudioObject()
	{
		for (int i = 0; i < audioObjects.Count; i++)
		{
			if (audioObjects[i] != null && !audioObjects[i].IsPlaying())
			{
				return audioObjects[i];
			}
		}
		// New objects are children of the manager, so the pool is destroyed with it.
		GameObject holder = new GameObject("AudioObject");
		holder.transform.SetParent(transform);
		holder.AddComponent<AudioSource>();
		AudioObject audioObject = holder.AddComponent<AudioObject>();
		audioObjects.Add(audioObject);
		return audioObject;
	}

	private void AddCallback(Dictionary<string, Action<string>> callbacks, string audioId, Action<string> callback)
	{
		Action<string> current;
		callbacks.TryGetValue(audioId, out current);
		// A missing entry gives null, and null plus the callback is just the callback; adding the
		// same callback twice makes it run twice.
		callbacks[audioId] = current + callback;
	}

	private void RemoveCallback(Dictionary<string, Action<string>> callbacks, string audioId, Action<string> callback)
	{
		Action<string> current;
		if (callbacks.TryGetValue(audioId, out current))
		{
			// Removes one occurrence of the callback; removing the last one leaves null.
			callbacks[audioId] = current - callback;
		}
	}

	private void RaiseCallbacks(Dictionary<string, Action<string>> callbacks, string audioId)
	{
		Action<string> current;
		if (callbacks.TryGetValue(audioId, out current) && current != null)
		{
			current(audioId);
		}
	}
}
