// Stand-in for Unity's Application (UnityEngine)
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isEditor
		{
			// Always false in this stub, unlike Unity, where it is true inside the Editor.
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		// GAME_DATA_DIR, else ~/.local/share/unity-game; created on demand
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-game");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler == null)
			{
				return;
			}
			Delegate[] list = handler.GetInvocationList();
			for (int i = 0; i < list.Length; i++)
			{
				try
				{
					((LogCallback)list[i])(condition, stackTrace, type);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("logMessageReceived handler failed: " + e);
				}
			}
		}
	}
}
