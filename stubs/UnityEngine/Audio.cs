// Stand-in for Unity's audio components (AudioSource, AudioListener): no sound; a source plays its clip for the clip's length of game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip _clip;
		bool _loop;
		float _volume = 1f;
		bool _mute;
		bool _playOnAwake = true;
		[NonSerialized] bool _playing;
		[NonSerialized] bool _paused;
		[NonSerialized] float _time;
		[NonSerialized] float _delay;
		[NonSerialized] List<float> _oneShots = new List<float>();
		[NonSerialized] bool _subscribed;

		public AudioClip clip
		{
			get { return _clip; }
			set { _clip = value; }
		}

		public bool loop
		{
			get { return _loop; }
			set { _loop = value; }
		}

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}

		public bool mute
		{
			get { return _mute; }
			set { _mute = value; }
		}

		public bool playOnAwake
		{
			get { return _playOnAwake; }
			set { _playOnAwake = value; }
		}

		public bool isPlaying
		{
			get { return (_playing && !_paused) || _oneShots.Count > 0; }
		}

		// The playing position in the clip, in seconds.
		public float time
		{
			get { return _playing ? _time : 0f; }
			set { _time = _clip != null ? Math.Max(0f, Math.Min(value, _clip.length)) : 0f; }
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			// Unity also refuses a disabled source but logs a warning; this stub returns silently.
			if (_clip == null || !isActiveAndEnabled)
			{
				return;
			}
			_playing = true;
			_paused = false;
			_time = 0f;
			_delay = Math.Max(0f, delay);
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			// volumeScale is ignored in this stub; a one-shot only keeps isPlaying true for the
			// clip's length.
			if (clip != null && isActiveAndEnabled)
			{
				_oneShots.Add(clip.length);
			}
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_time = 0f;
			_oneShots.Clear();
		}

		public void Pause()
		{
			if (_playing)
			{
				_paused = true;
			}
		}

		public void UnPause()
		{
			_paused = false;
		}

		// As Unity: a source plays on enable when playOnAwake is set, and stops when disabled.
		void OnEnable()
		{
			if (!_subscribed)
			{
				_subscribed = true;
				EngineHost.OnFrame += Tick;
			}
			if (_playOnAwake)
			{
				Play();
			}
		}

		void OnDisable()
		{
			Stop();
			_subscribed = false;
			EngineHost.OnFrame -= Tick;
		}

		void Tick(float deltaTime)
		{
			if (this == null || !isActiveAndEnabled)
			{
				OnDisable();
				return;
			}
			for (int i = _oneShots.Count - 1; i >= 0; i--)
			{
				_oneShots[i] -= deltaTime;
				if (_oneShots[i] <= 0f)
				{
					_oneShots.RemoveAt(i);
				}
			}
			if (!_playing || _paused)
			{
				return;
			}
			if (_delay > 0f)
			{
				_delay -= deltaTime;
				if (_delay > 0f)
				{
					return;
				}
				deltaTime = -_delay;
				_delay = 0f;
			}
			_time += deltaTime;
			float length = _clip != null ? _clip.length : 0f;
			if (_time >= length)
			{
				if (_loop && length > 0f)
				{
					_time %= length;
				}
				else
				{
					_playing = false;
					_time = 0f;
				}
			}
		}
	}
}
