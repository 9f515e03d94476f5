using System;
using UnityEngine;

// The host's part, as Unity plays it: registers the scenes, loads the first, runs frames and reads the
// typed commands of the README from standard input, one a line.
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : Scenes.FirstScene;
		Scenes.RegisterAll();
		Host host = new Host(Console.Out);
		host.Start(scene);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!host.Execute(line))
			{
				break;
			}
		}
		host.Stop();
		return 0;
	}
}
