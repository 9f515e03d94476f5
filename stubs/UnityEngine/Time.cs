// Stand-in for Unity's Time: game time advanced by the frames the host runs (UnityEngine)
namespace UnityEngine
{
	public static class Time
	{
		public static float time
		{
			get { return (float)Engine._time; }
		}

		public static float deltaTime
		{
			get { return Engine._deltaTime; }
		}

		public static float unscaledTime
		{
			get { return (float)Engine._unscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return Engine._unscaledDeltaTime; }
		}

		public static float timeScale
		{
			get { return Engine._timeScale; }
			set { Engine._timeScale = value < 0f ? 0f : value; }
		}

		public static int frameCount
		{
			get { return Engine._frameCount; }
		}

		// the host's clock: frames run, not the wall clock
		public static float realtimeSinceStartup
		{
			get { return (float)Engine._unscaledTime; }
		}
	}
}
