// Stand-in for Unity's ParticleSystem: no particles are drawn; it keeps whether it is playing (Play/Stop/Pause).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool _playing;
		bool _paused;

		public bool isPlaying
		{
			get { return _playing && !_paused; }
		}

		public bool isPaused
		{
			get { return _paused; }
		}

		public bool isStopped
		{
			get { return !_playing && !_paused; }
		}

		public void Play()
		{
			Play(true);
		}

		// withChildren: the child systems play too, as in Unity.
		public void Play(bool withChildren)
		{
			_playing = true;
			_paused = false;
			ForChildren(withChildren, 0);
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			_playing = false;
			_paused = false;
			ForChildren(withChildren, 1);
		}

		public void Pause()
		{
			if (_playing)
			{
				_paused = true;
			}
		}

		// No particles are simulated, so there are none to clear.
		public void Clear()
		{
		}

		void ForChildren(bool withChildren, int action)
		{
			if (!withChildren)
			{
				return;
			}
			ParticleSystem[] systems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < systems.Length; i++)
			{
				if (systems[i] != this)
				{
					if (action == 0)
					{
						systems[i].Play(false);
					}
					else
					{
						systems[i].Stop(false);
					}
				}
			}
		}
	}
}
