using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh program: an empty data folder, no objects, no static listeners, the example's scenes.
public abstract class GameTest : IDisposable
{
	protected readonly string dataDir;
	protected readonly StringWriter output = new StringWriter();
	protected Host host;

	protected GameTest()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Fresh();
	}

	// A new start of the program over the same saved data.
	protected void Fresh()
	{
		EngineHost.Reset();
		ClearStaticListeners(typeof(Manager).Assembly);
		StoreBilling.Reset();
		AdNetwork.Reset();
		AnalyticsBackend.Events.Clear();
		DeviceNotifications.Scheduled.Clear();
		FingerGestures.Reset();
		Scenes.RegisterAll();
		host = new Host(output);
	}

	protected void Start(string scene)
	{
		host.Start(scene);
	}

	// Started straight in MainScene, past the intro: the main menu.
	protected string StartAtMenu()
	{
		Start("MainScene");
		return Run("wait 1", "key Space", "wait 2", "show");
	}

	protected void Restart(string scene)
	{
		Fresh();
		host.Start(scene);
	}

	// Runs typed commands and gives what they printed.
	protected string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines)
		{
			host.Execute(line);
		}
		return output.ToString();
	}

	// Fails while a static event still calls a destroyed object.
	protected static void AssertNoDestroyedListener(params Delegate[] events)
	{
		foreach (Delegate listeners in events)
		{
			if (listeners == null)
			{
				continue;
			}
			foreach (Delegate listener in listeners.GetInvocationList())
			{
				Assert.False(listener.Target is UnityEngine.Object && (UnityEngine.Object)listener.Target == null, listener.Method.Name);
			}
		}
	}

	private static void ClearStaticListeners(Assembly assembly)
	{
		foreach (Type type in assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral)
				{
					field.SetValue(null, null);
				}
			}
		}
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try
		{
			Directory.Delete(dataDir, true);
		}
		catch (IOException)
		{
		}
	}
}
