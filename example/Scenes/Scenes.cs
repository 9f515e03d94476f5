using System;
using UnityEngine;

// Registers every scene the example knows, as Unity's build settings list them.
public static class Scenes
{
	public const string FirstScene = "BootstrapScene";

	public static void RegisterAll()
	{
		Host.ShowParts.Clear();
		Host.Commands.Clear();
		EngineHost.RegisterScene("BootstrapScene", BuildBootstrap);
		BoardScene.Register();
	}

	// Until the game's UI is in the build, the first scene holds the player's data.
	public static void BuildBootstrap()
	{
		GameObject data = new GameObject("DataManager");
		data.AddComponent<DataManager>();
	}
}
