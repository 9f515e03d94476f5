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
		Host.Wired.Clear();
		GameScenes.Register();
		BoardScene.Register();
		KioskScene.Register();
		MemoryScene.Register();
		SamplesScene.Register();
	}
}
