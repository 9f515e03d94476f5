using System;
using System.IO;
using UnityEngine;
using Data.Remote;

// The kiosk: log in against the server (its stand-in on loopback), sync the user's data into the local users,
// download the user's resources. `tap ExpoSyncManager.login USER PASSWORD`, then `wait 1`.
public static class KioskScene
{
	// The server's data file and files folder (the sample copied next to the example), and its port (0: any free).
	public static string DataFile = Path.Combine(AppContext.BaseDirectory, "KioskServer", "users.sample.json");
	public static string FilesFolder = Path.Combine(AppContext.BaseDirectory, "KioskServer", "files");
	public static int Port = 0;

	private static bool _serverStarted;
	private static string _lastResult = "";

	public static void Register()
	{
		_serverStarted = false;
		EngineHost.RegisterScene("Kiosk", Build);
		Host.Commands["server"] = ServerCommand;
		Host.ShowParts.Add(Show);
		// The login form.
		Host.Wired.Add("ExpoSyncManager.login");
	}

	// The server starts with the scene's first build, not before: other scenes run without it.
	public static void Build()
	{
		if (!_serverStarted)
		{
			StartServer();
			_serverStarted = true;
		}
		_lastResult = "";

		GameObject root = new GameObject("Kiosk");
		RequestQueue queue = AddChild<RequestQueue>(root, "RequestQueue");

		AutoRequestLoginProvider provider = AddChild<AutoRequestLoginProvider>(root, "LoginProvider");
		provider.queue = queue;
		provider.allowOfflineLogin = true;

		ServerProvider server = AddChild<ServerProvider>(root, "ServerProvider");
		server.queue = queue;

		ExpoUserManager users = AddChild<ExpoUserManager>(root, "ExpoUserManager");

		// After the others: its Awake subscribes to the providers.
		ExpoSyncManager sync = AddChild<ExpoSyncManager>(root, "ExpoSyncManager");
		sync.loginProvider = provider;
		sync.server = server;
		sync.localData = users;
		// What a login screen would show.
		sync.OnUserSyncComplete += () => _lastResult = "sync complete";
		sync.OnLoginFailure += () => _lastResult = "login failed";

		ExternalResourcesManager resources = AddChild<ExternalResourcesManager>(root, "ExternalResourcesManager");
		resources.queue = queue;
	}

	private static T AddChild<T>(GameObject root, string name) where T : Component
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(root.transform);
		return child.AddComponent<T>();
	}

	// Starts the server stand-in (on the same port as before, once it has one) and points the game's requests at it.
	public static void StartServer()
	{
		Port = KioskServer.Start(DataFile, FilesFolder, Port);
		BestHTTP.HTTPManager.Proxy = new BestHTTP.HTTPProxy(new Uri("http://127.0.0.1:" + Port));
	}

	// server stop|start: takes the server out of reach and back.
	private static void ServerCommand(string[] words, TextWriter output)
	{
		string what = words.Length > 1 ? words[1] : "";
		if (what == "stop")
		{
			KioskServer.Stop();
		}
		else if (what == "start")
		{
			StartServer();
		}
		else
		{
			output.WriteLine("usage: server stop|start");
			return;
		}
		output.WriteLine("server " + (KioskServer.IsRunning ? "up on 127.0.0.1:" + Port : "down"));
	}

	private static void Show(TextWriter output)
	{
		ExpoSyncManager sync = ExpoSyncManager.GetInstance();
		if (sync == null)
		{
			return;
		}
		output.WriteLine("kiosk: server " + (KioskServer.IsRunning ? "up" : "down") + (_lastResult.Length > 0 ? ", last login: " + _lastResult : ""));
		output.WriteLine("  login: " + (sync.loginProvider.isLoggedIn ? "logged in, user id " + sync.loginProvider.userId : "not logged in"));
		User current = sync.localData.getCurrentData() == null ? null : sync.localData.currentUser;
		output.WriteLine("  current user: " + (current == null ? "none" : Describe(current)));
		foreach (User user in sync.localData.getCurrentData().users)
		{
			output.WriteLine("  local user: " + Describe(user));
		}
		string folder = Path.Combine(Application.persistentDataPath, "ExternalResources");
		if (Directory.Exists(folder))
		{
			string[] files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				output.WriteLine("  file: ExternalResources/" + Path.GetFileName(file) + " (" + new FileInfo(file).Length + " bytes)");
			}
		}
	}

	private static string Describe(User user)
	{
		int resources = user.memoryGame == null ? 0 : user.memoryGame.externalResources.Count;
		return user.id + " " + user.userName + " v" + user.version + (user.activeMemory ? ", memory game with " + resources + " resource(s)" : "");
	}
}
