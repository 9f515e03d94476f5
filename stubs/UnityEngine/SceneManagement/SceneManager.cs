// Stand-in for Unity's SceneManager, Scene and LoadSceneMode: scenes are the builds the host registered (UnityEngine.SceneManagement)
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		string _name;

		internal Scene(string name)
		{
			_name = name;
		}

		public string name
		{
			get { return _name; }
		}

		public bool isLoaded
		{
			// True only for the active scene, whereas in Unity every loaded scene, additive ones
			// too, reports true.
			get { return !string.IsNullOrEmpty(_name) && _name == Engine._activeScene; }
		}

		public bool IsValid()
		{
			return !string.IsNullOrEmpty(_name);
		}
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return new Scene(Engine._activeScene);
		}

		// at the end of the current frame, as the async load completing
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Engine.QueueSceneLoad(sceneName);
		}

		public static void LoadScene(string sceneName)
		{
			Engine.QueueSceneLoad(sceneName);
		}

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler == null)
			{
				return;
			}
			Delegate[] list = handler.GetInvocationList();
			for (int i = 0; i < list.Length; i++)
			{
				try
				{
					((UnityAction<Scene, LoadSceneMode>)list[i])(scene, mode);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		internal static void ClearHandlers()
		{
			sceneLoaded = null;
		}
	}
}
