using UnityEngine;

/// <summary>
/// One playing sound: the AudioSource that plays the clip picked from an AudioItem. The
/// AudioManager keeps these and reuses them once their sound is over.
/// </summary>
public class AudioObject : MonoBehaviour
{
	public AudioItem currentItem;
	public AudioSubItem currentClip;

	private AudioSource source;
	private bool playing = false;

	public bool IsPlaying()
	{
		return playing;
	}

	public void Play(AudioItem item)
	{
		if (source == null)
		{
			source = GetComponent<AudioSource>();
			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
			}
		}
		currentItem = item;
		currentClip = item.PickSubItem();
		source.clip = currentClip != null ? currentClip.clip : null;
		source.loop = item.loop;
		source.Play();
		playing = true;
	}

	public void Stop()
	{
		if (source != null)
		{
			source.Stop();
		}
		playing = false;
	}

	/// <summary>
	/// Called each frame by the AudioManager: true when the sound has just ended (a looping one
	/// goes on until stopped).
	/// </summary>
	public bool CheckEnded()
	{
		if (!playing || source.isPlaying)
		{
			return false;
		}
		playing = false;
		return true;
	}
}
