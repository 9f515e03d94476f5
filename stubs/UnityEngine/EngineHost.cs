// Stand-in for the Unity player itself: the host's handle on the engine (not a Unity type)
//
// How the engine stand-in runs (for the other stand-ins and the host):
// - Engine messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnGUI) are
//   found by name via reflection on ANY Component subclass, any visibility, walking base classes (not on Object/
//   Component/Behaviour/MonoBehaviour themselves). So an engine component (Animator, AudioSource : Behaviour) gets a
//   per-frame tick by declaring a private `void Update()`; it runs while the component is enabled on an active object,
//   after its Start. Alternatively subscribe to EngineHost.OnFrame (raised each frame after all Updates, with
//   Time.deltaTime), e.g. from OnEnable, unsubscribing in OnDisable.
// - The first LoadScene since start/Reset sends OnApplicationPause(false) after Awake/OnEnable, as Unity on start.
// - Frame order: Start (pending), Update, OnFrame, coroutines, Invoke, LateUpdate, WaitForEndOfFrame coroutines,
//   destroys, pending scene loads.
// - Instantiate copies the fields of engine types (namespace UnityEngine*) except [NonSerialized] ones (mark runtime
//   state such as a "subscribed to OnFrame" flag [NonSerialized]): lists, arrays and [Serializable] values deep,
//   UnityEvent listeners re-pointed at the clones, other references shared; fields of project types as Unity's
//   serializer: public or [SerializeField], of serializable types. Fields not copied keep what the constructor gives.
// - Objects are built with messages deferred inside Build/LoadScene (fields set before Awake). Prefab contents: build
//   them inside EngineHost.Build, or parent the new child under the prefab before adding components.
// - EngineHost.Reset also calls every `static void ResetState()` (any visibility, no parameters) declared by a class
//   in a UnityEngine* namespace of this assembly: stand-ins with static state (Screen, Network ...) reset there.
// - DeviceNow (what UnbiasedTime reads) starts at the real clock plus the lead over it saved at the last
//   SetApplicationPause(true) in persistentDataPath, and advances with the frames run.
// - Debug output goes to Console.Error (stdout stays for the host's own output) and to Application.logMessageReceived.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static event Action<float> OnFrame;

		public static void RegisterScene(string name, Action build)
		{
			Engine._scenes[name] = build;
		}

		public static void LoadScene(string name)
		{
			Engine.LoadSceneNow(name);
		}

		public static void Build(Action build)
		{
			Engine.Build(build);
		}

		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, true);
		}

		public static void RunFrame(float deltaTime)
		{
			Engine.RunFrame(deltaTime);
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Round(seconds * 30.0);
			if (frames == 0 && seconds > 0f)
			{
				frames = 1;
			}
			for (int i = 0; i < frames; i++)
			{
				Engine.RunFrame(1f / 30f);
			}
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		public static Vector3 MousePosition
		{
			get { return Input._mousePosition; }
			set { Input._mousePosition = value; }
		}

		public static int TouchCount
		{
			get { return Input._touchCount; }
			set { Input._touchCount = value; }
		}

		public static void SetApplicationPause(bool paused)
		{
			if (paused)
			{
				Engine.SaveDeviceClock();
			}
			Engine.SendToLive("OnApplicationPause", paused, true);
		}

		public static void RunGUI()
		{
			Engine.SendToLive("OnGUI", null, false);
		}

		public static List<GameObject> GetRootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			for (int i = 0; i < Engine._roots.Count; i++)
			{
				if (!Engine._roots[i]._destroyed)
				{
					roots.Add(Engine._roots[i]._gameObject);
				}
			}
			return roots;
		}

		public static DateTime DeviceNow
		{
			get { return Engine._deviceStart.AddSeconds(Engine._unscaledTime); }
		}

		public static void Reset()
		{
			Engine.Reset();
		}

		internal static void RaiseFrame(float deltaTime)
		{
			Action<float> handler = OnFrame;
			if (handler == null)
			{
				return;
			}
			Delegate[] list = handler.GetInvocationList();
			for (int i = 0; i < list.Length; i++)
			{
				try
				{
					((Action<float>)list[i])(deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
