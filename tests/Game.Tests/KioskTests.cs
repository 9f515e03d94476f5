/*
 * Tests the kiosk scene's login and sync against a local KioskServer. The server reads a fresh
 * copy of its data file for each test, and EditAna changes that copy to alter what the server
 * sends back. Login calls ExpoSyncManager.login through Run and returns the shown state a second
 * later. The tests check the login and user lines in that state, the saved MultipleUsers.json and
 * the downloaded resource files. Restart and server stop/start cover running offline, resending a
 * login and reusing files already on disk.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// The kiosk's login and sync against the server stand-in on loopback (its own server a test, any free
// port, over a copy of the sample data file the test may edit).
public class KioskTests : GameTest, IDisposable
{
	/// <summary>
	/// The path of this test's own copy of the server's data, which EditAna rewrites.
	/// </summary>
	private readonly string serverData;

	public KioskTests()
	{
		serverData = Path.Combine(dataDir, "server-users.json");
		// The file is copied and set before Start, so the server that the scene starts reads this
		// copy.
		File.Copy(Path.Combine(AppContext.BaseDirectory, "KioskServer", "users.sample.json"), serverData);
		KioskScene.DataFile = serverData;
		KioskScene.Port = 0;
		// The log is cleared before the scene starts, so RequestLog holds only this test's
		// requests.
		KioskServer.ClearLog();
		Start("Kiosk");
	}

	void IDisposable.Dispose()
	{
		// Stops the server before the base teardown runs.
		KioskServer.Stop();
		Dispose();
	}

	private string Login(string user, string password)
	{
		// One second of waiting covers the request and the sync before the state is read.
		return Run("tap ExpoSyncManager.login " + user + " " + password, "wait 1", "show");
	}

	private string ResourceFile(string id)
	{
		// Synced resources are stored under dataDir as ExternalResources/<id>.png.
		return Path.Combine(dataDir, "ExternalResources", id + ".png");
	}

	// Changes ana's data on the server.
	private void EditAna(Action<JObject> edit)
	{
		// The whole file is read, changed and written back, so the server's next answer carries
		// the change.
		JObject all = JObject.Parse(File.ReadAllText(serverData));
		edit((JObject)all["users"][0]["data"]);
		File.WriteAllText(serverData, all.ToString());
	}

	[Fact]
	public void LoginSyncsTheUserIntoLocalData()
	{
		string shown = Login("ana", "ana123");
		Assert.Contains("last login: sync complete", shown);
		Assert.Contains("login: logged in, user id u-ana", shown);
		Assert.Contains("current user: u-ana ana v1, memory game with 2 resource(s)", shown);
		// The synced user id is written to the local users file.
		Assert.Contains("\"u-ana\"", File.ReadAllText(Path.Combine(dataDir, "MultipleUsers.json")));
		// The game's version is taken with it, and the colours read as the server's.
		JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "MultipleUsers.json")));
		Assert.Equal(1, (int)saved["users"][0]["memoryGame"]["version"]);
		UnityEngine.Color colour = ExpoSyncManager.GetInstance().localData.currentUser.interfaceColors[0].color;
		// The first interface colour must have channels 0.1, 0.4 and 0.8, compared together as one
		// array.
		Assert.Equal(new[] { 0.1f, 0.4f, 0.8f }, new[] { colour.r, colour.g, colour.b });
	}

	[Fact]
	public void WrongPasswordFails()
	{
		string shown = Login("ana", "wrong");
		Assert.Contains("last login: login failed", shown);
		Assert.Contains("login: not logged in", shown);
		Assert.Contains("current user: none", shown);
	}

	[Fact]
	public void OfflineOnlyAUserSyncedBeforeLogsIn()
	{
		Login("ana", "ana123");
		Restart("Kiosk");
		Run("server stop");
		// With the server stopped, ana logs in from her earlier sync: "sync complete", but not
		// logged in.
		string shown = Login("ana", "ana123");
		Assert.Contains("last login: sync complete", shown);
		Assert.Contains("login: not logged in", shown);
		Assert.Contains("current user: u-ana ana v1", shown);

		// ben was never synced, so his offline login fails.
		Assert.Contains("last login: login failed", Login("ben", "ben123"));
	}

	[Fact]
	public void ASecondUserIsAddedAndMadeCurrent()
	{
		Login("ana", "ana123");
		string shown = Login("ben", "ben123");
		Assert.Contains("current user: u-ben ben v1", shown);
		// Adding ben keeps ana in the local list, and the current user switches to ben.
		Assert.Contains("local user: u-ana ana v1", shown);
		Assert.Contains("local user: u-ben ben v1", shown);

		Restart("Kiosk");
		Assert.Contains("local user: u-ana ana v1", Run("show"));
	}

	[Fact]
	public void ResourcesAreDownloadedAndAChangedOneFetchedAgain()
	{
		Login("ana", "ana123");
		string files = Path.Combine(AppContext.BaseDirectory, "KioskServer", "files");
		// Each downloaded file must match the server's file byte for byte.
		Assert.Equal(File.ReadAllBytes(Path.Combine(files, "card1.png")), File.ReadAllBytes(ResourceFile("ana-card-1")));
		Assert.Equal(File.ReadAllBytes(Path.Combine(files, "card2.png")), File.ReadAllBytes(ResourceFile("ana-card-2")));

		// The next runs find them on disk, with the server up (nothing is fetched) or out of reach.
		Assert.Contains("ana-card-2.png", File.ReadAllText(Path.Combine(dataDir, "MultipleUsers.json")));
		KioskServer.ClearLog();
		Restart("Kiosk");
		Run("wait 2");
		// With the server up and the files on disk, the new run sends no request at all within 2
		// s.
		Assert.Empty(KioskServer.RequestLog);
		Fresh();
		UnityEngine.EngineHost.LoadScene("Kiosk");
		// The server is stopped before the wait, so the loaders can only find the resources
		// locally.
		KioskServer.Stop();
		Run("wait 2");
		foreach (ExternalResourceLoader loader in UnityEngine.Object.FindObjectOfType<ExternalResourcesManager>().loaders)
			Assert.True(loader.existResourceInLocal());
		Run("server start");

		// Raises all three versions and points the first resource at card2.png, so the next login
		// fetches it again and ana-card-1.png then holds card2's bytes.
		EditAna(data =>
		{
			data["version"] = 2;
			data["memoryGame"]["version"] = 2;
			data["memoryGame"]["externalResources"][0]["version"] = 2;
			data["memoryGame"]["externalResources"][0]["URI"] = "http://www.test/files/card2.png";
		});
		Assert.Contains("current user: u-ana ana v2", Login("ana", "ana123"));
		Assert.Equal(File.ReadAllBytes(Path.Combine(files, "card2.png")), File.ReadAllBytes(ResourceFile("ana-card-1")));
	}

	[Fact]
	public void ARemovedResourcesFileIsDeleted()
	{
		Login("ana", "ana123");
		Assert.True(File.Exists(ResourceFile("ana-card-2")));

		// Dropped while the kiosk is closed: the next run's sync still reaches the file.
		Restart("Kiosk");
		EditAna(data =>
		{
			data["version"] = 2;
			data["memoryGame"]["version"] = 2;
			((JArray)data["memoryGame"]["externalResources"]).RemoveAt(1);
		});
		// The dropped entry leaves one resource, and its file is deleted while the remaining one
		// is kept.
		Assert.Contains("memory game with 1 resource(s)", Login("ana", "ana123"));
		Assert.False(File.Exists(ResourceFile("ana-card-2")));
		Assert.True(File.Exists(ResourceFile("ana-card-1")));
	}

	[Fact]
	public void AVersionNotNewerMergesNothing()
	{
		Login("ana", "ana123");
		// The data changes without a higher version, so the login completes but merges nothing:
		// two resources remain and the second file stays.
		EditAna(data =>
		{
			data["activeMemory"] = false;
			((JArray)data["memoryGame"]["externalResources"]).RemoveAt(1);
		});
		string shown = Login("ana", "ana123");
		Assert.Contains("last login: sync complete", shown);
		Assert.Contains("current user: u-ana ana v1, memory game with 2 resource(s)", shown);
		Assert.True(File.Exists(ResourceFile("ana-card-2")));
	}

	[Fact]
	public void AFailedLoginIsSentAgainUntilTheServerAnswers()
	{
		Run("server stop");
		// With the server stopped the first attempt fails. Within 3 s of the server starting, the
		// kiosk sends the login again and succeeds.
		Assert.Contains("last login: login failed", Login("ana", "ana123"));
		Run("server start", "wait 3");
		Assert.Contains("login: logged in, user id u-ana", Run("show"));
		Assert.Contains("POST /LoginURI", KioskServer.RequestLog);
	}
}
